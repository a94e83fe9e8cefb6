namespace ParkingGame.Cameras
{
	/// <summary>
	/// Where the camera sits relative to the vehicle; Center is the cabin view.
	/// </summary>
	public enum RelativeCameraPosition
	{
		Back,
		Outside,
		Center,
		Front,
		Right,
		Left
	}
}
