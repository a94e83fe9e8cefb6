/// <summary>
/// One finger (or the mouse) as DragObserverPMGUI follows it over the plugin manager's overlays,
/// down on an ObserverColliderPMGUI.
/// </summary>
public class ObserverTouchPMGUI : ObserverTouchBase<ObserverColliderPMGUI>
{
	public ObserverTouchPMGUI(int fingerId) : base(fingerId)
	{
	}
}
