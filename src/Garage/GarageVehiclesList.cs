/*
 * Every public member runs Init first, so calls made before Awake still work. Init runs once. It
 * fills the list from the children when it is empty and binds each vehicle to its shared
 * parameters in the garage config. It then shows the config's current vehicle. Select hides the
 * shown vehicle before showing the new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garage
{
	/// <summary>
	/// The garage's vehicles (the GarageVehicle objects below it, in order), one shown at a time.
	/// It starts on the garage's current vehicle and shows the next, previous or a given one,
	/// hiding the one shown before.
	/// </summary>
	public class GarageVehiclesList : MonoBehaviour
	{
		private static GarageVehiclesList instance;

		public static GarageVehiclesList Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(GarageVehiclesList)) as GarageVehiclesList;
				}
				return instance;
			}
		}

		public List<GarageVehicle> vehicles = new List<GarageVehicle>();

		/// <summary>
		/// -1 means Init has not run. After Init the value is at least 0, even for an empty list.
		/// </summary>
		private int currentIndex = -1;

		public GarageVehicle CurrentGarageVehicle
		{
			get
			{
				Init();
				// For an empty list the index is 0, which is out of range, so the result is null.
				return currentIndex >= 0 && currentIndex < vehicles.Count ? vehicles[currentIndex] : null;
			}
		}

		public bool IsSelectedFirst()
		{
			Init();
			return currentIndex <= 0;
		}

		public bool IsSelectedLast()
		{
			Init();
			// For an empty list, 0 >= -1, so the list counts as both first and last.
			return currentIndex >= vehicles.Count - 1;
		}

		public void ShowNext()
		{
			Init();
			if (vehicles.Count > 0)
			{
				// Wraps around: with 4 vehicles, index 3 moves to 0.
				Select((currentIndex + 1) % vehicles.Count);
			}
		}

		public void ShowPrevious()
		{
			Init();
			if (vehicles.Count > 0)
			{
				// Adding the count keeps the value from going negative: index 0 with 4 vehicles
				// gives (0 - 1 + 4) % 4 = 3.
				Select((currentIndex - 1 + vehicles.Count) % vehicles.Count);
			}
		}

		/// <summary>
		/// Shows the vehicle of the type; false when the garage has none.
		/// </summary>
		public bool TryShowSpecificVehicle(VehicleType vehicleType)
		{
			Init();
			int index = vehicles.FindIndex(x => x != null && x.vehicleType == vehicleType);
			if (index < 0)
			{
				return false;
			}
			// The shown vehicle is not hidden and shown again.
			if (index != currentIndex)
			{
				Select(index);
			}
			return true;
		}

		public GarageVehicle GetGarageVehicleOfVehicleType(VehicleType vehicleType)
		{
			Init();
			return vehicles.Find(x => x != null && x.vehicleType == vehicleType);
		}

		private void Awake()
		{
			Init();
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		private void Init()
		{
			if (currentIndex >= 0)
			{
				return;
			}

			if (vehicles.Count == 0)
			{
				// The children are used only when no list was assigned, and inactive children are
				// included.
				vehicles.AddRange(GetComponentsInChildren<GarageVehicle>(true));
			}
			foreach (GarageVehicle vehicle in vehicles)
			{
				if (vehicle != null)
				{
					// Each vehicle holds the same parameters object as the config, so
					// SaveGarageConfig writes any change made through a vehicle.
					vehicle.serializableParameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicle.vehicleType);
				}
			}

			currentIndex = vehicles.FindIndex(x => x != null && x.vehicleType == GarageConfigDataManager.Instance.Config.CurrentVehicleType);
			if (currentIndex < 0)
			{
				currentIndex = 0;
			}
			if (currentIndex < vehicles.Count && vehicles[currentIndex] != null)
			{
				vehicles[currentIndex].Show();
			}
		}

		private void Select(int index)
		{
			if (currentIndex >= 0 && currentIndex < vehicles.Count && vehicles[currentIndex] != null)
			{
				vehicles[currentIndex].Hide();
			}
			currentIndex = index;
			// Selecting a vehicle does not change the config's CurrentVehicleType.
			if (vehicles[currentIndex] != null)
			{
				vehicles[currentIndex].Show();
			}
		}
	}
}
