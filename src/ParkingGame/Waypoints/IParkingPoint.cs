namespace ParkingGame.Waypoints
{
	/// <summary>
	/// A waypoint the vehicle must park in: whether it is in the spot and stopped, how precisely
	/// it stands (0..1) against the precision required.
	/// </summary>
	public interface IParkingPoint
	{
		bool IsInFinishZone { get; }

		bool IsInFinishZoneStopped { get; }

		float RequiredPrecision { get; }

		float ParkingPrecision { get; }

		float CalculatePrecisionMultiplayer();

		float[] CalculateDistances();
	}
}
