using System;

namespace Garage
{
	/// <summary>
	/// What the garage keeps per vehicle: its upgrade level, the highest level it has files for and
	/// its paint colour.
	/// </summary>
	[Serializable]
	public class GarageVehicleSerializableParameters
	{
		public int upgradeLevel;
		public int maxUpgradeLevel;
		public int currentColorID;
	}
}
