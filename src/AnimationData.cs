using System;
using UnityEngine;

/// <summary>
/// One track of a GameObjectAnimation: what it changes (position, scale, rotation or sprite
/// alpha), from where to where, and the curve that maps time onto the way between them.
/// </summary>
[Serializable]
public class AnimationData
{
	public enum AnimationType
	{
		Move,
		Scale,
		Rotate,
		Alpha
	}

	/// <summary>
	/// Where a move starts: positionFrom as given, the object's start position, or just outside
	/// the screen edge positionFromEdge.
	/// </summary>
	public enum PositionType
	{
		Absolute,
		StartPosition,
		ScreenEdgeOutside
	}

	/// <summary>
	/// Where a move ends: positionTo as given, or positionTo measured from the GUI camera when
	/// compensateLocalPosition is set.
	/// </summary>
	public enum AnimationPositionToType
	{
		Absolute,
		Relative
	}

	public AnimationType animationType;

	public PositionType positionFromType;
	public Vector3 positionFrom;
	public ScreenEdgePosition positionFromEdge;
	public Vector2 positionFromMargin;

	public AnimationPositionToType positionToType;
	public Vector3 positionTo;
	public bool compensateLocalPosition;

	public Vector3 scaleFrom = Vector3.one;
	public Vector3 scaleTo = Vector3.one;

	public Vector3 rotationFrom;
	public Vector3 rotationTo;

	public float alphaFrom = 1f;
	public float alphaTo = 1f;

	/// <summary>
	/// Maps normalized time 0..1 onto the way 0..1; without keys the motion is linear.
	/// </summary>
	public AnimationCurve curve;

	public float Evaluate(float normalizedTime)
	{
		normalizedTime = Mathf.Clamp01(normalizedTime);
		if (curve != null && curve.length > 0)
		{
			return curve.Evaluate(normalizedTime);
		}
		return normalizedTime;
	}
}
