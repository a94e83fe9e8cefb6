using UnityEngine;

/// <summary>
/// Marks a collider as touchable: DragObserver finds it under a new touch and reports the touch's
/// life through these events. With registerInAreaOnly a touch that leaves the collider is
/// cancelled instead of released.
/// </summary>
public class ObserverCollider : MonoBehaviour
{
	public bool registerInAreaOnly = true;

	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;
	public event ObserverColliderTouchEventHandler TouchCancel;
	public event ObserverColliderTouchEventHandler BeginMove;
	public event ObserverColliderTouchEventHandler Moving;
	public event ObserverColliderTouchEventHandler EndMove;

	private Collider col;
	public Collider Col
	{
		get
		{
			if (col == null)
			{
				col = GetComponent<Collider>();
			}
			return col;
		}
	}

	/// <summary>
	/// Touches only start on colliders that are enabled and on an active object.
	/// </summary>
	public bool IsTouchable
	{
		get { return enabled && gameObject.activeInHierarchy; }
	}

	public void OnTouchDown(ObserverTouch touch)
	{
		if (TouchDown != null) TouchDown(touch);
	}

	public void OnTouchUp(ObserverTouch touch)
	{
		if (TouchUp != null) TouchUp(touch);
	}

	public void OnTouchCancel(ObserverTouch touch)
	{
		if (TouchCancel != null) TouchCancel(touch);
	}

	public void OnBeginMove(ObserverTouch touch)
	{
		if (BeginMove != null) BeginMove(touch);
	}

	public void OnMoving(ObserverTouch touch)
	{
		if (Moving != null) Moving(touch);
	}

	public void OnEndMove(ObserverTouch touch)
	{
		if (EndMove != null) EndMove(touch);
	}
}
