namespace ParkingGame.Scoring
{
	/// <summary>
	/// Score constants: a run that matches the level's target earns TimeScoreMax points.
	/// </summary>
	public static class LevelScoreValues
	{
		public static float TimeScoreMax = 1000f;
	}
}
