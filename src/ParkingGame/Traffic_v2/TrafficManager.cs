/*
 * Line groups reach trafficGroups through RegisterGroup, from their own Awake or from the scene
 * search in this Awake, and any change marks them for renumbering on the next Update. When the
 * player's vehicle loads, the lines are cached, the car pool is built once, every active car goes
 * back to the pool and spawning starts. After that, Update runs a despawn pass and then a spawn
 * pass every checkInterval seconds. Cars move between inactiveCars and activeCars, and
 * DisableVehicle is how they go back. PedestrianManager is given a copy of the numbered line list.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.TrafficCommon;
using ParkingGame.Traffic_v2.Pool;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Runs the traffic around the player. It numbers the traffic lines (a line's number is its
	/// index in trafficGroups, also in the pedestrians' list), builds a pool of cars per vehicle
	/// type sized for the device, and keeps cars on the road lines in a ring around the player:
	/// new cars start on lines between minSpawnDistance and spawnDistance away, cars farther than
	/// despawnDistance and out of view are taken off. Everything is cleared on restart and finish.
	/// </summary>
	public class TrafficManager : MonoBehaviour
	{
		private static TrafficManager instance;

		/// <summary>
		/// Falls back to a scene search while the field is null, so a line group's Awake can reach
		/// the manager even if the manager's own Awake has not run yet.
		/// </summary>
		public static TrafficManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(TrafficManager)) as TrafficManager;
				}
				return instance;
			}
		}

		/// <summary>
		/// The order of this list sets each line's groupId, and other code looks up a line by
		/// point.groupId as an index here, so the list must be renumbered after any change.
		/// </summary>
		public List<TrafficLineGroup> trafficGroups = new List<TrafficLineGroup>();
		public List<TrafficVehiclePoolData> vehiclePoolData = new List<TrafficVehiclePoolData>();
		public AudioClip[] carHornAudios = new AudioClip[0];

		public float minSpawnDistance = 40f;
		public float spawnDistance = 120f;
		public float despawnDistance = 180f;
		public float checkInterval = 1f;
		public int maxCarsOnGroup = 2;
		public bool triggeredStart = true;

		private readonly List<TrafficCarBehaviour> inactiveCars = new List<TrafficCarBehaviour>();
		private readonly List<TrafficCarBehaviour> activeCars = new List<TrafficCarBehaviour>();
		private bool poolCreated;
		private bool groupsCached;
		private bool running;
		private float nextCheckTime;
		private bool subscribed;

		public List<TrafficCarBehaviour> ActiveCars
		{
			get
			{
				return activeCars;
			}
		}

		public AudioClip GetRandomCarHornAudio()
		{
			if (carHornAudios == null || carHornAudios.Length == 0)
			{
				return null;
			}
			return carHornAudios[Random.Range(0, carHornAudios.Length)];
		}

		public void RegisterGroup(TrafficLineGroup group)
		{
			if (!trafficGroups.Contains(group))
			{
				trafficGroups.Add(group);
				// Clearing the flag makes the next Update call CacheGroups, so numbers and cached
				// points stay in step with the list.
				groupsCached = false;
			}
		}

		public void UnregisterGroup(TrafficLineGroup group)
		{
			if (trafficGroups.Remove(group))
			{
				groupsCached = false;
			}
		}

		/// <summary>
		/// Takes the car off the road and back into the pool.
		/// </summary>
		public void DisableVehicle(TrafficCarBehaviour car, bool removeFromActive)
		{
			if (car == null)
			{
				return;
			}
			if (car.Initialized)
			{
				car.DisableCar();
			}
			if (removeFromActive)
			{
				activeCars.Remove(car);
			}
			// The check keeps a car from entering the pool twice if it is disabled twice, for
			// example at the road end and again on restart.
			if (!inactiveCars.Contains(car))
			{
				inactiveCars.Add(car);
			}
			car.gameObject.SetActive(false);
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			// Groups registered earlier through the lazy Instance are skipped here, because
			// RegisterGroup ignores duplicates.
			foreach (TrafficLineGroup group in FindObjectsOfType<TrafficLineGroup>())
			{
				RegisterGroup(group);
			}
		}

		private void Start()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
				GameManager.Instance.GameRestart += DisableAllVehicles;
				GameManager.Instance.GameFinished += DisableAllVehicles;
				subscribed = true;
			}
		}

		private void OnDestroy()
		{
			if (subscribed && GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
				GameManager.Instance.GameRestart -= DisableAllVehicles;
				GameManager.Instance.GameFinished -= DisableAllVehicles;
			}
			if (instance == this)
			{
				instance = null;
			}
		}

		private void Update()
		{
			if (!groupsCached)
			{
				CacheGroups();
			}
			// nextCheckTime only moves forward when a check actually runs, so after a rewind or
			// without a player vehicle the next usable frame checks at once.
			if (!running || Time.time < nextCheckTime)
			{
				return;
			}
			if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
			{
				return;
			}
			if (GameManager.Instance == null || GameManager.Instance.Vehicle == null)
			{
				return;
			}

			nextCheckTime = Time.time + checkInterval;
			DespawnFarVehicles();
			SpawnVehicles(false);
		}

		private void HandleVehicleLoaded()
		{
			CacheGroups();
			if (!poolCreated)
			{
				CreatePool();
			}
			// Returns every car to the pool before spawning, so a reloaded vehicle starts with
			// fresh traffic.
			DisableAllVehicles();
			running = true;
			SpawnVehicles(true);
		}

		/// <summary>
		/// Numbers the lines in a stable order, caches their points and hands the same list to the
		/// pedestrians, whose points keep the same line numbers.
		/// </summary>
		private void CacheGroups()
		{
			trafficGroups.RemoveAll(x => x == null);
			// Sorting by hierarchy path with an ordinal compare numbers the lines the same way
			// whatever order they registered in; for example, "Roads/A" gets a lower number than
			// "Roads/B".
			trafficGroups.Sort((a, b) => string.CompareOrdinal(GetPath(a.transform), GetPath(b.transform)));

			Dictionary<TrafficLineGroup, TrafficCrossing> previousCrossings = new Dictionary<TrafficLineGroup, TrafficCrossing>();
			foreach (TrafficLineGroup group in trafficGroups)
			{
				if (group.endCrossing == null || group.connections == null)
				{
					continue;
				}
				foreach (GroupConnection connection in group.connections)
				{
					if (connection != null && connection.group != null)
					{
						// Maps each line to the crossing at the end of the line that leads into
						// it. If several lines lead into the same line, the last one in sorted
						// order wins.
						previousCrossings[connection.group] = group.endCrossing;
					}
				}
			}

			for (int i = 0; i < trafficGroups.Count; i++)
			{
				TrafficCrossing previous;
				previousCrossings.TryGetValue(trafficGroups[i], out previous);
				trafficGroups[i].CachePoints(i, previous);
			}

			if (PedestrianManager.Instance != null && PedestrianManager.Instance.TrafficGroups != null)
			{
				PedestrianManager.Instance.TrafficGroups.Clear();
				// The same order is copied so that a pavement point's groupId indexes the same
				// line in both lists.
				PedestrianManager.Instance.TrafficGroups.AddRange(trafficGroups);
			}
			groupsCached = true;
		}

		private void CreatePool()
		{
			poolCreated = true;
			int devicePerformance = (int)Performance.DevicePerformance.Instance.PerformanceClass;
			foreach (TrafficVehiclePoolData poolData in vehiclePoolData)
			{
				if (poolData == null || poolData.vehiclePrefab == null)
				{
					continue;
				}

				int poolSize = poolData.defaultVehiclePool;
				int bestPerformance = -1;
				if (poolData.vehiclePool != null)
				{
					// The entry of the device's class, else the closest slower class.
					foreach (VehiclePool pool in poolData.vehiclePool)
					{
						int poolPerformance = (int)pool.devicePerformance;
						// With a device class of 2 and entries for classes 0, 1 and 3, entry 1 is
						// used. With no entry at or below the device class, defaultVehiclePool
						// stays. On equal classes the later entry wins because the compare is >=.
						if (poolPerformance <= devicePerformance && poolPerformance >= bestPerformance)
						{
							bestPerformance = poolPerformance;
							poolSize = pool.vehiclePoolSize;
						}
					}
				}

				for (int i = 0; i < poolSize; i++)
				{
					GameObject carObject = Instantiate(poolData.vehiclePrefab) as GameObject;
					carObject.transform.parent = transform;
					carObject.name += " " + poolData.vehicleType + i;
					TrafficCarBehaviour car = carObject.GetComponentInChildren<TrafficCarBehaviour>();
					if (car == null)
					{
						// A prefab without a TrafficCarBehaviour adds nothing, so the pool can end
						// up smaller than poolSize.
						Destroy(carObject);
						continue;
					}
					car.vehicleType = poolData.vehicleType;
					// SpawnVehicles reads the route wrapper from the car's own GameObject, so one
					// is added there when it is missing.
					if (car.GetComponent<RouteWrapperBase>() == null)
					{
						car.gameObject.AddComponent<TrafficRouteWrapper>();
					}
					car.gameObject.SetActive(false);
					inactiveCars.Add(car);
				}
			}
		}

		private void DisableAllVehicles()
		{
			foreach (TrafficCarBehaviour car in activeCars.ToArray())
			{
				DisableVehicle(car, false);
			}
			// The loop passes false and clears the list once at the end, instead of removing
			// entries while walking through them.
			activeCars.Clear();
		}

		private void DespawnFarVehicles()
		{
			Vector3 playerPosition = GameManager.Instance.Vehicle.transform.position;
			foreach (TrafficCarBehaviour car in activeCars.ToArray())
			{
				if (car == null)
				{
					activeCars.Remove(car);
					continue;
				}
				// A car in view is kept however far away it is.
				bool visible = car.CarBody != null && car.CarBody.visible;
				if (!visible && Vector3.Distance(car.CarTransform.position, playerPosition) > despawnDistance)
				{
					DisableVehicle(car, true);
				}
			}
		}

		/// <summary>
		/// Puts free cars on the first points of road lines in the spawn ring, at most
		/// maxCarsOnGroup a line; at level start cars may also start on the lines farther in.
		/// </summary>
		private void SpawnVehicles(bool levelStart)
		{
			if (inactiveCars.Count == 0)
			{
				return;
			}

			Vector3 playerPosition = GameManager.Instance.Vehicle.transform.position;
			// Lines are walked in shuffled order so that cars spread over the lines rather than
			// filling the first ones in the list.
			foreach (TrafficLineGroup group in TrafficUtils.ShuffleList(trafficGroups))
			{
				if (inactiveCars.Count == 0)
				{
					break;
				}
				if (group == null || group.pointType != PointType.Road || group.points.Count < 2 || group.ObjectsOnGroup >= maxCarsOnGroup)
				{
					continue;
				}

				TrafficPointData point = group.points[0];
				float distance = Vector3.Distance(point.cachedGlobalPosition, playerPosition);
				// With the defaults 40 and 120, a first point 30 m from the player is skipped and
				// one 80 m away can be used.
				if (distance > spawnDistance || distance < minSpawnDistance)
				{
					continue;
				}
				if (IsPointTaken(point))
				{
					continue;
				}

				TrafficCarBehaviour car = inactiveCars[0];
				inactiveCars.RemoveAt(0);
				car.gameObject.SetActive(true);
				RouteWrapperBase routeWrapper = car.GetComponent<RouteWrapperBase>();
				routeWrapper.InitRoute(point, group);
				// True only for the spawn pass run from HandleVehicleLoaded while triggeredStart
				// is set; the periodic spawns from Update pass false.
				car.Init(triggeredStart && levelStart);
				activeCars.Add(car);
			}
		}

		private bool IsPointTaken(TrafficPointData point)
		{
			foreach (TrafficCarBehaviour car in activeCars)
			{
				// With the default frontStopOffset of 2.5, any active car within 10 m of the point
				// blocks it.
				if (car != null && Vector3.Distance(car.CarTransform.position, point.cachedGlobalPosition) < car.frontStopOffset * 4f)
				{
					return true;
				}
			}
			return false;
		}

		private static string GetPath(Transform target)
		{
			string path = target.name;
			for (Transform parent = target.parent; parent != null; parent = parent.parent)
			{
				// Builds the path from the root down, for example "World/Roads/Lane1".
				path = parent.name + "/" + path;
			}
			return path;
		}
	}
}
