/// <summary>
/// Callback signature for ObserverCollider's touch events, given the ObserverTouch involved.
/// </summary>
public delegate void ObserverColliderTouchEventHandler(ObserverTouch touch);
