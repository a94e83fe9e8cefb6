/*
 * Blinks between two light objects, swapping which one is active each time Util.WaitForFrames(16)
 * completes. OnEnable restarts the loop, because disabling the object stops its coroutines.
 */
using UnityEngine;
using System.Collections;
using ParkingGame;

public class DeluxeLightAnim : MonoBehaviour {

	public GameObject lightOff;
	public GameObject lightOn;

	bool state;
	
	void OnEnable () 
	{
		ResetAnimation();
	}

	void ResetAnimation()
	{
		StopCoroutine("AnimateLights");
		StartCoroutine("AnimateLights");
	}

	IEnumerator AnimateLights()
	{
		while(true)
		{
			lightOff.SetActive(state);
			lightOn.SetActive(!state);
			state = !state;
			yield return StartCoroutine(Util.WaitForFrames(16));
		}
	}
}
