/*
 * Base for components that react to a StateControll on the same object. Awake finds that component
 * and subscribes, so it must be present. Subclasses override the handler, which receives the new
 * state and the previous one.
 */
using System;
using UnityEngine;

public class StateControlCommand : MonoBehaviour
{
	
	protected StateControll controll;
	
	protected virtual void Awake()
	{
		this.controll = base.GetComponent<StateControll>();
		this.controll.StateChange += new Action<int, int>(this.HandleControllStateChange);
	}
	
	protected virtual void HandleControllStateChange(int state, int lastState)
	{
	}
}
