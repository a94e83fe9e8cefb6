using System;
using UnityEngine;

/// <summary>
/// Tween of the object's own transform (and of the alpha of its sprites) over animationTime
/// seconds for the plugin manager's overlays (interactive icons, PMGUI menus), one
/// AnimationDataPMGUI per animated property. Play runs time 0 to animationTime, PlayReverse
/// animationTime to 0; Rewind and SetLastFrame jump to either end. It runs on real time so it also
/// plays while the game is paused. An interactive icon placed in a scene carries its icon id in
/// sceneIconId.
/// </summary>
public class GameObjectAnimationPMGUI : MonoBehaviour
{
	public enum WrapMode
	{
		Once,
		Loop,
		PingPong
	}

	public AnimationDataPMGUI[] animationData;
	public float animationTime = 0.3f;
	public WrapMode wrapMode;
	public bool useRealTime = true;

	/// <summary>
	/// The id of the interactive icon slot this object is in a scene; -1 for other objects.
	/// </summary>
	public int sceneIconId = -1;

	/// <summary>
	/// Sprites whose alpha the Alpha tracks change; empty means the sprites under this object.
	/// </summary>
	public exSprite[] sprites;

	public event Action<GameObjectAnimationPMGUI> AnimationFinished;
	public event Action<GameObjectAnimationPMGUI> AnimationCycleFinished;

	public bool IsPlaying { get; private set; }
	public bool IsReversed { get; private set; }
	public bool StartValuesInitialized { get; private set; }
	public float CurrentTime { get; private set; }

	public bool IsDefined
	{
		get { return animationData != null && animationData.Length > 0; }
	}

	private Vector3 startPosition;
	private Vector3 startScale;

	public bool IsTypeDefined(AnimationDataPMGUI.AnimationType type)
	{
		return GetDataOfType(type) != null;
	}

	public AnimationDataPMGUI GetDataOfType(AnimationDataPMGUI.AnimationType type)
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
	/// The scale the animation ends at: its scale track's end, else the scale the object started
	/// with.
	/// </summary>
	public Vector3 GetScaleTo()
	{
		AnimationDataPMGUI scale = GetDataOfType(AnimationDataPMGUI.AnimationType.Scale);
		if (scale != null)
		{
			return scale.scaleTo;
		}
		return StartValuesInitialized ? startScale : transform.localScale;
	}

	/// <summary>
	/// Takes the current pose as the start pose that StartPosition moves and the screen edge
	/// placement are measured from.
	/// </summary>
	public void InitStartValues()
	{
		startPosition = transform.localPosition;
		startScale = transform.localScale;
		if (sprites == null || sprites.Length == 0)
		{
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

	public void RewindReversed()
	{
		SetAnimationTime(animationTime);
	}

	public void SetLastFrame()
	{
		SetAnimationTime(animationTime);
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
		float deltaTime = useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		float duration = Mathf.Max(animationTime, 0f);
		CurrentTime += IsReversed ? -deltaTime : deltaTime;
		bool endReached = IsReversed ? CurrentTime <= 0f : CurrentTime >= duration;
		if (!endReached)
		{
			Apply();
			return;
		}
		CurrentTime = IsReversed ? 0f : duration;
		Apply();
		switch (wrapMode)
		{
		case WrapMode.Loop:
			CurrentTime = IsReversed ? duration : 0f;
			OnAnimationCycleFinished();
			break;
		case WrapMode.PingPong:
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
		float normalizedTime = animationTime > 0f ? CurrentTime / animationTime : 1f;
		for (int i = 0; i < animationData.Length; i++)
		{
			AnimationDataPMGUI data = animationData[i];
			if (data == null)
			{
				continue;
			}
			float t = data.Evaluate(normalizedTime);
			switch (data.animationType)
			{
			case AnimationDataPMGUI.AnimationType.Move:
				transform.localPosition = Vector3.LerpUnclamped(GetPositionFrom(data), GetPositionTo(data), t);
				break;
			case AnimationDataPMGUI.AnimationType.Scale:
				transform.localScale = Vector3.LerpUnclamped(data.scaleFrom, data.scaleTo, t);
				break;
			case AnimationDataPMGUI.AnimationType.Rotate:
				transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(data.rotationFrom, data.rotationTo, t));
				break;
			case AnimationDataPMGUI.AnimationType.Alpha:
				SetAlpha(Mathf.LerpUnclamped(data.alphaFrom, data.alphaTo, t));
				break;
			}
		}
	}

	private Vector3 GetPositionFrom(AnimationDataPMGUI data)
	{
		switch (data.positionFromType)
		{
		case AnimationDataPMGUI.PositionType.StartPosition:
			return startPosition;
		case AnimationDataPMGUI.PositionType.ScreenEdgeOutside:
			return PlacementManager.Instance.GetScreenEdgePosition(data.positionFromEdge, transform, GetPositionTo(data), GetBounds(), data.positionFromMargin, true, false);
		default:
			return data.positionFrom;
		}
	}

	private Vector3 GetPositionTo(AnimationDataPMGUI data)
	{
		Camera cam = PlacementManager.Instance.Cam;
		if (data.positionToType == AnimationDataPMGUI.AnimationPositionToType.Relative && data.compensateLocalPosition && cam != null)
		{
			return cam.transform.localPosition + data.positionTo;
		}
		return data.positionTo;
	}

	private Bounds GetBounds()
	{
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

	private void OnAnimationFinished()
	{
		if (AnimationFinished != null)
		{
			AnimationFinished(this);
		}
	}

	private void OnAnimationCycleFinished()
	{
		if (AnimationCycleFinished != null)
		{
			AnimationCycleFinished(this);
		}
	}
}
