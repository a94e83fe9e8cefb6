/*
 * Draws an on-screen ENGINE button. Each press flips the static flag that any code reading
 * Starter.engine sees.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
	public static bool engine;
	
	private void Start()
	{
	}
	
	private void OnGUI()
	{
		if (GUILayout.Button("ENGINE", new GUILayoutOption[0]))
		{
			Starter.engine = !Starter.engine;
		}
	}
}
