namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Direction of the level clock: counting down to the limit, counting up, or not shown.
	/// </summary>
	public enum TimeFlow
	{
		None,
		Decrease,
		Increase
	}
}
