/*
 * Event dispatcher component whose game object is kept across scene loads.
 */
using UnityEngine;
using UnionAssets.FLE;


public class AsyncTask : EventDispatcher
{
	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}
}
