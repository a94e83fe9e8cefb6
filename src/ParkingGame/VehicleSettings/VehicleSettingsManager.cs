/*
 * A single lazily created instance holds the settings for the vehicle about to be driven.
 * LoadVehicleSettings tries the resource for the type and difficulty first, then the one for the
 * type alone, then the defaults. It stores the result, which CurrentVehicleSettings returns until
 * the next load.
 */
using DataManagement;
using UnityEngine;

namespace ParkingGame.VehicleSettings
{
	/// <summary>
	/// Loads the settings of the vehicle about to be driven: the XML resource
	/// VehicleSettings/&lt;VehicleType&gt;_&lt;GameDifficulty&gt;, else VehicleSettings/&lt;VehicleType&gt;,
	/// else the defaults.
	/// </summary>
	public class VehicleSettingsManager
	{
		public static readonly string SettingsPath = "VehicleSettings/";

		private static VehicleSettingsManager instance;

		public static VehicleSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VehicleSettingsManager();
				}
				return instance;
			}
		}

		private VehicleSettingsData currentVehicleSettings;

		/// <summary>
		/// The settings loaded last; the defaults before any load.
		/// </summary>
		public VehicleSettingsData CurrentVehicleSettings
		{
			get
			{
				if (currentVehicleSettings == null)
				{
					currentVehicleSettings = new VehicleSettingsData();
				}
				return currentVehicleSettings;
			}
		}

		public void LoadVehicleSettings(GameDifficulty difficulty, VehicleType vehicleType)
		{
			VehicleSettingsData settings = Read(SettingsPath + vehicleType + "_" + difficulty);
			if (settings == null)
			{
				settings = Read(SettingsPath + vehicleType);
			}
			if (settings == null)
			{
				settings = new VehicleSettingsData();
			}
			// An XML file may leave out the camera block, so defaults are filled in and readers of
			// the settings never get a null CameraSettings.
			if (settings.CameraSettings == null)
			{
				settings.CameraSettings = new VehicleCameraSettings();
			}
			// These overwrite whatever the file held, so settings from the type-only file or the
			// defaults still report the type and difficulty that were asked for.
			settings.VehicleType = vehicleType;
			settings.Difficulty = difficulty;
			currentVehicleSettings = settings;
		}

		private static VehicleSettingsData Read(string path)
		{
			// A missing resource gives null here, so the next fallback is tried. The XML loader is
			// called only for a file that exists.
			if (Resources.Load(path) as TextAsset == null)
			{
				return null;
			}
			return new XMLResourcesDataManager().LoadData<VehicleSettingsData>(path);
		}
	}
}
