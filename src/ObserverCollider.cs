/// <summary>
/// Marks a collider as touchable: DragObserver finds it under a new touch and reports the touch's
/// life through these events. With registerInAreaOnly a touch that leaves the collider is
/// cancelled instead of released.
/// </summary>
public class ObserverCollider : ObserverColliderBase<ObserverTouch>
{
	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;
	public event ObserverColliderTouchEventHandler TouchCancel;
	public event ObserverColliderTouchEventHandler BeginMove;
	public event ObserverColliderTouchEventHandler Moving;
	public event ObserverColliderTouchEventHandler EndMove;

	public override void OnTouchDown(ObserverTouch touch)
	{
		if (TouchDown != null) TouchDown(touch);
	}

	public override void OnTouchUp(ObserverTouch touch)
	{
		if (TouchUp != null) TouchUp(touch);
	}

	public override void OnTouchCancel(ObserverTouch touch)
	{
		if (TouchCancel != null) TouchCancel(touch);
	}

	public override void OnBeginMove(ObserverTouch touch)
	{
		if (BeginMove != null) BeginMove(touch);
	}

	public override void OnMoving(ObserverTouch touch)
	{
		if (Moving != null) Moving(touch);
	}

	public override void OnEndMove(ObserverTouch touch)
	{
		if (EndMove != null) EndMove(touch);
	}
}
