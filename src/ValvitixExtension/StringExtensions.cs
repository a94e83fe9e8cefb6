using System;

namespace ValvitixExtension
{
	public static class StringExtensions
	{
		/// <summary>
		/// Splits on one character and drops empty parts, so "a;;b;" gives { "a", "b" }.
		/// </summary>
		public static string[] SplitWithoutEmpty(this string text, char separator)
		{
			return text.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Splits on a whole string, keeping empty parts: "a_^_b" with "_^_" gives { "a", "b" }.
		/// </summary>
		public static string[] Split(string text, string separator)
		{
			return text.Split(new string[] { separator }, StringSplitOptions.None);
		}
	}
}
