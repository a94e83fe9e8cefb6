/*
 * Opens and closes the child PortScriptAnimations gates when a car on the "TrafficCar" or
 * "Vehicle" layer enters a box volume. Awake turns the BoxCollider into a world-space box and
 * disables it, so cars are found by a periodic Physics.OverlapBoxNonAlloc query, not by trigger
 * callbacks. GameStarted starts the polling coroutine. GameFinished stops it, and so do restart
 * and level load, which also reset the car count and the open flag. Polling runs every 1 s, or
 * every 1.5 s on devices rated Medium_Slow or slower.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;
using Performance;

namespace PortCustoms{
	public class PortScriptAnimationTrigger : MonoBehaviour {
		private PortScriptAnimations[] myAnimations;
		
		private Vector3 boxCenter, boxSize;
		private Collider[] results;
		private IEnumerator checkCarsCoroutine;

		private int layerMask;

		private int numberOfCollidersInTrigger = 0;
		private bool triggered = false;

		private float waitFor = 1;

		private void Awake() {
			if (myAnimations == null) {
				myAnimations = GetComponentsInChildren<PortScriptAnimations>();
			}
			if (myAnimations == null) {
				Destroy(this);
			}
		
			// A one-slot buffer caps the query result at 1, which is all TriggerRightAnimation
			// needs since it only tests for 0 and 1.
			results = new Collider[1];
			BoxCollider col = GetComponent<BoxCollider>();
			// The world-space centre is computed once here, so it reflects the transform as it is
			// at Awake.
			boxCenter = transform.TransformPoint(col.center);
			// OverlapBox takes half extents, so the local size is scaled by lossyScale and halved;
			// size 4 on an object with scale 2 gives a half extent of 4.
			boxSize = Vector3.Scale(col.size, transform.lossyScale) * 0.5f;

			layerMask = LayerMask.GetMask("TrafficCar", "Vehicle");
			// Disabling the collider keeps it out of physics, while the cached centre and size
			// still describe the detection box.
			col.enabled = false;
		}

		private void Start () {
			if(GameManager.Instance != null) { 
				GameManager.Instance.GameRestart += GameManager_Instance_HandleGameRestart;
				GameManager.Instance.LevelLoaded += GameManager_Instance_HandleGameRestart;
				GameManager.Instance.GameStarted += GameManager_Instance_GameStarted;
				GameManager.Instance.GameFinished += GameManager_Instance_GameFinished;
				
				GameManager.Instance.GameStateChanged += GameManager_Instance_GameStateChanged;
			}
			
			if (DevicePerformance.Instance != null
			    && DevicePerformance.Instance.ClassSlowerEqual(DevicePerformanceClass.Medium_Slow)) {
				waitFor = 1.5f;
			}
		}

		private void GameManager_Instance_GameStateChanged (GameState obj)
		{
			// CheckingContinue resets the gate state but leaves the polling coroutine running.
			if (obj == GameState.CheckingContinue) {
				numberOfCollidersInTrigger = 0;
				triggered = false;
			}
		}

		private void GameManager_Instance_HandleGameRestart ()
		{
			numberOfCollidersInTrigger = 0;
			triggered = false;
			// Restart and level load also stop polling, so it resumes only on the next
			// GameStarted.
			GameManager_Instance_GameFinished();
		}

		private void GameManager_Instance_GameFinished ()
		{

			if (checkCarsCoroutine != null) {
				StopCoroutine(checkCarsCoroutine);
				checkCarsCoroutine = null;
			}
		}

		private void GameManager_Instance_GameStarted ()
		{
			// The null check keeps a second GameStarted from launching a parallel polling loop.
			if (checkCarsCoroutine == null) {
				checkCarsCoroutine = CheckIfCarsInTrigger();
				StartCoroutine(checkCarsCoroutine);
			}
		}

		/// <summary>
		/// A two-state switch: while closed, a count of exactly 1 opens every gate; while open, a
		/// count of 0 closes them; any other combination changes nothing.
		/// </summary>
		private void TriggerRightAnimation(){
			if (triggered) {
				if (numberOfCollidersInTrigger == 0 ) {
					for (int i = 0; i < myAnimations.Length; i++) {
						myAnimations[i].TriggerCloseGateAnimation();
					}
					triggered = false;
				}
			} else {
				if (numberOfCollidersInTrigger == 1) {
					for (int i = 0; i < myAnimations.Length; i++) {
						myAnimations[i].TriggerStartGateAnimation();
					}
					triggered = true;
				} 
			}
		}
		private IEnumerator CheckIfCarsInTrigger() {

			while (true) {
				numberOfCollidersInTrigger = Physics.OverlapBoxNonAlloc(boxCenter,boxSize, results, transform.rotation, layerMask);
				TriggerRightAnimation();
				yield return new WaitForSeconds(waitFor);
			}

		}

		private void OnDestroy() {
			if(GameManager.Instance != null) {
				GameManager.Instance.GameRestart -= GameManager_Instance_HandleGameRestart;
				GameManager.Instance.LevelLoaded -= GameManager_Instance_HandleGameRestart;
				GameManager.Instance.GameStarted -= GameManager_Instance_GameStarted;
				GameManager.Instance.GameFinished -= GameManager_Instance_GameFinished;
				
				GameManager.Instance.GameStateChanged -= GameManager_Instance_GameStateChanged;
			}
		}

		/// <summary>
		/// An externally set count is overwritten by the next poll.
		/// </summary>
		public void SetValues(int countOfColliders) {
			numberOfCollidersInTrigger = countOfColliders;
		}
	}
}
