/*
 * On press, shows the leaderboard through the parameterless ShowLeaderboard overload.
 */
using UnityEngine;

using SmartLocalization;

public class OpenLeaderbordsCommand : ButtonCommand
{
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		LeaderboardManager.Instance.ShowLeaderboard();
	}
}
