using System;
using UnityEngine;

/// <summary>
/// The vehicle the player drives. It reports crashes (a hit on a crash layer, not the ground, at
/// minCrashVelocity or more, while the run is on) through VehicleCollision, and driving into a
/// parking spot through EndGameTriggerEntered, with CorrectApproachAngle telling whether it came
/// in facing the spot's way.
/// </summary>
public class Vehicle : MonoBehaviour
{
	protected bool canDrive = true;

	public LayerMask crashLayers = ~0;
	public float minCrashVelocity = 2f;
	public float maxApproachAngle = 90f;

	private float steeringSensitivity = 1.2f;
	private bool manualReverse;
	private Rigidbody body;

	public event Action<Collision> VehicleCollision;

	public event Action<Transform> EndGameTriggerEntered;

	public virtual bool CanDrive
	{
		get
		{
			return canDrive;
		}
		set
		{
			canDrive = value;
		}
	}

	public Rigidbody Rigidbody
	{
		get
		{
			if (body == null)
			{
				body = GetComponent<Rigidbody>();
			}
			return body;
		}
	}

	/// <summary>
	/// Speed in units per second.
	/// </summary>
	public float Velocity
	{
		get
		{
			return Rigidbody != null ? Rigidbody.velocity.magnitude : 0f;
		}
	}

	public bool EngineRunning { get; private set; }

	/// <summary>
	/// Whether the vehicle entered the last parking spot facing the spot's direction.
	/// </summary>
	public bool CorrectApproachAngle { get; private set; }

	/// <summary>
	/// Seconds the steering takes to full lock.
	/// </summary>
	public virtual float SteeringSensitivity
	{
		get
		{
			return steeringSensitivity;
		}
		set
		{
			steeringSensitivity = value;
		}
	}

	public virtual bool ManualReverse
	{
		get
		{
			return manualReverse;
		}
		set
		{
			manualReverse = value;
		}
	}

	protected virtual void Awake()
	{
		EngineRunning = true;
		CorrectApproachAngle = true;
	}

	/// <summary>
	/// The engine stops for good: the vehicle can no longer be driven.
	/// </summary>
	public virtual void StopEngine()
	{
		EngineRunning = false;
		CanDrive = false;
	}

	public virtual void OnVehicleCollision(Collision collision)
	{
		if (VehicleCollision != null)
		{
			VehicleCollision(collision);
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (IsCrash(collision))
		{
			OnVehicleCollision(collision);
		}
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		Transform spot = GetParkingSpot(other);
		if (spot != null)
		{
			CorrectApproachAngle = Vector3.Angle(transform.forward, spot.forward) < maxApproachAngle;
			if (EndGameTriggerEntered != null)
			{
				EndGameTriggerEntered(spot);
			}
		}
	}

	/// <summary>
	/// The parking spot (a waypoint that is a parking point) the collider belongs to, or null.
	/// </summary>
	public static Transform GetParkingSpot(Collider other)
	{
		if (other == null)
		{
			return null;
		}
		ParkingGame.Waypoints.Waypoint waypoint = other.GetComponentInParent<ParkingGame.Waypoints.Waypoint>();
		if (waypoint != null && waypoint is ParkingGame.Waypoints.IParkingPoint)
		{
			return waypoint.transform;
		}
		return null;
	}

	private bool IsCrash(Collision collision)
	{
		if (collision == null || collision.collider == null || collision.collider.isTrigger)
		{
			return false;
		}
		ParkingGame.Gameplay.GameManager gameManager = ParkingGame.Gameplay.GameManager.Instance;
		if (gameManager == null || !gameManager.IsGameStarted)
		{
			return false;
		}
		if (collision.collider.transform.IsChildOf(transform.root))
		{
			return false;
		}
		if ((crashLayers.value & (1 << collision.collider.gameObject.layer)) == 0)
		{
			return false;
		}
		if (collision.relativeVelocity.magnitude < minCrashVelocity)
		{
			return false;
		}
		// A contact pushing up is the ground the vehicle drives on.
		if (collision.contacts != null && collision.contacts.Length > 0)
		{
			bool ground = true;
			foreach (ContactPoint contact in collision.contacts)
			{
				if (contact.normal.y < 0.7f)
				{
					ground = false;
					break;
				}
			}
			if (ground)
			{
				return false;
			}
		}
		return true;
	}
}
