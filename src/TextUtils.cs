using System;
using System.Globalization;

/// <summary>
/// Text formatting of the HUD and the end screen: times as minutes:seconds.hundredths, whole
/// numbers, and the letter case a text field asks for.
/// </summary>
public static class TextUtils
{
	/// <summary>
	/// 75.5 seconds gives "01:15.50"; negative times show as zero.
	/// </summary>
	public static string TimeFormater(float time)
	{
		if (time < 0f || float.IsNaN(time))
		{
			time = 0f;
		}
		int hundredths = (int)Math.Round(time * 100f, MidpointRounding.AwayFromZero);
		int minutes = hundredths / 6000;
		int seconds = hundredths / 100 % 60;
		return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}.{2:00}", minutes, seconds, hundredths % 100);
	}

	/// <summary>
	/// The value rounded to a whole number, e.g. 1234.6 gives "1235".
	/// </summary>
	public static string IntFormater(float value)
	{
		return ((int)Math.Round(value, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
	}

	public static string ApplyDisplayMode(string text, MessageDisplayManager.TextDisplayMode displayMode)
	{
		if (text == null)
		{
			return string.Empty;
		}
		switch (displayMode)
		{
			case MessageDisplayManager.TextDisplayMode.ForceUpper:
				return text.ToUpper();
			case MessageDisplayManager.TextDisplayMode.ForceLower:
				return text.ToLower();
			default:
				return text;
		}
	}
}
