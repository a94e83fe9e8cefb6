/*
 * Playing runs in steps. Play, PlayReverse and the jump methods first capture the start pose once,
 * then set CurrentTime. Update moves CurrentTime along on each frame. Apply turns CurrentTime into
 * a fraction of animationTime and writes every track's value to the transform or the sprite alpha.
 * When an end is reached, wrapMode decides the next step: the animation stops, jumps back to the
 * start or turns around, and the matching event is raised.
 */
using System;
using UnityEngine;

/// <summary>
/// Tween of the object's own transform (and of the alpha of its sprites) over animationTime
/// seconds, one AnimationData per animated property. Play runs time 0 to animationTime, PlayReverse
/// animationTime to 0; Rewind and SetLastFrame jump to either end. GUI animations run on real time
/// so they also play while the game is paused.
/// </summary>
public class GameObjectAnimation : MonoBehaviour
{
	public enum WrapMode
	{
		Once,
		Loop,
		PingPong
	}

	public AnimationData[] animationData;
	public float animationTime = 0.3f;
	/// <summary>
	/// Once is the first member, so it is the default: a new component plays one time and stops.
	/// </summary>
	public WrapMode wrapMode;
	public bool useRealTime = true;

	/// <summary>
	/// Sprites whose alpha the Alpha tracks change; empty means the sprites under this object.
	/// </summary>
	public exSprite[] sprites;

	public event Action<GameObjectAnimation> AnimationFinished;
	public event Action<GameObjectAnimation> AnimationCycleFinished;

	public bool IsPlaying { get; private set; }
	public bool IsReversed { get; private set; }
	/// <summary>
	/// The start pose is captured only once, on the first play or jump. It is taken again only when
	/// InitStartValues is called directly.
	/// </summary>
	public bool StartValuesInitialized { get; private set; }
	public float CurrentTime { get; private set; }

	public bool IsDefined
	{
		get { return animationData != null && animationData.Length > 0; }
	}

	private Vector3 startPosition;
	protected Vector3 startScale;
	private Vector3 startRotation;

	public bool IsTypeDefined(AnimationData.AnimationType type)
	{
		return GetDataOfType(type) != null;
	}

	/// <summary>
	/// Returns the first track of the type. Apply still plays any later track of the same type, but
	/// this lookup never returns it.
	/// </summary>
	public AnimationData GetDataOfType(AnimationData.AnimationType type)
	{
		if (animationData == null)
		{
			return null;
		}
		for (int i = 0; i < animationData.Length; i++)
		{
			if (animationData[i] != null && animationData[i].animationType == type)
			{
				return animationData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Takes the current pose as the start pose that StartPosition moves and the screen edge
	/// placement are measured from.
	/// </summary>
	public void InitStartValues()
	{
		startPosition = transform.localPosition;
		startScale = transform.localScale;
		startRotation = transform.localRotation.eulerAngles;
		if (sprites == null || sprites.Length == 0)
		{
			// The sprites are filled in only when none were assigned, and inactive children are
			// included (true).
			sprites = GetComponentsInChildren<exSprite>(true);
		}
		StartValuesInitialized = true;
	}

	public void Play()
	{
		Play(0f);
	}

	/// <summary>
	/// Plays forward from the given time, e.g. from the middle pose with animationTime * 0.5.
	/// </summary>
	public void Play(float time)
	{
		StartPlaying(time, false);
	}

	public void PlayReverse()
	{
		StartPlaying(animationTime, true);
	}

	public void Stop()
	{
		IsPlaying = false;
	}

	public void Rewind()
	{
		SetAnimationTime(0f);
	}

	/// <summary>
	/// For a reversed play the start is animationTime, so rewinding it lands on the same time as
	/// SetLastFrame.
	/// </summary>
	public void RewindReversed()
	{
		SetAnimationTime(animationTime);
	}

	public void SetLastFrame()
	{
		SetAnimationTime(animationTime);
	}

	public void SetLastFrameReversed()
	{
		SetAnimationTime(0f);
	}

	/// <summary>
	/// Jumps to the pose at the given time without playing.
	/// </summary>
	public void SetAnimationTime(float time)
	{
		if (!StartValuesInitialized)
		{
			InitStartValues();
		}
		// A negative animationTime counts as 0, so the clamp then always gives time 0.
		CurrentTime = Mathf.Clamp(time, 0f, Mathf.Max(animationTime, 0f));
		Apply();
	}

	private void StartPlaying(float time, bool reversed)
	{
		if (!StartValuesInitialized)
		{
			InitStartValues();
		}
		IsReversed = reversed;
		CurrentTime = Mathf.Clamp(time, 0f, Mathf.Max(animationTime, 0f));
		IsPlaying = true;
		Apply();
	}

	private void Update()
	{
		if (!IsPlaying)
		{
			return;
		}
		// Real time keeps the tween running while Time.timeScale is 0.
		float deltaTime = useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		float duration = Mathf.Max(animationTime, 0f);
		CurrentTime += IsReversed ? -deltaTime : deltaTime;
		// With animationTime 0.3, CurrentTime 0.28 and a delta of 0.05, the time reaches 0.33.
		// That is at least 0.3, so the end is reached.
		bool endReached = IsReversed ? CurrentTime <= 0f : CurrentTime >= duration;
		if (!endReached)
		{
			Apply();
			return;
		}
		// The time snaps to the exact end, so the last pose is applied exactly despite the
		// overshoot (0.33 becomes 0.3).
		CurrentTime = IsReversed ? 0f : duration;
		Apply();
		switch (wrapMode)
		{
		case WrapMode.Loop:
			// The next cycle starts from the far end. The overshoot is dropped, so the next cycle
			// begins at 0, not 0.03.
			CurrentTime = IsReversed ? duration : 0f;
			OnAnimationCycleFinished();
			break;
		case WrapMode.PingPong:
			// The time stays at the end, and the flipped direction makes the next frame move back
			// from there.
			IsReversed = !IsReversed;
			OnAnimationCycleFinished();
			break;
		default:
			IsPlaying = false;
			OnAnimationFinished();
			break;
		}
	}

	private void Apply()
	{
		if (!IsDefined)
		{
			return;
		}
		// For example, CurrentTime 0.15 over animationTime 0.3 gives 0.5. An animationTime of 0 or
		// less shows the end pose.
		float normalizedTime = animationTime > 0f ? CurrentTime / animationTime : 1f;
		for (int i = 0; i < animationData.Length; i++)
		{
			AnimationData data = animationData[i];
			if (data == null)
			{
				continue;
			}
			// The track turns normalized time into a blend factor. LerpUnclamped lets a factor
			// outside 0 to 1 carry a value past its from and to.
			float t = data.Evaluate(normalizedTime);
			switch (data.animationType)
			{
			case AnimationData.AnimationType.Move:
				transform.localPosition = Vector3.LerpUnclamped(GetPositionFrom(data), GetPositionTo(data), t);
				break;
			case AnimationData.AnimationType.Scale:
				transform.localScale = Vector3.LerpUnclamped(data.scaleFrom, data.scaleTo, t);
				break;
			case AnimationData.AnimationType.Rotate:
				// The Euler angles are blended, not the rotations. A move from 0 to 270 degrees
				// therefore turns three quarters of a circle, not -90.
				transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(data.rotationFrom, data.rotationTo, t));
				break;
			case AnimationData.AnimationType.Alpha:
				// All sprites get the same alpha, and their colours are kept.
				SetAlpha(Mathf.LerpUnclamped(data.alphaFrom, data.alphaTo, t));
				break;
			}
		}
	}

	private Vector3 GetPositionFrom(AnimationData data)
	{
		switch (data.positionFromType)
		{
		case AnimationData.PositionType.StartPosition:
			return startPosition;
		case AnimationData.PositionType.ScreenEdgeOutside:
			// The start point is worked out on every Apply from the screen edge, the end point and
			// the object's bounds. It therefore follows changes of the camera or screen.
			return PlacementManager.Instance.GetScreenEdgePosition(data.positionFromEdge, transform, GetPositionTo(data), GetBounds(), data.positionFromMargin, true, false);
		default:
			return data.positionFrom;
		}
	}

	private Vector3 GetPositionTo(AnimationData data)
	{
		// A relative destination is an offset from the camera's local position. Without a
		// placement manager or camera, positionTo is used as it stands.
		if (data.positionToType == AnimationData.AnimationPositionToType.Relative && data.compensateLocalPosition && PlacementManager.Instance != null && PlacementManager.Instance.Cam != null)
		{
			return PlacementManager.Instance.Cam.transform.localPosition + data.positionTo;
		}
		return data.positionTo;
	}

	/// <summary>
	/// The bounds are taken from a BoundsObject first, then from a collider, and only then computed
	/// from the object.
	/// </summary>
	private Bounds GetBounds()
	{
		BoundsObject boundsObject = GetComponent<BoundsObject>();
		if (boundsObject != null)
		{
			return boundsObject.Bounds;
		}
		Collider col = GetComponent<Collider>();
		if (col != null)
		{
			return col.bounds;
		}
		return ParkingGame.Util.CalculateObjectBounds(gameObject);
	}

	private void SetAlpha(float alpha)
	{
		if (sprites == null)
		{
			return;
		}
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i] != null)
			{
				Color color = sprites[i].color;
				color.a = alpha;
				sprites[i].color = color;
			}
		}
	}

	/// <summary>
	/// Virtual, so a subclass can raise its own typed events after these.
	/// </summary>
	protected virtual void OnAnimationFinished()
	{
		if (AnimationFinished != null)
		{
			AnimationFinished(this);
		}
	}

	protected virtual void OnAnimationCycleFinished()
	{
		if (AnimationCycleFinished != null)
		{
			AnimationCycleFinished(this);
		}
	}
}
