using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// The lift's platform trigger. It reports the player's vehicle driving in (CarInCollider) and,
	/// once the vehicle has stood still on it for stayTime seconds, CarStayedInCollider, once per
	/// enabling. myVisualizer marks the middle of the platform.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class LiftAnimationTrigger : MonoBehaviour
	{
		public event Action CarInCollider;
		public event Action CarStayedInCollider;

		public GameObject myVisualizer;
		public float stayTime = 1.5f;
		public float maxStayVelocity = 0.3f;
		public float waitBeforeEnabling = 3f;

		private bool triggerEnabled;
		private int vehicleLayer;
		private int vehicleCollidersInside;
		private float stayStartTime = -1f;

		private void Awake()
		{
			vehicleLayer = LayerMask.NameToLayer("Vehicle");
		}

		public void EnableTrigger()
		{
			StopAllCoroutines();
			triggerEnabled = true;
			stayStartTime = -1f;
			if (myVisualizer != null)
			{
				myVisualizer.SetActive(true);
			}
		}

		public void DisableTrigger()
		{
			StopAllCoroutines();
			triggerEnabled = false;
			stayStartTime = -1f;
			if (myVisualizer != null)
			{
				myVisualizer.SetActive(false);
			}
		}

		/// <summary>
		/// Enables the trigger after waitBeforeEnabling seconds, giving the vehicle time to drive
		/// off the platform.
		/// </summary>
		public void EnableTriggerAfterWaiting()
		{
			DisableTrigger();
			StartCoroutine(EnableAfterWaiting());
		}

		private IEnumerator EnableAfterWaiting()
		{
			yield return new WaitForSeconds(waitBeforeEnabling);
			EnableTrigger();
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.layer != vehicleLayer)
			{
				return;
			}
			vehicleCollidersInside++;
			if (vehicleCollidersInside == 1 && triggerEnabled && CarInCollider != null)
			{
				CarInCollider();
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.layer == vehicleLayer && vehicleCollidersInside > 0)
			{
				vehicleCollidersInside--;
				if (vehicleCollidersInside == 0)
				{
					stayStartTime = -1f;
				}
			}
		}

		private void Update()
		{
			if (!triggerEnabled || vehicleCollidersInside == 0)
			{
				return;
			}

			Vehicle vehicle = ParkingGame.Gameplay.GameManager.Instance != null ? ParkingGame.Gameplay.GameManager.Instance.Vehicle : null;
			if (vehicle == null || vehicle.Velocity > maxStayVelocity)
			{
				stayStartTime = -1f;
				return;
			}

			if (stayStartTime < 0f)
			{
				stayStartTime = Time.time;
			}
			else if (Time.time - stayStartTime >= stayTime)
			{
				triggerEnabled = false;
				stayStartTime = -1f;
				if (CarStayedInCollider != null)
				{
					CarStayedInCollider();
				}
			}
		}
	}
}
