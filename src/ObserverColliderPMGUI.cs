using System;
using UnityEngine;

/// <summary>
/// Marks a collider of the plugin manager's overlays as touchable: DragObserverPMGUI finds it under
/// a new touch and reports the touch's life through these events. With registerInAreaOnly a touch
/// that leaves the collider is cancelled instead of released.
/// </summary>
public class ObserverColliderPMGUI : MonoBehaviour
{
	public bool registerInAreaOnly = true;

	public event Action<ObserverTouchPMGUI> TouchDown;
	public event Action<ObserverTouchPMGUI> TouchUp;
	public event Action<ObserverTouchPMGUI> TouchCancel;
	public event Action<ObserverTouchPMGUI> BeginMove;
	public event Action<ObserverTouchPMGUI> Moving;
	public event Action<ObserverTouchPMGUI> EndMove;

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

	public void OnTouchDown(ObserverTouchPMGUI touch)
	{
		if (TouchDown != null) TouchDown(touch);
	}

	public void OnTouchUp(ObserverTouchPMGUI touch)
	{
		if (TouchUp != null) TouchUp(touch);
	}

	public void OnTouchCancel(ObserverTouchPMGUI touch)
	{
		if (TouchCancel != null) TouchCancel(touch);
	}

	public void OnBeginMove(ObserverTouchPMGUI touch)
	{
		if (BeginMove != null) BeginMove(touch);
	}

	public void OnMoving(ObserverTouchPMGUI touch)
	{
		if (Moving != null) Moving(touch);
	}

	public void OnEndMove(ObserverTouchPMGUI touch)
	{
		if (EndMove != null) EndMove(touch);
	}
}
