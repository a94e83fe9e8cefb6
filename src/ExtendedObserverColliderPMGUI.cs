/// <summary>
/// An overlay collider whose touches stay with it when the finger slides off: they end with a
/// release, never a cancel.
/// </summary>
public class ExtendedObserverColliderPMGUI : ObserverColliderPMGUI
{
	private void Awake()
	{
		registerInAreaOnly = false;
	}
}
