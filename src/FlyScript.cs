using UnityEngine;

/// <summary>
/// Flies a plane from the player's input: the throttle speeds it up to maxSpeed, the brakes slow
/// it down, steering turns it; speedAirPlane is the plane's current speed, read by its engine
/// effects.
/// </summary>
public class FlyScript : MonoBehaviour
{
	public static float speedAirPlane;

	public float maxSpeed = 60f;
	public float acceleration = 8f;
	public float turnRate = 30f;

	private void OnEnable()
	{
		speedAirPlane = 0f;
	}

	private void Update()
	{
		if (PlayerInput.Instance == null)
		{
			return;
		}
		float change = (PlayerInput.Instance.Throttle - PlayerInput.Instance.Brakes) * acceleration * Time.deltaTime;
		speedAirPlane = Mathf.Clamp(speedAirPlane + change, 0f, maxSpeed);
		transform.position += transform.forward * speedAirPlane * Time.deltaTime;
		transform.Rotate(0f, PlayerInput.Instance.Steer * turnRate * Time.deltaTime, 0f);
	}
}
