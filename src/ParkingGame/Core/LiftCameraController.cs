using UnityEngine;

namespace ParkingGame.Core
{
	/// <summary>
	/// The camera that shows a lift or forklift at work. While IsActive it is enabled and the car
	/// camera is not; the lift handler moves it between the lift's camera points.
	/// </summary>
	public class LiftCameraController : MonoBehaviour
	{
		private static LiftCameraController instance;
		private static bool isActive;

		public static LiftCameraController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(LiftCameraController)) as LiftCameraController;
				}
				return instance;
			}
		}

		public static bool IsActive
		{
			get
			{
				return isActive;
			}
			set
			{
				isActive = value;
				if (Instance != null)
				{
					Instance.ApplyState();
				}
			}
		}

		public Camera liftCamera;
		public Camera carCamera;

		/// <summary>
		/// Puts the lift camera at the point, looking where the point looks.
		/// </summary>
		public void MoveTo(Transform point)
		{
			if (point == null)
			{
				return;
			}
			transform.position = point.position;
			transform.rotation = point.rotation;
		}

		private void Start()
		{
			if (liftCamera == null)
			{
				liftCamera = GetComponent<Camera>();
			}
			ApplyState();
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
				isActive = false;
			}
		}

		private void ApplyState()
		{
			if (liftCamera != null)
			{
				liftCamera.enabled = isActive;
			}
			if (carCamera == null && Cameras.CameraSettingsManager.Instance != null && Cameras.CameraSettingsManager.Instance.CarCamera != null)
			{
				carCamera = Cameras.CameraSettingsManager.Instance.CarCamera.camera;
			}
			if (carCamera != null && carCamera != liftCamera)
			{
				carCamera.enabled = !isActive;
			}
		}
	}
}
