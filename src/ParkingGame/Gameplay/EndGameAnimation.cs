using System;
using System.Collections;
using ParkingGame.Cameras;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// The end of a run: the vehicle can no longer be driven and the car camera flies up and away
	/// from it (pitch and distance grow) for duration real seconds; then AnimationFinished.
	/// </summary>
	public class EndGameAnimation : MonoBehaviour
	{
		public float duration = 2f;
		public float pitchIncrease = 30f;
		public float distanceMultiplier = 1.8f;

		public event Action AnimationStarted;
		public event Action AnimationFinished;

		private Coroutine animationRoutine;
		private float startPitch;
		private float startDistance;
		private CarCameras carCamera;

		public bool IsPlaying { get; private set; }

		public void Play()
		{
			Stop();
			IsPlaying = true;

			if (GameManager.Instance != null && GameManager.Instance.Vehicle != null)
			{
				GameManager.Instance.Vehicle.CanDrive = false;
			}

			if (AnimationStarted != null)
			{
				AnimationStarted();
			}
			animationRoutine = StartCoroutine(Animate());
		}

		/// <summary>
		/// Ends the animation where it is, without AnimationFinished; the camera gets its framing
		/// back.
		/// </summary>
		public void Stop()
		{
			if (animationRoutine != null)
			{
				StopCoroutine(animationRoutine);
				animationRoutine = null;
			}
			if (IsPlaying)
			{
				RestoreCamera();
			}
			IsPlaying = false;
		}

		private IEnumerator Animate()
		{
			carCamera = CameraSettingsManager.Instance != null ? CameraSettingsManager.Instance.CarCamera : null;
			if (carCamera != null)
			{
				startPitch = carCamera.pitchAngle;
				startDistance = carCamera.distance;
			}

			float startTime = Time.realtimeSinceStartup;
			float progress = 0f;
			while (progress < 1f)
			{
				progress = duration > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration) : 1f;
				if (carCamera != null)
				{
					carCamera.pitchAngle = Mathf.Lerp(startPitch, startPitch + pitchIncrease, progress);
					carCamera.distance = Mathf.Lerp(startDistance, startDistance * distanceMultiplier, progress);
				}
				yield return null;
			}

			animationRoutine = null;
			IsPlaying = false;
			if (AnimationFinished != null)
			{
				AnimationFinished();
			}
		}

		private void RestoreCamera()
		{
			if (carCamera != null)
			{
				carCamera.pitchAngle = startPitch;
				carCamera.distance = startDistance;
			}
		}
	}
}
