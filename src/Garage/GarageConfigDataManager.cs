/*
 * A lazily created singleton that is built on the first Instance access. Its constructor reads the
 * current vehicle and each vehicle type's upgrade level and colour from RemotePrefsAgent. Vehicle
 * switches are saved at once. Level and colour changes are written only when SaveGarageConfig is
 * called.
 */
using System;
using PluginAgents;

namespace Garage
{
	/// <summary>
	/// Loads the garage config from the remote prefs on first use and saves it back: the current
	/// vehicle (at once when it changes) and every vehicle's upgrade level and colour.
	/// </summary>
	public class GarageConfigDataManager
	{
		private const string CurrentVehicleKey = "Garage/CurrentVehicleType";
		private const string UpgradeLevelKey = "Garage/UpgradeLevel/";
		private const string ColorKey = "Garage/Color/";

		private static GarageConfigDataManager instance;
		public static GarageConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GarageConfigDataManager();
				}
				return instance;
			}
		}

		public GarageConfig Config { get; private set; }

		private GarageConfigDataManager()
		{
			int storedVehicle = RemotePrefsAgent.GetInt(CurrentVehicleKey, 0);
			// A stored number that is no longer a VehicleType falls back to the enum's default.
			VehicleType currentVehicle = Enum.IsDefined(typeof(VehicleType), storedVehicle) ? (VehicleType)storedVehicle : default(VehicleType);
			Config = new GarageConfig(currentVehicle);
			foreach (VehicleType vehicleType in Enum.GetValues(typeof(VehicleType)))
			{
				int level = RemotePrefsAgent.GetInt(UpgradeLevelKey + vehicleType, 0);
				int color = RemotePrefsAgent.GetInt(ColorKey + vehicleType, 0);
				// Vehicles with level and colour both 0 are left out. GetSerializableParameters
				// creates them at 0 when they are first asked for, and it sets maxUpgradeLevel
				// either way.
				if (level > 0 || color > 0)
				{
					GarageVehicleSerializableParameters vehicleParameters = Config.GetSerializableParameters(vehicleType);
					vehicleParameters.upgradeLevel = level;
					vehicleParameters.currentColorID = color;
				}
			}
			// Subscribed only after loading, so loading never saves.
			Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
		}

		private void HandleCurrentGarageVehicleTypeChanged(VehicleType vehicleType)
		{
			SaveGarageConfig();
		}

		public void SaveGarageConfig()
		{
			RemotePrefsAgent.SetInt(CurrentVehicleKey, (int)Config.CurrentVehicleType);
			// The keys join the prefix with the enum name, one level key and one colour key for
			// each vehicle that has parameters.
			foreach (var vehicleParameters in Config.AllParameters)
			{
				RemotePrefsAgent.SetInt(UpgradeLevelKey + vehicleParameters.Key, vehicleParameters.Value.upgradeLevel);
				RemotePrefsAgent.SetInt(ColorKey + vehicleParameters.Key, vehicleParameters.Value.currentColorID);
			}
			RemotePrefsAgent.Save();
		}
	}
}
