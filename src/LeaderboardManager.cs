using Settings;

/// <summary>
/// The game's side of the platform leaderboards. There is one leaderboard per difficulty and
/// vehicle: the score registered is the sum of the best scores over every mode, so the mode and
/// level only pick the same board.
/// </summary>
public class LeaderboardManager
{
	private const string LeaderboardPrefix = "leaderboard_";

	private static LeaderboardManager instance;
	public static LeaderboardManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LeaderboardManager();
			}
			return instance;
		}
	}

	public string GetLeaderboardID(GameDifficulty gameDifficulty, VehicleType vehicleType)
	{
		return LeaderboardPrefix + gameDifficulty.ToString().ToLowerInvariant() + "_" + vehicleType.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// The board of the level currently chosen.
	/// </summary>
	public string GetCurrentLeaderboardID()
	{
		GameSettings.LevelSelection levelSettings = GameSettings.Instance.levelSettings;
		return GetLeaderboardID(levelSettings.GameDifficulty, levelSettings.VehicleType);
	}

	public void ShowLeaderboard()
	{
		PluginManager.ShowLeaderboards(LeaderboardTimeScope.all);
	}

	public void ShowLeaderboard(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, string levelName)
	{
		PluginManager.ShowLeaderboard(GetLeaderboardID(gameDifficulty, vehicleType));
	}

	public void RegisterScore(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, string levelName, int score)
	{
		PluginManager.ReportScore(score, GetLeaderboardID(gameDifficulty, vehicleType));
	}
}
