using UnityEngine;

/// <summary>
/// Drives a boat from the player's input: throttle pushes it forward, brakes backward, steering
/// turns it, more strongly the faster it goes.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BoatController : MonoBehaviour
{
	public static BoatController Instance { get; private set; }

	public float thrust = 8f;
	public float turnRate = 40f;

	private Rigidbody body;

	private void Awake()
	{
		Instance = this;
		body = GetComponent<Rigidbody>();
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void FixedUpdate()
	{
		if (PlayerInput.Instance == null || body == null)
		{
			return;
		}
		float drive = PlayerInput.Instance.Throttle - PlayerInput.Instance.Brakes;
		body.velocity += transform.forward * drive * thrust * Time.fixedDeltaTime;
		float speedFactor = Mathf.Clamp01(body.velocity.magnitude / 5f);
		transform.Rotate(0f, PlayerInput.Instance.Steer * turnRate * speedFactor * Time.fixedDeltaTime, 0f);
	}
}
