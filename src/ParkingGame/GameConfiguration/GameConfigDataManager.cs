/*
 * Creates one shared game configuration on first access to Instance and keeps it from then on. The
 * XML resource is read only when it exists; a read error is logged and the GameConfig defaults
 * take over, and missing sections are refilled.
 */
using DataManagement;
using UnityEngine;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Holds the game configuration, read once from the XML resource Configuration/GameConfig.
	/// Without that resource the defaults of GameConfig apply.
	/// </summary>
	public class GameConfigDataManager
	{
		public static readonly string ConfigPath = "Configuration/GameConfig";

		private static GameConfigDataManager instance;

		public static GameConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameConfigDataManager();
				}
				return instance;
			}
		}

		public GameConfig Config { get; private set; }

		private GameConfigDataManager()
		{
			Config = LoadConfig();
		}

		private GameConfig LoadConfig()
		{
			GameConfig config = null;
			// Checking for the resource first means a missing file just yields the defaults, with
			// no error logged.
			if (Resources.Load(ConfigPath) as TextAsset != null)
			{
				try
				{
					config = new XMLResourcesDataManager().LoadData<GameConfig>(ConfigPath);
				}
				catch (System.Exception e)
				{
					Debug.LogError("Game config could not be read: " + e.Message);
				}
			}

			if (config == null)
			{
				config = new GameConfig();
			}
			// A stored config can leave these out or empty, so they are refilled here; an empty
			// GameModeOrder becomes every GameMode value.
			if (config.TimeSettings == null)
			{
				config.TimeSettings = new TimeSettings();
			}
			if (config.GameModeOrder == null || config.GameModeOrder.Length == 0)
			{
				config.GameModeOrder = (GameMode[])System.Enum.GetValues(typeof(GameMode));
			}
			return config;
		}
	}
}
