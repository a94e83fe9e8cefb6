/*
 * Waits frame by frame until GameManager.Instance exists, then starts a second coroutine that
 * keeps waiting at the end of each frame until the manager reports IsLevelLoaded.
 */
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class StaticBatchingAfterLevelLoaded : MonoBehaviour
	{
		private void Awake()
		{
			StartCoroutine("WaitForGameManager");
		}
		
		private IEnumerator WaitForGameManager()
		{
			while (GameManager.Instance == null)
			{
				yield return new WaitForEndOfFrame();
			}

			HandleLevelLoaded();
		}

		private void OnDestroy()
		{
		}

		private void HandleLevelLoaded()
		{
			if (GameManager.Instance != null)
			{
				StartCoroutine("WaitForload"); 
			}
		}

		IEnumerator WaitForload()
		{
			// Polls once per frame, and the loop ends as soon as IsLevelLoaded turns true.
			while (!GameManager.Instance.IsLevelLoaded)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
