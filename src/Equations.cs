using System;
using UnityEngine;

/// <summary>
/// Penner easing: the value at time t of a change c from start b over duration d, following the
/// curve of an Ease. At t = 0 it is b, at t = d it is b + c.
/// </summary>
public static class Equations
{
	public static float ChangeFloat(float t, float b, float c, float d, Ease ease)
	{
		if (d <= 0f || t >= d)
		{
			return b + c;
		}
		if (t <= 0f)
		{
			return b;
		}
		t /= d;
		switch (ease)
		{
		case Ease.EaseInCirc:
			return -c * ((float)Math.Sqrt(1f - t * t) - 1f) + b;
		case Ease.EaseInExpo:
			return c * (float)Math.Pow(2f, 10f * (t - 1f)) + b;
		case Ease.EaseInElastic:
			return -(c * (float)Math.Pow(2f, 10f * (t - 1f)) * Elastic(t - 1f, d)) + b;
		case Ease.EaseOutElastic:
			return c * (float)Math.Pow(2f, -10f * t) * Elastic(t, d) + c + b;
		default:
			return c * t + b;
		}
	}

	public static Vector3 ChangeVector(float t, Vector3 b, Vector3 c, float d, Ease ease)
	{
		return new Vector3(ChangeFloat(t, b.x, c.x, d, ease), ChangeFloat(t, b.y, c.y, d, ease), ChangeFloat(t, b.z, c.z, d, ease));
	}

	public static Color ChangeColor(float t, Color b, Color c, float d, Ease ease)
	{
		return new Color(ChangeFloat(t, b.r, c.r, d, ease), ChangeFloat(t, b.g, c.g, d, ease), ChangeFloat(t, b.b, c.b, d, ease), ChangeFloat(t, b.a, c.a, d, ease));
	}

	/// <summary>
	/// The sine swing of the elastic curves: period 0.3 of the duration, shifted a quarter period.
	/// </summary>
	private static float Elastic(float t, float d)
	{
		float p = d * 0.3f;
		float s = p / 4f;
		return (float)Math.Sin((t * d - s) * (2f * Math.PI) / p);
	}
}
