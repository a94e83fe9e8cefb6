namespace ParkingGame.TrafficCommon
{
	/// <summary>
	/// The sides of a crossroad, clockwise.
	/// </summary>
	public enum CrossroadSide
	{
		North,
		East,
		South,
		West
	}
}
