using UnityEngine;

/// <summary>
/// The offer to unlock a level ahead of time: it remembers which level (its number, from 1) and
/// whether the level should start once unlocked, and opens the "UnlockLevel" menu.
/// </summary>
public class UnlockLevel
{
	public static readonly string MenuName = "UnlockLevel";

	private static UnlockLevel instance;

	public static UnlockLevel Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnlockLevel();
			}
			return instance;
		}
	}

	public int LevelNumber { get; private set; }

	public bool AutoLoadLevel { get; private set; }

	public void OpenMenu(int levelNumber, bool autoLoadLevel)
	{
		LevelNumber = levelNumber;
		AutoLoadLevel = autoLoadLevel;
		Debug.Log("Unlock level " + levelNumber + (autoLoadLevel ? " and play it" : string.Empty));
		MenuManager.Instance.OpenMenu(MenuName);
	}
}
