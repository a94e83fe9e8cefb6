namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// What running out of time does: end the run (through the continue offer) or let it go on.
	/// </summary>
	public enum TimeoutBehaviour
	{
		EndGame,
		PlayToEnd
	}
}
