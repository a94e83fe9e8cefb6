using UnityEngine;

namespace ParkingGame.Garage.Data
{
	/// <summary>
	/// Names the vehicle type an object (e.g. a garage list element) stands for.
	/// </summary>
	public class GarageVehicleTypeID : MonoBehaviour
	{
		public VehicleType vehicleType;
	}
}
