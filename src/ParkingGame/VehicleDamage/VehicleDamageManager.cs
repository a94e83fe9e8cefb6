/*
 * Keeps a running collision damage total for the current vehicle type and stores it as a float
 * through the remote prefs agent. A lazily created singleton subscribes to game and menu events.
 * When a vehicle loads, it reads the stored value and listens for that vehicle's collisions, each
 * of which adds a clamped penalty. The total is written back on restart, on game finish, or when
 * the pause menu opens in the game scene.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.VehicleDamage
{
	public class VehicleDamageManager
	{
		static VehicleDamageManager instance;
		public static VehicleDamageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VehicleDamageManager();
				}
				return instance;
			}
		}

		float currentVehicleDamage;
		readonly string vehiclePrefNamePrefix = "VehicleDamageState_";

		int maxVelocityDamage = 100;
		int minVelocityDamage = 10;

		VehicleDamageManager()
		{
			GameManager.InstanceInit += HandleInstanceInit;
			MenuManager.Instance.MenuOpened += HandleMenuOpened;
		}

		void HandleMenuOpened(MenuWindow menu)
		{
			if (menu.name == "PauseMenu" && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
			{
				SaveCurrentVehicleDamage();
			}
		}

		void HandleInstanceInit()
		{
			GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
			GameManager.Instance.GameFinished += HandleGameFinished;
			GameManager.Instance.GameRestart += HandleGameRestart;
		}

		/// <summary>
		/// Handles a GameManager that already exists: hooks its events directly and, if a vehicle
		/// is present, loads that vehicle's damage as a vehicle load would.
		/// </summary>
		public void Init()
		{
			if (GameManager.Instance != null)
			{
				HandleInstanceInit();

				if (GameManager.Instance.Vehicle != null)
				{
					HandleVehicleLoaded();
				}
			}
		}

		void HandleVehicleLoaded()
		{
			// Replaces the in-memory total with the stored one, so unsaved damage from before this
			// load is dropped.
			currentVehicleDamage = LoadCurrentVehicleDamage();

			GameManager.Instance.Vehicle.VehicleCollision += HandleVehicleCollision;
		}


		void HandleVehicleCollision(Collision collision)
		{
			float velocity = collision.relativeVelocity.magnitude;
			// The velocity is clamped to 10 to 100 and truncated: 0.5 gives 10, 37.6 gives 37 and
			// 250 gives 100.
			if (velocity < 1)
			{
				velocity = 1;
			}
			int damage = (int)Mathf.Clamp(velocity, minVelocityDamage, maxVelocityDamage);
			currentVehicleDamage += damage;
			Debug.Log("collision penalty " + damage);
		}
		
		void HandleGameRestart()
		{
			SaveCurrentVehicleDamage();
		}

		void HandleGameFinished()
		{
			SaveCurrentVehicleDamage();
		}

		float LoadCurrentVehicleDamage()
		{
			return GetVehicleDamage(Settings.GameSettings.Instance.levelSettings.VehicleType);
		}

		void SaveCurrentVehicleDamage()
		{
			SaveVehicleDamage(currentVehicleDamage, Settings.GameSettings.Instance.levelSettings.VehicleType);
		}

		float GetVehicleDamage(VehicleType vehicleType)
		{
			return PluginAgents.RemotePrefsAgent.GetFloat(GeneratePrefName(vehicleType));
		}

		void SaveVehicleDamage(float damage, VehicleType vehicleType)
		{
			PluginAgents.RemotePrefsAgent.SetFloat(GeneratePrefName(vehicleType), damage);
		}

		string GeneratePrefName(VehicleType vehicleType)
		{
			// One key per vehicle type, so each type keeps its own damage value.
			return vehiclePrefNamePrefix + vehicleType.ToString();
		}
	}
}
