using UnityEngine;

namespace ParkingGame.Levels
{
	/// <summary>
	/// Leaves the current scene for another one (the menu, the game scene): time runs normally
	/// again and the scene is loaded through UnitySceneManager.
	/// </summary>
	public static class LevelLoader
	{
		public static void LoadLevel(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName))
			{
				Debug.LogError("LevelLoader: no scene name given");
				return;
			}

			Time.timeScale = 1f;
			UnitySceneManager.LoadUnityScene(sceneName);
		}
	}
}
