namespace ParkingGame.Waypoints
{
	/// <summary>
	/// The look of a waypoint marker; the value indexes Waypoint.waypointVisualPathTab.
	/// </summary>
	public enum WaypointVisualType
	{
		Default = 0,
		Ring = 1,
		Letterbox = 2,
		Column = 3
	}
}
