using UnityEngine;

/// <summary>
/// The touch dispatcher of the plugin manager's overlay camera (ValvitixCamera): it reports
/// touches on the layers of LayerMask to the ObserverColliderPMGUI under them, also while the
/// game blocks its own touches.
/// </summary>
public class DragObserverPMGUI : DragObserverBase<DragObserverPMGUI, ObserverTouchPMGUI, ObserverColliderPMGUI>
{
	public delegate void MultiTouchDelegate(ObserverMultiTouchPMGUI multiTouch);

	/// <summary>
	/// Layers whose colliders can be touched; the plugin manager uses layer 31 only.
	/// </summary>
	public int LayerMask = -1;

	protected override bool TakesNewTouches
	{
		get { return base.TakesNewTouches && Cam.enabled; }
	}

	protected override int RaycastLayers
	{
		get { return LayerMask; }
	}

	protected override ObserverTouchPMGUI NewTouch(int fingerId)
	{
		return new ObserverTouchPMGUI(fingerId);
	}

	/// <summary>
	/// Whether the collider is still the one hit under the point.
	/// </summary>
	protected override bool IsOver(ObserverColliderPMGUI observerCollider, Vector3 screenPosition)
	{
		return FindObserverCollider(screenPosition) == observerCollider;
	}
}
