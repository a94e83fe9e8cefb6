using System;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// The settings of one vehicle as played at one difficulty.
	/// </summary>
	[Serializable]
	public class VehicleSettingsData
	{
		public VehicleType VehicleType;
		public GameDifficulty Difficulty;
		public VehicleCameraSettings CameraSettings = new VehicleCameraSettings();
	}
}
