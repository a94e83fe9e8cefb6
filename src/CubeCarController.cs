/*
 * Copies throttle, brakes and steer from PlayerInput.Instance into public fields every frame.
 * CubeCar reads these fields in FixedUpdate.
 */
using UnityEngine;

public class CubeCarController : MonoBehaviour {

	public float throttle = 0.0f;
	public float breaks = 0.0f;
	public float steer = 0.0f;

	// Update is called once per frame
	void Update () {

		this.throttle = PlayerInput.Instance.Throttle;
		this.breaks = PlayerInput.Instance.Brakes;
		this.steer = PlayerInput.Instance.Steer;

	}

}
