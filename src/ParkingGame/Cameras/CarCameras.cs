using System;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// The camera rig that follows the player's vehicle. Outside, it orbits the vehicle at
	/// pitchAngle and distance, from the side its position names, turned further by yawAngle.
	/// In the cabin it sits at cabinOffset in the vehicle, turned by yawAngle and the free-look
	/// angle. It can also look at a point and come back from it (the look-at / look-from
	/// animations).
	/// </summary>
	public class CarCameras : MonoBehaviour
	{
		public float pitchAngle = 25f;
		public float yawAngle = 0f;
		public float distance = 12f;
		public float height = 1.5f;
		public float outsideDistanceMultiplier = 1.6f;
		public Vector3 cabinOffset = new Vector3(0f, 1.4f, 0.3f);
		public float followSharpness = 8f;
		public float lookAnimationTime = 1.5f;

		public event Action LookAtAnimationFinished;

		private Camera cachedCamera;
		private bool snapNextFrame = true;

		private bool lookingAt;
		private bool lookingFrom;
		private float lookStartTime;
		private Vector3 lookPoint;
		private Vector3 lookStartPosition;
		private Quaternion lookStartRotation;

		public RelativeCameraPosition Position { get; private set; }

		public CameraType Type
		{
			get
			{
				return Position == RelativeCameraPosition.Center ? CameraType.Cabin : CameraType.Camera;
			}
		}

		/// <summary>
		/// The vehicle followed; the game's vehicle when none is set.
		/// </summary>
		public Transform Target { get; set; }

		public new Camera camera
		{
			get
			{
				if (cachedCamera == null)
				{
					cachedCamera = GetComponent<Camera>();
				}
				return cachedCamera;
			}
		}

		public bool IsAnimating
		{
			get
			{
				return lookingAt || lookingFrom;
			}
		}

		/// <summary>
		/// Moves the camera to the given side of the vehicle; immediate places it at once instead
		/// of gliding there.
		/// </summary>
		public void SetPosition(RelativeCameraPosition position, bool immediate)
		{
			Position = position;
			if (immediate)
			{
				snapNextFrame = true;
			}
		}

		/// <summary>
		/// Turns the camera to the point over lookAnimationTime, then raises
		/// LookAtAnimationFinished; the camera stays on the point until StartLookFromAnimation.
		/// </summary>
		public void StartLookAtAnimation(Vector3 point)
		{
			lookPoint = point;
			lookingAt = true;
			lookingFrom = false;
			lookStartTime = Time.realtimeSinceStartup;
			lookStartRotation = transform.rotation;
		}

		/// <summary>
		/// Glides the camera back from where it is to its place at the vehicle.
		/// </summary>
		public void StartLookFromAnimation()
		{
			lookingAt = false;
			lookingFrom = true;
			lookStartTime = Time.realtimeSinceStartup;
			lookStartPosition = transform.position;
			lookStartRotation = transform.rotation;
		}

		private void LateUpdate()
		{
			if (lookingAt)
			{
				float t = Progress();
				Quaternion toPoint = Quaternion.LookRotation(lookPoint - transform.position);
				transform.rotation = Quaternion.Slerp(lookStartRotation, toPoint, t);
				if (t >= 1f)
				{
					lookingAt = false;
					if (LookAtAnimationFinished != null)
					{
						LookAtAnimationFinished();
					}
				}
				return;
			}

			Transform target = Target;
			if (target == null && GameManager.Instance != null && GameManager.Instance.Vehicle != null)
			{
				target = GameManager.Instance.Vehicle.transform;
			}
			if (target == null)
			{
				return;
			}

			Vector3 position;
			Quaternion rotation;
			GetPose(target, out position, out rotation);

			if (lookingFrom)
			{
				float t = Progress();
				transform.position = Vector3.Lerp(lookStartPosition, position, t);
				transform.rotation = Quaternion.Slerp(lookStartRotation, rotation, t);
				if (t >= 1f)
				{
					lookingFrom = false;
				}
				return;
			}

			if (snapNextFrame || Type == CameraType.Cabin)
			{
				snapNextFrame = false;
				transform.position = position;
				transform.rotation = rotation;
			}
			else
			{
				float blend = Mathf.Clamp01(followSharpness * Time.deltaTime);
				transform.position = Vector3.Lerp(transform.position, position, blend);
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, blend);
			}
		}

		private void GetPose(Transform target, out Vector3 position, out Quaternion rotation)
		{
			if (Type == CameraType.Cabin)
			{
				float lookAngle = CameraFreeMove.Instance != null ? CameraFreeMove.Instance.cabinCamera.angleY : 0f;
				position = target.TransformPoint(cabinOffset);
				rotation = target.rotation * Quaternion.Euler(0f, yawAngle + lookAngle, 0f);
				return;
			}

			float cameraDistance = Position == RelativeCameraPosition.Outside ? distance * outsideDistanceMultiplier : distance;
			rotation = Quaternion.Euler(pitchAngle, target.eulerAngles.y + SideAngle(Position) + yawAngle, 0f);
			position = target.position + Vector3.up * height - rotation * Vector3.forward * cameraDistance;
		}

		private static float SideAngle(RelativeCameraPosition position)
		{
			switch (position)
			{
				case RelativeCameraPosition.Front:
					return 180f;
				case RelativeCameraPosition.Right:
					return -90f;
				case RelativeCameraPosition.Left:
					return 90f;
				default:
					return 0f;
			}
		}

		private float Progress()
		{
			if (lookAnimationTime <= 0f)
			{
				return 1f;
			}
			return Mathf.Clamp01((Time.realtimeSinceStartup - lookStartTime) / lookAnimationTime);
		}
	}
}
