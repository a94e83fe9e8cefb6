/*
 * Start calls a level-loaded handler whose body is empty, so the component has no runtime effect.
 */
using UnityEngine;

public class StaticBatchingGarage : MonoBehaviour
{
	private void Start()
	{
		this.HandleLevelLoaded();
	}
	
	private void HandleLevelLoaded()
	{
	}
}
