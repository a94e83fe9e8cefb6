using UnityEngine;

/// <summary>
/// Runs HandleButtonStateChange whenever its SwitchButton is switched.
/// </summary>
public class SwitchButtonCommand : MonoBehaviour
{
	public SwitchButton button;

	/// <summary>
	/// The state the button was last switched to.
	/// </summary>
	protected bool lastState;

	protected virtual void Awake()
	{
		if (button == null)
		{
			button = GetComponent<SwitchButton>();
		}
		if (button == null)
		{
			button = GetComponentInChildren<SwitchButton>();
		}
		button.StateChange += HandleButtonStateChange;
	}

	protected virtual void HandleButtonStateChange(bool state, SwitchButton button)
	{
		lastState = state;
	}
}
