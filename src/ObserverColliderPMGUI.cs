using System;

/// <summary>
/// Marks a collider of the plugin manager's overlays as touchable: DragObserverPMGUI finds it under
/// a new touch and reports the touch's life through these events.
/// </summary>
public class ObserverColliderPMGUI : ObserverColliderBase<ObserverTouchPMGUI>
{
	public event Action<ObserverTouchPMGUI> TouchDown;
	public event Action<ObserverTouchPMGUI> TouchUp;
	public event Action<ObserverTouchPMGUI> TouchCancel;
	public event Action<ObserverTouchPMGUI> BeginMove;
	public event Action<ObserverTouchPMGUI> Moving;
	public event Action<ObserverTouchPMGUI> EndMove;

	public override void OnTouchDown(ObserverTouchPMGUI touch)
	{
		if (TouchDown != null) TouchDown(touch);
	}

	public override void OnTouchUp(ObserverTouchPMGUI touch)
	{
		if (TouchUp != null) TouchUp(touch);
	}

	public override void OnTouchCancel(ObserverTouchPMGUI touch)
	{
		if (TouchCancel != null) TouchCancel(touch);
	}

	public override void OnBeginMove(ObserverTouchPMGUI touch)
	{
		if (BeginMove != null) BeginMove(touch);
	}

	public override void OnMoving(ObserverTouchPMGUI touch)
	{
		if (Moving != null) Moving(touch);
	}

	public override void OnEndMove(ObserverTouchPMGUI touch)
	{
		if (EndMove != null) EndMove(touch);
	}
}
