using System;
using System.Collections.Generic;

namespace Garage
{
	/// <summary>
	/// The garage's state: the current vehicle and each vehicle's parameters.
	/// </summary>
	public class GarageConfig
	{
		private VehicleType currentVehicleType;

		private readonly Dictionary<VehicleType, GarageVehicleSerializableParameters> parameters = new Dictionary<VehicleType, GarageVehicleSerializableParameters>();

		public event Action<VehicleType> CurrentGarageVehicleTypeChanged;

		public VehicleType CurrentVehicleType
		{
			get { return currentVehicleType; }
			set
			{
				if (currentVehicleType != value)
				{
					currentVehicleType = value;
					if (CurrentGarageVehicleTypeChanged != null)
					{
						CurrentGarageVehicleTypeChanged(value);
					}
				}
			}
		}

		public GarageConfig(VehicleType currentVehicleType)
		{
			this.currentVehicleType = currentVehicleType;
		}

		/// <summary>
		/// The vehicle's parameters, created at level 0 on first use; the maximum level is the number
		/// of upgrade files the vehicle has.
		/// </summary>
		public GarageVehicleSerializableParameters GetSerializableParameters(VehicleType vehicleType)
		{
			GarageVehicleSerializableParameters vehicleParameters;
			if (!parameters.TryGetValue(vehicleType, out vehicleParameters))
			{
				vehicleParameters = new GarageVehicleSerializableParameters();
				vehicleParameters.maxUpgradeLevel = GarageUpgrades.GetMaxUpgradeLevelForVehicle(vehicleType);
				parameters[vehicleType] = vehicleParameters;
			}
			return vehicleParameters;
		}

		public IEnumerable<KeyValuePair<VehicleType, GarageVehicleSerializableParameters>> AllParameters
		{
			get { return parameters; }
		}
	}
}
