/*
 * Tracks whether the car's body is on screen, and once the car has crashed, disables it after it
 * has been out of view for invisibleTime seconds.
 */
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2 {
	public class TrafficCarBody : MonoBehaviour {
		private TrafficCarBehaviour _car;

		public bool visible;
		public bool despawnAfterCrash = true;
		public float invisibleTime = 3;

		private bool _saveTime = true;
        float _invisibleStartTime = 1000;

		void Awake() {
			_car = GetComponentInParent<TrafficCarBehaviour>();
		}

		void OnBecameVisible() {
			visible = true;
			_saveTime = true;
		}

		void OnBecameInvisible() {
			visible = false;

			if(_car.Crashed && despawnAfterCrash && _saveTime == true) {
				_saveTime = false;
				_invisibleStartTime = GameManager.Instance.ElapsedTime;
			}
		}

		void Update() {
			// Becoming visible sets _saveTime back to true, which pauses the despawn until the
			// body leaves view again.
			if(_car.Crashed && despawnAfterCrash && GameManager.Instance.ElapsedTime >= _invisibleStartTime + invisibleTime && _saveTime == false) {
				TrafficManager.Instance.DisableVehicle(_car, true);
			}
		}
	}
}
