using ParkingGame.Cameras;
using UnityEngine;

namespace ParkingGame.Waypoints
{
	/// <summary>
	/// Shows a forklift lift at a checkpoint with the car camera: while the lift runs the camera
	/// moves to the truck's side (or above it) and turns to the checkpoint; when it ends, the
	/// player's outside view comes back.
	/// </summary>
	public class ForkliftCameraAnimation
	{
		private ForkliftCheckpoint checkpoint;
		private readonly ForkliftCameraAnimationType animationType;
		private bool animating;
		private float previousPitch;

		public ForkliftCameraAnimation(ForkliftCheckpoint checkpoint, ForkliftCameraAnimationType animationType)
		{
			this.checkpoint = checkpoint;
			this.animationType = animationType;
		}

		public void Animate()
		{
			CameraSettingsManager manager = CameraSettingsManager.Instance;
			if (manager == null || manager.CarCamera == null || animationType == ForkliftCameraAnimationType.None)
			{
				return;
			}

			animating = true;
			previousPitch = manager.CarCamera.pitchAngle;
			if (animationType == ForkliftCameraAnimationType.Top)
			{
				manager.CarCamera.pitchAngle = 70f;
				manager.SetCameraPosition(RelativeCameraPosition.Back);
			}
			else
			{
				manager.SetCameraPosition(RelativeCameraPosition.Right);
			}
			if (checkpoint != null)
			{
				manager.CarCamera.StartLookAtAnimation(checkpoint.transform.position);
			}
		}

		public void EndAnimation()
		{
			if (!animating)
			{
				return;
			}
			animating = false;

			CameraSettingsManager manager = CameraSettingsManager.Instance;
			if (manager == null || manager.CarCamera == null)
			{
				return;
			}
			manager.CarCamera.pitchAngle = previousPitch;
			manager.CarCamera.StartLookFromAnimation();
			manager.ForceCameraPosition(manager.LastOutsideCameraSettings);
		}

		/// <summary>
		/// The checkpoint was reset (level restart): an animation still running is ended.
		/// </summary>
		public void ResetState(ForkliftCheckpoint checkpoint)
		{
			this.checkpoint = checkpoint;
			EndAnimation();
		}

		public void UnregisterFromEvents()
		{
			animating = false;
			checkpoint = null;
		}
	}
}
