using System.Collections.Generic;
using ParkingGame.Levels;

namespace ParkingGame.Story
{
	/// <summary>
	/// Makes a level a story level: it carries the dialog lines told before the start and after
	/// the first finish (saved with the level, one line a row) and hands them to the StoryManager.
	/// </summary>
	public class StoryLevelElement : LevelElement
	{
		public string[] startDialog = new string[0];
		public string[] endDialog = new string[0];

		private void Start()
		{
			if (StoryManager.Instance != null)
			{
				StoryManager.Instance.startDialog = startDialog;
				StoryManager.Instance.endDialog = endDialog;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (StoryManager.Instance != null && StoryManager.Instance.startDialog == startDialog)
			{
				StoryManager.Instance.startDialog = new string[0];
				StoryManager.Instance.endDialog = new string[0];
			}
		}

		protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			object value;
			if (elementParameters.TryGetValue("startDialog", out value))
			{
				startDialog = SplitLines((string)value);
			}
			if (elementParameters.TryGetValue("endDialog", out value))
			{
				endDialog = SplitLines((string)value);
			}
		}

		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			elementParameters["startDialog"] = string.Join("\n", startDialog ?? new string[0]);
			elementParameters["endDialog"] = string.Join("\n", endDialog ?? new string[0]);
		}

		private static string[] SplitLines(string text)
		{
			List<string> lines = new List<string>();
			foreach (string line in (text ?? string.Empty).Split('\n'))
			{
				if (line.Trim().Length > 0)
				{
					lines.Add(line.Trim());
				}
			}
			return lines.ToArray();
		}
	}
}
