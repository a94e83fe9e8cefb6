/*
 * Waits three seconds after this object starts, then loads the loading scene by its path.
 */
using UnityEngine;

public class LoadingTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("LoadingScene",3);
	}
	
	public void LoadingScene () {
		UnityEngine.SceneManagement.SceneManager.LoadScene("[Scenes]/loading");
	}
}
