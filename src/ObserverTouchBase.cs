using UnityEngine;

/// <summary>
/// One finger (or the mouse) as a drag observer follows it: screen and world positions, the
/// collider it went down on and whether it has started moving. ObserverTouch (DragObserver) and
/// ObserverTouchPMGUI (DragObserverPMGUI) differ only in the kind of collider.
/// </summary>
public abstract class ObserverTouchBase<TCollider> where TCollider : class
{
	public int fingerId;
	public TouchPhase phase;

	/// <summary>
	/// Screen position in pixels.
	/// </summary>
	public Vector3 position;
	public Vector3 startPosition;
	public Vector3 deltaPosition;

	public Vector3 worldPosition;
	public Vector3 deltaWorldPosition;

	public TCollider collider;

	public bool active;
	public bool isMoving;
	public bool multiTouch;

	protected ObserverTouchBase(int fingerId)
	{
		this.fingerId = fingerId;
	}
}
