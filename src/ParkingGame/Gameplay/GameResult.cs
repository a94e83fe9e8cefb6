namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Outcome of a run. GameManager ends a run as Finished, while the score classes and the end
	/// screen award on Success: both names stand for the same outcome.
	/// </summary>
	public enum GameResult
	{
		Finished,
		Failed,
		Success = Finished
	}
}
