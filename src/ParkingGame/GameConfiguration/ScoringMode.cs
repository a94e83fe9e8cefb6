namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Selects the score of a run: Time (LevelScore), ReversedTime, Drift points or Comfort points.
	/// </summary>
	public enum ScoringMode
	{
		Time,
		ReversedTime,
		Drift,
		Comfort
	}
}
