/*
 * Draws a 60 by 45 "Menu" button at the top centre of the screen that loads the "Demo Menu" scene.
 */
using UnityEngine;
using PM.Utils;

public class MenuButtonDemo : MonoBehaviour
{	
	private void OnGUI ()
	{
		if (GUI.Button (new Rect ((Screen.width / 2) - 30, 1, 60, 45), "Menu")) {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Demo Menu");
		}
	}
}
