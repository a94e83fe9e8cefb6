using UnityEngine;

/// <summary>
/// One finger (or the mouse) as DragObserverPMGUI follows it over the plugin manager's overlays:
/// screen and world positions, the collider it went down on and whether it has started moving.
/// </summary>
public class ObserverTouchPMGUI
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

	public ObserverColliderPMGUI collider;

	public bool active;
	public bool isMoving;
	public bool multiTouch;

	public ObserverTouchPMGUI(int fingerId)
	{
		this.fingerId = fingerId;
	}
}
