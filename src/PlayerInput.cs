using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gathers the player's driving input. Every InputControll registers here; Throttle, Brakes and
/// Steer are the values of the active controls of that name (the strongest one wins), plus the
/// keyboard or gamepad axes (Vertical for throttle and brakes, Horizontal for steering).
/// Names are read when a value is asked for, so a control renamed after registering counts
/// under its new name. SteeringSensitivity (seconds to full lock) is passed on to the vehicle.
/// </summary>
public class PlayerInput : MonoBehaviour
{
	public static float minSteerSensitivity = 0.4f;
	public static float maxSteerSensitivity = 2f;

	private static PlayerInput instance;

	public static PlayerInput Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PlayerInput)) as PlayerInput;
				if (instance == null)
				{
					instance = new GameObject("PlayerInput").AddComponent<PlayerInput>();
				}
			}
			return instance;
		}
	}

	private readonly List<InputControll> controls = new List<InputControll>();
	private float steeringSensitivity = (minSteerSensitivity + maxSteerSensitivity) / 2f;

	public float Throttle
	{
		get
		{
			return Mathf.Clamp01(Mathf.Max(GetControlValue("Throttle"), Input.GetAxis("Vertical")));
		}
	}

	public float Brakes
	{
		get
		{
			return Mathf.Clamp01(Mathf.Max(GetControlValue("Brakes"), -Input.GetAxis("Vertical")));
		}
	}

	public float Steer
	{
		get
		{
			float steer = GetControlValue("Steer");
			float axis = Input.GetAxis("Horizontal");
			return Mathf.Clamp(Mathf.Abs(axis) > Mathf.Abs(steer) ? axis : steer, -1f, 1f);
		}
	}

	public float SteeringSensitivity
	{
		get
		{
			return steeringSensitivity;
		}
		set
		{
			steeringSensitivity = value;
			ApplySteeringSensitivity();
		}
	}

	public void RegisterControll(InputControll control)
	{
		if (control != null && !controls.Contains(control))
		{
			controls.Add(control);
		}
	}

	/// <summary>
	/// The value of the strongest active control with the name, 0 when there is none.
	/// </summary>
	public float GetControlValue(string controlName)
	{
		float value = 0f;
		controls.RemoveAll(x => x == null);
		foreach (InputControll control in controls)
		{
			if (control.isActiveAndEnabled && control.name == controlName && Mathf.Abs(control.Value) > Mathf.Abs(value))
			{
				value = control.Value;
			}
		}
		return value;
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		ApplySteeringSensitivity();
	}

	private void ApplySteeringSensitivity()
	{
		ParkingGame.Gameplay.GameManager gameManager = ParkingGame.Gameplay.GameManager.Instance;
		if (gameManager != null && gameManager.Vehicle != null && gameManager.Vehicle.SteeringSensitivity != steeringSensitivity)
		{
			gameManager.Vehicle.SteeringSensitivity = steeringSensitivity;
		}
	}
}
