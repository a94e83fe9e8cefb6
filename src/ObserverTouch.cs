/// <summary>
/// One finger (or the mouse) as DragObserver follows it, down on an ObserverCollider.
/// </summary>
public class ObserverTouch : ObserverTouchBase<ObserverCollider>
{
	public ObserverTouch(int fingerId) : base(fingerId)
	{
	}
}
