/*
 * Keeps a state control in sync with a remote int pref: the saved value becomes the default state,
 * every change is saved, and SetValue reapplies the state on level load.
 */
using ParkingGame.Gameplay;
using PluginAgents;
using UnityEngine;

public class PrefStateControlCommand : StateControlCommand
{

	public PrefNamesInt pref;

	protected override void Awake ()
	{
		base.Awake();
		controll.defaultState = RemotePrefsAgent.GetInt(pref.ToString(), controll.defaultState);
		if(GameManager.Instance != null) {
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		}
	}

	private void HandleLevelLoaded ()
	{
		SetValue(controll.State);
	}

	/// <summary>
	/// Empty hook for subclasses to apply the state to the game.
	/// </summary>
	protected virtual void SetValue(int val)
	{
	}

	protected override void HandleControllStateChange (int state, int lastState)
	{
		base.HandleControllStateChange(state, lastState);
		RemotePrefsAgent.SetInt(pref.ToString(), state);
		SetValue(state);
	}
}
