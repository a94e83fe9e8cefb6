using UnityEngine;

/// <summary>
/// One finger (or the mouse) as DragObserver follows it: screen and world positions, the
/// ObserverCollider it went down on and whether it has started moving.
/// </summary>
public class ObserverTouch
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

	public ObserverCollider collider;

	public bool active;
	public bool isMoving;
	public bool multiTouch;

	public ObserverTouch(int fingerId)
	{
		this.fingerId = fingerId;
	}
}
