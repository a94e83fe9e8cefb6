/*
 * On each state change hides every states object, activates the one at index State, then calls the
 * base handler.
 */
using UnityEngine;

public class EnablingStateControll : StateControll {
	public GameObject[] states;
		override protected void OnStateChange() {
		HideStates();
		states[State].SetActive(true);
		base.OnStateChange();
	}
	void HideStates(){
		foreach (GameObject state in states){
			state.SetActive(false);
		}
	}
}
