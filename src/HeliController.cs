using UnityEngine;

/// <summary>
/// Flies a helicopter from the player's input: the throttle lifts it (the brakes let it sink),
/// the cyclic stick ("CyclicUpDown", "CyclicLeftRight") moves it forward and sideways, steering
/// turns it.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class HeliController : MonoBehaviour
{
	public static HeliController Instance { get; private set; }

	public float climbSpeed = 4f;
	public float cyclicSpeed = 10f;
	public float turnRate = 60f;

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
		PlayerInput input = PlayerInput.Instance;
		Vector3 velocity = transform.forward * input.GetControlValue("CyclicUpDown") * cyclicSpeed
			+ transform.right * input.GetControlValue("CyclicLeftRight") * cyclicSpeed
			+ Vector3.up * (input.Throttle - input.Brakes) * climbSpeed;
		body.velocity = velocity;
		transform.Rotate(0f, input.Steer * turnRate * Time.fixedDeltaTime, 0f);
	}
}
