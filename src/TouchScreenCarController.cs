using UnityEngine;

/// <summary>
/// Drives the car from the player's input (PlayerInput: throttle, brakes, steering). While
/// canDrive is off the car gets no throttle and is held by the handbrake. With SpeedControl on,
/// the throttle is cut above speedLimit.
/// </summary>
public class TouchScreenCarController : CarController
{
	public bool canDrive = true;
	public float speedLimit = 14f;

	public bool SpeedControl { get; set; }

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput)
	{
		handbrakeInput = 0f;
		if (!canDrive || PlayerInput.Instance == null)
		{
			// The handbrake holds the car: a held brake pedal would engage auto reverse.
			throttleInput = 0f;
			brakeInput = 0f;
			steerInput = 0f;
			handbrakeInput = 1f;
			return;
		}

		throttleInput = PlayerInput.Instance.Throttle;
		brakeInput = PlayerInput.Instance.Brakes;
		steerInput = PlayerInput.Instance.Steer;

		if (SpeedControl)
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null && body.velocity.magnitude > speedLimit)
			{
				throttleInput = 0f;
			}
		}
	}
}
