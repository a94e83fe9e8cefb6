/// <summary>
/// Callback signature that receives one ObserverMultiTouch and returns nothing.
/// </summary>
public delegate void MultiTouchDelegate(ObserverMultiTouch multiTouch);
