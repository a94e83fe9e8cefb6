/*
 * On press, opens the unlock menu for the current level index plus two, so index 3 gives 5, and
 * passes on autoLoadLevel.
 */
using UnityEngine;

using SmartLocalization;

using ParkingGame.Gameplay;

public class OpenUnlockLevelMenu : ButtonCommand
{
	public bool autoLoadLevel = true;
	
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		UnlockLevel.Instance.OpenMenu(GameManager.Instance.LevelIndex + 2, autoLoadLevel);
	}
}
