/*
 * On press, shows the leaderboard that matches the current level settings, passing their game
 * mode, difficulty, vehicle type and level name in that order.
 */
using UnityEngine;

using SmartLocalization;
using Settings;

public class OpenCurrentLeaderbordsCommand : ButtonCommand
{
	void Start ()
	{
	}
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		LeaderboardManager.Instance.ShowLeaderboard(GameSettings.Instance.levelSettings.GameMode,
													GameSettings.Instance.levelSettings.GameDifficulty,
													GameSettings.Instance.levelSettings.VehicleType,
													GameSettings.Instance.levelSettings.LevelName);
	}
}
