/*
 * Finds, counts and loads per-vehicle upgrade settings text assets from Resources, and raises or
 * lowers the upgrade level stored in the garage config. Files live under
 * UnityCarSettingsUpgrades/<vehicle type>/upgradeLevelNN, with an optional trailer file whose name
 * adds SettingsLoader.trailerAppendix. Loading by vehicle alone reads the saved level from the
 * config. Level changes save the config immediately but load no settings themselves.
 */
using UnityEngine;
using System.Linq;

namespace Garage
{
	public static class GarageUpgrades
	{
		private const string resourcesBasePath = "UnityCarSettingsUpgrades/";
		private const string filename = "upgradeLevel";

		/// <summary>
		/// Level 3 yields ".../upgradeLevel03"; D2 pads to at least two digits, so 12 stays "12"
		/// and 100 gives "100". Levels below 1 return null.
		/// </summary>
		private static string GetResourcesFilePath( VehicleType vehicleType, int level )
		{
			if( level < 1 )
			{
				return null;
			}

			return GetResourcesDirectoryPath( vehicleType ) + "/" + filename + level.ToString( "D2" );
		}

		private static string GetResourcesDirectoryPath( VehicleType vehicleType )
		{
			return resourcesBasePath + vehicleType.ToString();
		}

		public static void LoadUpgradedUnityCarSettings( VehicleType vehicleType )
		{
			int upgradeLevel = GarageConfigDataManager.Instance.Config.GetSerializableParameters( vehicleType ).upgradeLevel;

			LoadUpgradedUnityCarSettings( vehicleType, upgradeLevel );
		}

		public static void LoadUpgradedUnityCarSettings( VehicleType vehicleType, int level )
		{
			// Level 0 or below loads nothing, so whatever car settings are already loaded stay in
			// effect.
			if( level > 0 )
			{
				TextAsset tas = Resources.Load( GetResourcesFilePath( vehicleType, level ) ) as TextAsset;
                // The trailer asset is optional; when it is missing, LoadCar receives null for it.
                TextAsset tasTrailer = Resources.Load( GetResourcesFilePath( vehicleType, level ) + SettingsLoader.trailerAppendix ) as TextAsset;

                if( tas != null )
				{
                    if ( tasTrailer != null )
                    {
                        SettingsLoader.LoadCar( tas.text, tasTrailer.text );
                    }
                    else
                    {
                        SettingsLoader.LoadCar( tas.text, null );
                    }
                }
				else
				{
					Debug.LogWarning( "GarageUpgrade: trying to load settings at path \"" +  GetResourcesFilePath( vehicleType, level ) + "\" - file is missing" );	
				}
			}
		}

		public static int GetMaxUpgradeLevelForVehicle( VehicleType vehicleType )
		{
			// The count equals the highest level only while files are numbered 01 to N without
			// gaps. Sorting the names has no effect on the count.
			var fileObjects = Resources.LoadAll( GetResourcesDirectoryPath( vehicleType ) );
			var fileNames = fileObjects.Select( x => x.name ).OrderBy( x => x ).ToArray();
			var upgradesFileNames = fileNames.Where( x => !x.EndsWith( SettingsLoader.trailerAppendix ) && x.StartsWith( filename ) ).ToArray();

			return upgradesFileNames.Length;
		}

		public static bool UpgradeVehicle( VehicleType vehicleType )
		{
			var parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters( vehicleType );

			// Stops at maxUpgradeLevel from the config and returns false without saving when
			// already at the cap.
			if( parameters.upgradeLevel < parameters.maxUpgradeLevel )
			{
				parameters.upgradeLevel += 1;
				GarageConfigDataManager.Instance.SaveGarageConfig();

				return true;
			}

			return false;
		}

		public static bool DowngradeVehicle( VehicleType vehicleType )
		{
			var parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters( vehicleType );

			// Level 0 is the floor; a further downgrade returns false and saves nothing.
			if( parameters.upgradeLevel > 0 )
			{
				parameters.upgradeLevel -= 1;
				GarageConfigDataManager.Instance.SaveGarageConfig();

				return true;
			}

			return false;
		}
	}
}
