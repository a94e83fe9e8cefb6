/*
 * Active only when enabledInHD matches whether the screen counts as HD.
 */
using UnityEngine;

public class EnableObjectForDevice : MonoBehaviour {

	public bool enabledInHD;

	void Start() {
		gameObject.SetActive((enabledInHD && ParkingGame.Util.IsScreenHD()) || (!enabledInHD && !ParkingGame.Util.IsScreenHD()));
	}

}
