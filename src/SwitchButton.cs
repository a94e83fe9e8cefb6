using System;
using UnityEngine;

/// <summary>
/// A button that keeps an on/off state: each release flips it. Start takes defaultState (which
/// commands may set in their Awake, and a state set before Start sets) and raises Init; every later
/// change raises StateChange.
/// </summary>
public class SwitchButton : Button
{
	public bool defaultState;

	public GameObject stateOn;
	public GameObject stateOff;

	private bool state;

	public event Action<SwitchButton> Init;

	public event Action<bool, SwitchButton> StateChange;

	public bool State
	{
		get { return state; }
		set
		{
			if (state != value)
			{
				state = value;
				ShowState();
				OnStateChange();
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		state = defaultState;
		ShowState();
		if (Init != null)
		{
			Init(this);
		}
	}

	public void SetStateWithoutEvent(bool value)
	{
		state = defaultState = value;
		ShowState();
	}

	protected override void OnButtonUp()
	{
		// Flips only when the release counts as a press, under the same conditions as ButtonUp.
		if (!Package.isShow && enabled)
		{
			State = !State;
		}
		base.OnButtonUp();
	}

	private void OnStateChange()
	{
		if (StateChange != null)
		{
			StateChange(state, this);
		}
	}

	private void ShowState()
	{
		if (stateOn != null)
		{
			stateOn.SetActive(state);
		}
		if (stateOff != null)
		{
			stateOff.SetActive(!state);
		}
	}
}
