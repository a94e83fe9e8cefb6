using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// A pedestrian walking a pavement line: from the point it is put on it walks toward the next
	/// point at walkSpeed and turns back at either end. A vehicle hitting it at crashSpeed or more
	/// knocks it over (Crashed). It tracks whether any of its renderers is seen, and since when it
	/// is not, in game time.
	/// </summary>
	public class PedestrianBehaviour : MonoBehaviour
	{
		public float walkSpeed = 1.4f;
		public float crashSpeed = 1f;

		private TrafficLineGroup group;
		private int targetIndex;
		private int walkDirection = 1;
		private Renderer[] renderers;

		public bool Crashed { get; private set; }

		public bool Visible { get; private set; }

		public float InvisibleStartTime { get; private set; }

		public Vector3 PedestrianPosition
		{
			get
			{
				return transform.position;
			}
		}

		/// <summary>
		/// Puts the pedestrian on the point of its pavement line, walking on.
		/// </summary>
		public void Init(TrafficPointData point)
		{
			Crashed = false;
			Visible = false;
			InvisibleStartTime = GameManager.Instance != null ? GameManager.Instance.ElapsedTime : 0f;
			transform.position = point.cachedGlobalPosition;
			transform.rotation = Quaternion.Euler(point.cachedGlobalRotation);

			group = null;
			if (PedestrianManager.Instance != null && point.groupId >= 0 && point.groupId < PedestrianManager.Instance.TrafficGroups.Count)
			{
				group = PedestrianManager.Instance.TrafficGroups[point.groupId];
			}
			if (group != null)
			{
				group.ObjectsOnGroup++;
				int index = Mathf.Max(0, group.points.IndexOf(point));
				walkDirection = Random.Range(0, 2) == 0 ? 1 : -1;
				targetIndex = Mathf.Clamp(index + walkDirection, 0, group.points.Count - 1);
			}
		}

		public void DisablePedestrian()
		{
			if (group != null)
			{
				group.ObjectsOnGroup = Mathf.Max(0, group.ObjectsOnGroup - 1);
			}
			group = null;
			Crashed = false;
		}

		private void Awake()
		{
			renderers = GetComponentsInChildren<Renderer>(true);
		}

		private void Update()
		{
			UpdateVisibility();

			if (Crashed || group == null || group.points.Count < 2)
			{
				return;
			}
			if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
			{
				return;
			}

			Vector3 target = group.points[targetIndex].cachedGlobalPosition;
			Vector3 toTarget = target - transform.position;
			float step = walkSpeed * Time.deltaTime;
			if (toTarget.magnitude <= step)
			{
				transform.position = target;
				if (targetIndex + walkDirection < 0 || targetIndex + walkDirection >= group.points.Count)
				{
					walkDirection = -walkDirection;
				}
				targetIndex += walkDirection;
				return;
			}

			transform.position += toTarget.normalized * step;
			toTarget.y = 0f;
			if (toTarget.sqrMagnitude > 0f)
			{
				transform.rotation = Quaternion.LookRotation(toTarget);
			}
		}

		private void UpdateVisibility()
		{
			bool seen = false;
			if (renderers != null)
			{
				foreach (Renderer pedestrianRenderer in renderers)
				{
					if (pedestrianRenderer != null && pedestrianRenderer.isVisible)
					{
						seen = true;
						break;
					}
				}
			}
			if (Visible && !seen)
			{
				InvisibleStartTime = GameManager.Instance != null ? GameManager.Instance.ElapsedTime : Time.time;
			}
			Visible = seen;
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (Crashed || collision.relativeVelocity.magnitude < crashSpeed)
			{
				return;
			}
			if (collision.collider.GetComponentInParent<Vehicle>() != null || collision.collider.GetComponentInParent<TrafficCarBehaviour>() != null)
			{
				Crashed = true;
				transform.rotation = transform.rotation * Quaternion.Euler(-90f, 0f, 0f);
			}
		}
	}
}
