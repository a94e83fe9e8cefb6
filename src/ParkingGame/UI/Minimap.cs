using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.UI
{
	/// <summary>
	/// The minimap of the HUD: it shows a marker for each registered traffic car, placed at the
	/// car's position relative to the player's vehicle (ground plane, times scale) and hidden while
	/// the car is off the road.
	/// </summary>
	public class Minimap : MonoBehaviour
	{
		public GameObject trafficCarMarkerPrefab;
		public float scale = 0.1f;

		private readonly Dictionary<Transform, GameObject> trafficCarMarkers = new Dictionary<Transform, GameObject>();

		/// <summary>
		/// Creates the car's marker and returns it.
		/// </summary>
		public GameObject RegisterTrafficCar(Transform car)
		{
			GameObject marker = trafficCarMarkerPrefab != null ? Instantiate(trafficCarMarkerPrefab) as GameObject : new GameObject("TrafficCarMarker");
			marker.transform.parent = transform;
			marker.transform.localPosition = Vector3.zero;
			marker.SetActive(false);
			trafficCarMarkers[car] = marker;
			return marker;
		}

		private void LateUpdate()
		{
			Vehicle vehicle = GameManager.Instance != null ? GameManager.Instance.Vehicle : null;
			List<Transform> gone = new List<Transform>();
			foreach (KeyValuePair<Transform, GameObject> pair in trafficCarMarkers)
			{
				if (pair.Key == null || pair.Value == null)
				{
					gone.Add(pair.Key);
					continue;
				}
				if (vehicle == null || !pair.Value.activeSelf)
				{
					continue;
				}
				Vector3 offset = pair.Key.position - vehicle.transform.position;
				pair.Value.transform.localPosition = new Vector3(offset.x * scale, offset.z * scale, 0f);
			}
			foreach (Transform car in gone)
			{
				if (trafficCarMarkers[car] != null)
				{
					Destroy(trafficCarMarkers[car]);
				}
				trafficCarMarkers.Remove(car);
			}
		}
	}
}
