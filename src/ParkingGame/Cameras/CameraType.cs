namespace ParkingGame.Cameras
{
	/// <summary>
	/// The camera the player drives with: the outside chase camera or the cabin (driver's) view.
	/// </summary>
	public enum CameraType
	{
		Camera,
		Cabin
	}
}
