using UnityEngine;

/// <summary>
/// The touch dispatcher of the game's GUI camera: it reports touches to the ObserverCollider under
/// them.
/// </summary>
public class DragObserver : DragObserverBase<DragObserver, ObserverTouch, ObserverCollider>
{
	/// <summary>
	/// While set (a locking menu animates, an ad is shown) new touches are ignored; touches already
	/// down still finish.
	/// </summary>
	public static bool BlockTouches;

	protected override bool TakesNewTouches
	{
		get { return !BlockTouches && base.TakesNewTouches; }
	}

	protected override ObserverTouch NewTouch(int fingerId)
	{
		return new ObserverTouch(fingerId);
	}

	/// <summary>
	/// Whether the point's ray crosses the collider's box where the box lies (the GUI camera looks
	/// along z).
	/// </summary>
	protected override bool IsOver(ObserverCollider observerCollider, Vector3 screenPosition)
	{
		Collider target = observerCollider.Col;
		if (target == null)
		{
			return true;
		}
		Bounds bounds = target.bounds;
		Ray ray = Cam.ScreenPointToRay(screenPosition);
		Vector3 point = ray.origin;
		if (Mathf.Abs(ray.direction.z) > 0.0001f)
		{
			point += ray.direction * ((bounds.center.z - ray.origin.z) / ray.direction.z);
		}
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}
}
