using ParkingGame.Gameplay;
using PluginAgents;
using UnityEngine;

/// <summary>
/// Float twin of PrefSwitchButtonCommand: the switch is saved as 1 or 0 under a PrefNames key
/// (the float prefs such as the sound and music volume) and read back as on when above 0.
/// </summary>
public class FloatPrefSwitchButtonCommand : SwitchButtonCommand
{
	public PrefNames pref;

	protected override void Awake()
	{
		base.Awake();
		button.defaultState = RemotePrefsAgent.GetFloat(pref.ToString(), button.defaultState ? 1f : 0f) > 0f;
	}

	void Start()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}
	}

	void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
	}

	private void HandleLevelLoaded()
	{
		SetValue(button.State);
	}

	/// <summary>
	/// Applies the switched value; subclasses pass it on (AudioSwitchButtonCommand sets the
	/// volume).
	/// </summary>
	protected virtual void SetValue(bool val)
	{
		lastState = val;
	}

	protected override void HandleButtonStateChange(bool state, SwitchButton button)
	{
		base.HandleButtonStateChange(state, button);
		RemotePrefsAgent.SetFloat(pref.ToString(), state ? 1f : 0f);
		SetValue(state);
	}
}
