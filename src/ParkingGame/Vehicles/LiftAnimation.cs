using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Vehicles
{
	/// <summary>
	/// Moves a lift's transform up or down (its local height) from one floor height to another at
	/// speed (the share of the way covered per second), then raises AnimationEnded. The move runs
	/// as a coroutine of the host behaviour. Reversed runs the way back, from the end to the start.
	/// </summary>
	public class LiftAnimation
	{
		public event Action AnimationEnded;

		public bool isAnimating;

		private float speed = 0.2f;
		private float from;
		private float to;
		private bool reversed;
		private MonoBehaviour host;
		private Transform target;
		private Coroutine coroutine;

		public void SetAnimationParameters(float speed, float from, float to, MonoBehaviour host, Transform target, bool reversed)
		{
			this.speed = speed;
			this.host = host;
			this.target = target;
			SetAnimationParameters(from, to, reversed);
		}

		public void SetAnimationParameters(float from, float to, bool reversed)
		{
			this.from = from;
			this.to = to;
			this.reversed = reversed;
		}

		public void StartAnimation()
		{
			if (host == null || target == null)
			{
				return;
			}
			if (coroutine != null)
			{
				host.StopCoroutine(coroutine);
			}
			isAnimating = true;
			coroutine = host.StartCoroutine(Animate());
		}

		public void ResetValues()
		{
			if (coroutine != null && host != null)
			{
				host.StopCoroutine(coroutine);
			}
			coroutine = null;
			isAnimating = false;
		}

		private IEnumerator Animate()
		{
			float start = reversed ? to : from;
			float end = reversed ? from : to;
			float startHeight = target.localPosition.y;
			float progress = Mathf.Abs(end - start) > 0.0001f ? Mathf.Clamp01((startHeight - start) / (end - start)) : 1f;

			while (progress < 1f)
			{
				progress = Mathf.Clamp01(progress + speed * Time.deltaTime);
				SetHeight(Mathf.Lerp(start, end, progress));
				yield return null;
			}
			SetHeight(end);

			coroutine = null;
			isAnimating = false;
			if (AnimationEnded != null)
			{
				AnimationEnded();
			}
		}

		private void SetHeight(float height)
		{
			Vector3 position = target.localPosition;
			position.y = height;
			target.localPosition = position;
		}
	}
}
