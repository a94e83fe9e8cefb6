using System;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// How the car camera frames a vehicle, and whether its cabin view shows the mirrors.
	/// </summary>
	[Serializable]
	public class VehicleCameraSettings
	{
		public bool UseMirrors = true;
		public float Distance = 12f;
		public float PitchAngle = 25f;
		public float Height = 1.5f;
	}
}
