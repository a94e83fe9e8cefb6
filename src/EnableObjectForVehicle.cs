/*
 * Activates the object only for the listed vehicle types of the current level, or only for other
 * types when disableForSelected is set.
 */
using UnityEngine;

public class EnableObjectForVehicle : MonoBehaviour {
	public VehicleType[] vehicles;
	public bool disableForSelected;

	void Awake () {
		gameObject.SetActive(CheckVehicle());
	}

	bool CheckVehicle(){
		foreach (VehicleType type in vehicles){
			if (Settings.GameSettings.Instance.levelSettings.VehicleType == type){
				return !disableForSelected;
			}
		}
		return disableForSelected;
	}
}
