/*
 * Subscribes HandleLevelLoaded to GameManager's LevelLoaded event in Start and removes it in
 * OnDestroy, and each step is skipped when no GameManager instance exists at that moment.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class StaticBatchingAfterLevelLoadedObstacles : MonoBehaviour
	{
		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			}
		}

		private void HandleLevelLoaded()
		{

		}

		private void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			}
		}
	}
}
