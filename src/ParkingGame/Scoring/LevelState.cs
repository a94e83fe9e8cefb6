namespace ParkingGame.Scoring
{
	/// <summary>
	/// Locked: not playable yet. Closed: playable, not finished yet. Open: finished. Gold: finished
	/// with three stars.
	/// </summary>
	public enum LevelState
	{
		Locked,
		Closed,
		Open,
		Gold
	}
}
