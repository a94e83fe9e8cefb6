/*
 * Keeps the object active only while the cabin camera is in use and the current vehicle's camera
 * settings use mirrors, unless forceMirrorOff is set. Handlers on the camera settings and game
 * manager singletons, added in Awake and removed in OnDestroy, re-evaluate this on every camera
 * change and vehicle load.
 */
using UnityEngine;

public class EnableInCabView : MonoBehaviour {

	bool mirrorOff;
	public bool forceMirrorOff {
		private get { return mirrorOff;}
		set {
			if (mirrorOff != value) {
				mirrorOff = value;
				// Only clearing the flag re-evaluates at once; setting it takes effect at the next
				// vehicle load.
				if (!value) {
					HandleVehicleLoaded();
				}
			}
		}
	}
	void Awake () {
		ParkingGame.Cameras.CameraSettingsManager.Instance.CameraPositionChanged += HandleCameraSettingsManagerInstanceCameraPositionChanged;
		ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
	}

	void OnDestroy () {
		// The singletons may already be gone during teardown, hence the null checks.
		if (ParkingGame.Cameras.CameraSettingsManager.Instance != null) {
			ParkingGame.Cameras.CameraSettingsManager.Instance.CameraPositionChanged -= HandleCameraSettingsManagerInstanceCameraPositionChanged;
		}
		if (ParkingGame.Gameplay.GameManager.Instance != null) {
			ParkingGame.Gameplay.GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
		}
	}
	
	void HandleVehicleLoaded () {
		if (!mirrorOff && ParkingGame.VehicleSettings.VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.UseMirrors) {
			SetState(ParkingGame.Cameras.CameraSettingsManager.Instance.CurrentCamType == ParkingGame.Cameras.CameraType.Cabin);
		} else {
			SetState(false);
		}
	}

	void HandleCameraSettingsManagerInstanceCameraPositionChanged (ParkingGame.Cameras.RelativeCameraPosition cameraPosition, ParkingGame.Cameras.CameraType cameraType) {
		// With mirrors unused or forced off, a camera change leaves the current state as it is.
		if (!mirrorOff && ParkingGame.VehicleSettings.VehicleSettingsManager.Instance.CurrentVehicleSettings.CameraSettings.UseMirrors) {
			SetState(cameraType == ParkingGame.Cameras.CameraType.Cabin);
		}
	}
	void SetState(bool active){
		gameObject.SetActive(active);
	}
}
