using System;
using UnityEngine;

/// <summary>
/// The GameObjectAnimation of the plugin manager's overlays (interactive icons, PMGUI menus), its
/// tracks being AnimationDataPMGUI; it reports its end to handlers that take this type. An
/// interactive icon placed in a scene carries its icon id in sceneIconId.
/// </summary>
public class GameObjectAnimationPMGUI : GameObjectAnimation
{
	/// <summary>
	/// The id of the interactive icon slot this object is in a scene; -1 for other objects.
	/// </summary>
	public int sceneIconId = -1;

	public new event Action<GameObjectAnimationPMGUI> AnimationFinished;
	public new event Action<GameObjectAnimationPMGUI> AnimationCycleFinished;

	/// <summary>
	/// The scale the animation ends at: its scale track's end, else the scale the object started
	/// with.
	/// </summary>
	public Vector3 GetScaleTo()
	{
		AnimationData scale = GetDataOfType(AnimationData.AnimationType.Scale);
		if (scale != null)
		{
			return scale.scaleTo;
		}
		return StartValuesInitialized ? startScale : transform.localScale;
	}

	protected override void OnAnimationFinished()
	{
		base.OnAnimationFinished();
		if (AnimationFinished != null)
		{
			AnimationFinished(this);
		}
	}

	protected override void OnAnimationCycleFinished()
	{
		base.OnAnimationCycleFinished();
		if (AnimationCycleFinished != null)
		{
			AnimationCycleFinished(this);
		}
	}
}
