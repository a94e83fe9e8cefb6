using UnityEngine;

/// <summary>
/// Screen-space helpers for previews.
/// </summary>
public static class PreviewScreenUtil
{
	/// <summary>
	/// The screen rectangle the object's bounds cover, seen through the main camera (the
	/// smallest rectangle holding the eight corners of the bounds).
	/// </summary>
	public static Rect getObjectBounds(GameObject target)
	{
		Camera cam = Camera.main;
		Bounds bounds = ParkingGame.Util.CalculateObjectBounds(target);
		if (cam == null)
		{
			return new Rect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
		}

		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		for (int i = 0; i < 8; i++)
		{
			Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
			Vector3 screen = cam.WorldToScreenPoint(corner);
			xMin = Mathf.Min(xMin, screen.x);
			yMin = Mathf.Min(yMin, screen.y);
			xMax = Mathf.Max(xMax, screen.x);
			yMax = Mathf.Max(yMax, screen.y);
		}
		return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
	}
}
