namespace ParkingGame.Waypoints
{
	/// <summary>
	/// How the camera shows a forklift lift: not at all, from the side of the truck or from
	/// above it. Stored in level files as its int value.
	/// </summary>
	public enum ForkliftCameraAnimationType
	{
		None,
		Side,
		Top
	}
}
