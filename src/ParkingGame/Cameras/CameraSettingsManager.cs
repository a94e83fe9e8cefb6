using System;
using ParkingGame.Gameplay;
using ParkingGame.VehicleSettings;
using UnityEngine;

namespace ParkingGame.Cameras
{
	/// <summary>
	/// Chooses where the car camera sits and tells listeners when that changes. The last outside
	/// position is remembered so a cutscene can give it back. On every vehicle load the camera
	/// takes the vehicle's camera settings (distance, pitch, height) and is placed behind it.
	/// </summary>
	public class CameraSettingsManager : MonoBehaviour
	{
		/// <summary>
		/// The camera types under the manager's own name.
		/// </summary>
		public static class CameraType
		{
			public const global::ParkingGame.Cameras.CameraType Camera = global::ParkingGame.Cameras.CameraType.Camera;
			public const global::ParkingGame.Cameras.CameraType Cabin = global::ParkingGame.Cameras.CameraType.Cabin;
		}

		private static CameraSettingsManager instance;

		public static CameraSettingsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(CameraSettingsManager)) as CameraSettingsManager;
				}
				return instance;
			}
		}

		public CarCameras carCamera;

		public event Action<RelativeCameraPosition, global::ParkingGame.Cameras.CameraType> CameraPositionChanged;

		private bool subscribed;

		public CarCameras CarCamera
		{
			get
			{
				if (carCamera == null)
				{
					carCamera = FindObjectOfType(typeof(CarCameras)) as CarCameras;
				}
				return carCamera;
			}
		}

		public global::ParkingGame.Cameras.CameraType CurrentCamType
		{
			get
			{
				return CarCamera != null ? CarCamera.Type : global::ParkingGame.Cameras.CameraType.Camera;
			}
		}

		/// <summary>
		/// The outside position the player chose last (Back at first).
		/// </summary>
		public CameraTypes LastOutsideCameraSettings { get; private set; }

		private void Awake()
		{
			LastOutsideCameraSettings = new CameraTypes(RelativeCameraPosition.Back, global::ParkingGame.Cameras.CameraType.Camera);
		}

		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
				subscribed = true;
			}
		}

		private void OnDestroy()
		{
			if (subscribed && GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
			}
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Glides the camera to the position; Center is the cabin, any other an outside view.
		/// </summary>
		public void SetCameraPosition(RelativeCameraPosition position)
		{
			ApplyPosition(position, false);
		}

		/// <summary>
		/// Puts the camera at once at an outside position (Center counts as Back).
		/// </summary>
		public void SetOutsideCameraPosition(RelativeCameraPosition position)
		{
			if (position == RelativeCameraPosition.Center)
			{
				position = RelativeCameraPosition.Back;
			}
			ApplyPosition(position, true);
		}

		/// <summary>
		/// Shows the vehicle's door side for a bus stop, without changing the remembered outside
		/// position.
		/// </summary>
		public void SetCameraForBusStop()
		{
			if (CarCamera == null)
			{
				return;
			}
			CarCamera.SetPosition(RelativeCameraPosition.Right, false);
			OnCameraPositionChanged(RelativeCameraPosition.Right, CarCamera.Type);
		}

		/// <summary>
		/// Puts the camera at once where the settings say.
		/// </summary>
		public void ForceCameraPosition(CameraTypes settings)
		{
			if (settings == null)
			{
				return;
			}
			RelativeCameraPosition position = settings.Type == global::ParkingGame.Cameras.CameraType.Cabin ? RelativeCameraPosition.Center : settings.Position;
			ApplyPosition(position, true);
		}

		private void ApplyPosition(RelativeCameraPosition position, bool immediate)
		{
			if (CarCamera == null)
			{
				return;
			}
			CarCamera.SetPosition(position, immediate);
			if (CarCamera.Type == global::ParkingGame.Cameras.CameraType.Camera)
			{
				LastOutsideCameraSettings = new CameraTypes(position, global::ParkingGame.Cameras.CameraType.Camera);
			}
			OnCameraPositionChanged(position, CarCamera.Type);
		}

		private void HandleVehicleLoaded()
		{
			if (CarCamera == null)
			{
				return;
			}

			VehicleSettingsData settings = VehicleSettingsManager.Instance.CurrentVehicleSettings;
			if (settings != null && settings.CameraSettings != null)
			{
				CarCamera.distance = settings.CameraSettings.Distance;
				CarCamera.pitchAngle = settings.CameraSettings.PitchAngle;
				CarCamera.height = settings.CameraSettings.Height;
			}
			CarCamera.yawAngle = 0f;
			CarCamera.Target = GameManager.Instance.Vehicle != null ? GameManager.Instance.Vehicle.transform : null;
			ApplyPosition(CarCamera.Position == RelativeCameraPosition.Center ? RelativeCameraPosition.Center : RelativeCameraPosition.Back, true);
		}

		private void OnCameraPositionChanged(RelativeCameraPosition position, global::ParkingGame.Cameras.CameraType type)
		{
			if (CameraPositionChanged != null)
			{
				CameraPositionChanged(position, type);
			}
		}
	}
}
