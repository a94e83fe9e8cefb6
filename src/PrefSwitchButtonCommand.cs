/*
 * Keeps a switch button in sync with a remote int pref holding its on/off state as an int via
 * Util. The saved value sets the default, each toggle is saved, and SetValue applies the state on
 * level load.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using PluginAgents;
using UnityEngine;

public class PrefSwitchButtonCommand : SwitchButtonCommand
{

	public PrefNamesInt pref;

	protected override void Awake ()
	{
		base.Awake();
		button.defaultState = Util.IntToBool(RemotePrefsAgent.GetInt(pref.ToString(),Util.BoolToInt(button.defaultState)));
	}

	/// <summary>
	/// Subscribes in Start, after the GameManager has had its own Awake.
	/// </summary>
	void Start ()
	{
		if(GameManager.Instance != null) {
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}
	}

	private void HandleLevelLoaded ()
	{
		SetValue(button.State);
	}

	protected virtual void SetValue(bool val)
	{
	}

	protected override void HandleButtonStateChange (bool arg1, SwitchButton button)
	{
		base.HandleButtonStateChange(arg1, button);
		RemotePrefsAgent.SetInt(pref.ToString(), Util.BoolToInt(arg1));
		SetValue(arg1);
	}
}
