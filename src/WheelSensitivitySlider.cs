/// <summary>
/// A preference slider that stores its value under a separate key for each steering setup and turns
/// that value into the player's steering sensitivity.
/// </summary>
public class WheelSensitivitySlider : PrefSlider {
	protected override string PrefName {
		get {
			if(SteeringOptionsManager.Instance != null && SteeringOptionsManager.Instance.CurrentSteeringSetup != null)
				return base.PrefName + SteeringOptionsManager.Instance.CurrentSteeringSetup.setupName;

			return null;
		}
	}

	protected void Awake() {
		SteeringOptionsManager.Instance.SteeringSetupLoaded += HandleSteeringSetupLoaded;
	}

	protected void OnDestroy() {
		if(SteeringOptionsManager.Instance != null)
			SteeringOptionsManager.Instance.SteeringSetupLoaded -= HandleSteeringSetupLoaded;
	}

	private void HandleSteeringSetupLoaded() {
		// Runs the base Start again once a setup loads, so the slider picks up the value stored
		// under the new setup's key.
		base.Start();
	}

	protected override void UpdatePrefValue(float val) {
		base.UpdatePrefValue(val);

        if (PlayerInput.Instance != null)
		    PlayerInput.Instance.SteeringSensitivity = PlayerInput.minSteerSensitivity + (PlayerInput.maxSteerSensitivity - PlayerInput.minSteerSensitivity) * (1f - val);
	}
}
