/// <summary>
/// Time range for showing leaderboards; all is the one value, passed by LeaderboardManager.
/// </summary>
public enum LeaderboardTimeScope
{
	all
}
