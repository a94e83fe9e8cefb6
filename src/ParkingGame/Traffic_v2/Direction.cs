namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Which way a traffic car goes through a crossroad (None when it is not at one).
	/// </summary>
	public enum Direction
	{
		None,
		Straight,
		Left,
		Right
	}
}
