/*
 * One instance is made on first use of Instance, and its constructor reads the garage config, so
 * GarageConfigDataManager must be usable by then. The constructor copies the garage's current
 * vehicle into levelSettings and keeps it in step through the config's change event. Each
 * LevelSelection setter stores a value and raises its matching event only when the value differs.
 */
using System;
using Garage;
using ParkingGame.Gameplay;

namespace Settings
{
	/// <summary>
	/// The player's current choice of level (levelSettings) and what the game scene last loaded
	/// (loadedLevelSettings), plus the hint shown last. The chosen vehicle follows the garage's
	/// current vehicle.
	/// </summary>
	public class GameSettings
	{
		public class LevelSelection
		{
			private GameMode gameMode;
			private GameDifficulty gameDifficulty;
			private VehicleType vehicleType;

			public string LevelName = "level01";
			public string SceneryName = "";
			public GameplayType GameplayType = GameplayType.Default;

			public event Action<GameMode> GameModeChanged;
			public event Action<GameDifficulty> GameDifficultyChanged;
			public event Action<VehicleType> VehicleTypeChanged;

			public GameMode GameMode
			{
				get { return gameMode; }
				set
				{
					// Assigning the value already held raises nothing.
					if (gameMode != value)
					{
						gameMode = value;
						if (GameModeChanged != null) GameModeChanged(value);
					}
				}
			}

			public GameDifficulty GameDifficulty
			{
				get { return gameDifficulty; }
				set
				{
					if (gameDifficulty != value)
					{
						gameDifficulty = value;
						if (GameDifficultyChanged != null) GameDifficultyChanged(value);
					}
				}
			}

			public VehicleType VehicleType
			{
				get { return vehicleType; }
				set
				{
					if (vehicleType != value)
					{
						vehicleType = value;
						if (VehicleTypeChanged != null) VehicleTypeChanged(value);
					}
				}
			}

			public bool IsModeSandbox()
			{
				return gameMode == GameMode.Sandbox;
			}
		}

		private static GameSettings instance;
		public static GameSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameSettings();
				}
				return instance;
			}
		}

		public LevelSelection levelSettings = new LevelSelection();
		/// <summary>
		/// A second, separate selection; nothing in this class copies levelSettings into it.
		/// </summary>
		public LevelSelection loadedLevelSettings = new LevelSelection();

		public int CurrentHint { get; set; }

		private GameSettings()
		{
			GarageConfig config = GarageConfigDataManager.Instance.Config;
			// Set before subscribing; no listener of levelSettings can exist yet, as it was just
			// created.
			levelSettings.VehicleType = config.CurrentVehicleType;
			// The instance is never replaced, so this handler stays subscribed.
			config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
		}

		private void HandleCurrentGarageVehicleTypeChanged(VehicleType vehicleType)
		{
			levelSettings.VehicleType = vehicleType;
		}
	}
}
