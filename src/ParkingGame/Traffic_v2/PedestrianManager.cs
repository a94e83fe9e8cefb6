/*
 * Pools pedestrian objects and keeps a changing set of them alive on pavement lanes around the
 * vehicle held by GameManager. On the first VehicleLoaded event it gathers spawn points from
 * pavement groups, builds the pool sized by device performance class and starts spawning; later
 * loads reuse the same points and pool. Two coroutines then run side by side: one walks the
 * shuffled points and spawns pedestrians in a ring around the vehicle, the other returns far or
 * crashed pedestrians once they have been unseen for a while. Restart, finish and level-data
 * reload stop both loops and send every active pedestrian back to the pool. Inactive instances sit
 * in _pedestrianInstances and active ones in ActivePedestrians, and the spawn and disable helpers
 * move objects from one list to the other.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameStateRecording;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class PedestrianManager : MonoBehaviour
    {
        /// <summary>
        /// Looked up with FindObjectOfType on first access; because a destroyed Unity object
        /// compares equal to null, the getter searches again after the found manager is destroyed.
        /// </summary>
        private static PedestrianManager _instance;

        /// <summary>
        /// One entry per pedestrian prefab; CreatePool builds a separate batch of instances from
        /// each entry.
        /// </summary>
        [HideInInspector] public List<Pool.PedestrianPoolData> pedestrianData = new List<Pool.PedestrianPoolData>();

        /// <summary>
        /// Inner radius of the spawn ring around the vehicle; the ongoing spawn loop skips points
        /// closer than this, but the first fill does not.
        /// </summary>
        public float spawnFromDinstance = 100;
        /// <summary>
        /// Width of the ring beyond spawnFromDinstance; with the defaults the outer radius is 100 +
        /// 50 = 150, compared as 22500 against squared distances.
        /// </summary>
        public float spawnRange = 50f;

        /// <summary>
        /// Minimum spacing between a new spawn point and any active pedestrian; with 5, a squared
        /// distance below 25 rejects the point.
        /// </summary>
        public float spawnDistanceToOthePedestrians = 5f;

        /// <summary>
        /// Pedestrians at least this far from the vehicle become despawn candidates, as do crashed
        /// ones.
        /// </summary>
        public float despawnDistance = 200;

        /// <summary>
        /// How many points or pedestrians each coroutine checks before yielding a frame.
        /// </summary>
        public int checkPointsPerFrame = 5;

        /// <summary>
        /// Upper limit compared against a group's ObjectsOnGroup before spawning on one of its
        /// points.
        /// </summary>
        public int maxPedestriansOnGroup = 3;

        /// <summary>
        /// Inactive pooled pedestrians ready to spawn; SpawnPedestrian takes from the front.
        /// </summary>
        private List<PedestrianBehaviour> _pedestrianInstances = new List<PedestrianBehaviour>();

        public static PedestrianManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PedestrianManager>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Only read here; CollectSpawnPoints finds no points unless groups are in this list when
        /// the first VehicleLoaded arrives.
        /// </summary>
        public List<TrafficLineGroup> TrafficGroups { get; private set; }

        public List<PedestrianBehaviour> ActivePedestrians { get; private set; }

        public List<TrafficPointData> SpawnPoints { get; private set; }


        private void Awake()
        {
            ActivePedestrians = new List<PedestrianBehaviour>();

            SpawnPoints = new List<TrafficPointData>();
            
            TrafficGroups = new List<TrafficLineGroup>();
            
            // GameManager.Instance must already resolve in Awake; HandleLevelLoaded runs once and
            // then swaps itself for RespawnOnLevelLoaded.
            GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
        }

        private void HandleLevelLoaded()
        {
            // Unsubscribed first so the pool is built only once; later vehicle loads go to
            // RespawnOnLevelLoaded instead.
            GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;

            SpawnPoints = CollectSpawnPoints();

            // With no pavement points no pool is created, and later respawns also do nothing
            // because SpawnPoints stays empty.
            if (SpawnPoints.Count > 0)
            {
                CreatePool();

                SpawnPedestrians(SpawnPoints);
            }

            GameManager.Instance.VehicleLoaded += RespawnOnLevelLoaded;
            GameManager.Instance.GameRestart += HandleGameRestart;
            // LevelDataReloaded gets two handlers: one clears the pedestrians, the other resets
            // the groups' cached flags.
            GameManager.Instance.LevelDataReloaded += HandleGameRestart;
            GameManager.Instance.LevelDataReloaded += LevelDataReloaded;
            GameManager.Instance.GameFinished += HandleGameRestart;
        }

        private void HandleGameRestart()
        {
            // Stops both the spawn and despawn loops before disabling, so they cannot touch the
            // lists mid-clear; SpawnPedestrians restarts them on the next vehicle load.
            StopAllCoroutines();

            if (ActivePedestrians.Count > 0)
            {
                DisableAllPedestrians();
            }
        }

        private void LevelDataReloaded()
        {
            for (int i = 0; i < TrafficGroups.Count; i++)
            {
                // Clearing the flag lets CollectSpawnPoints take this group's points again.
                TrafficGroups[i].CachedForOptional = false;
            }
        }

        private void OnDestroy()
        {
            // The null check covers a GameManager that no longer exists; removing handlers that
            // were never added does nothing for C# events.
            if (GameManager.Instance != null)
            {
                GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
                GameManager.Instance.VehicleLoaded -= RespawnOnLevelLoaded;
                GameManager.Instance.GameRestart -= HandleGameRestart;
                GameManager.Instance.GameFinished -= HandleGameRestart;
                GameManager.Instance.LevelDataReloaded -= HandleGameRestart;
                GameManager.Instance.LevelDataReloaded -= LevelDataReloaded;
            }

            StopAllCoroutines();
        }

        private void RespawnOnLevelLoaded()
        {
            Debug.Log("RespawnOnLevelLoaded");
            
            // Reuses the points and pool from the first load; no new instances are created.
            if (SpawnPoints.Count > 0)
            {
                Debug.Log("RespawnOnLevelLoaded2");
                SpawnPedestrians(SpawnPoints);
            }
        }

        private List<TrafficPointData> CollectSpawnPoints()
        {
            List<TrafficPointData> result = new List<TrafficPointData>();

            for (int i = 0; i < TrafficGroups.Count; i++)
            {
                // Only pavement groups not yet collected count; marking them afterwards keeps a
                // later call from adding their points twice.
                if (TrafficGroups[i].pointType == PointType.Pavement && !TrafficGroups[i].CachedForOptional)
                {
                    // The first and last points of each group are skipped: a group of 5 points
                    // gives indices 1 to 3, and a group of 2 points gives none.
                    for (int j = 1; j < TrafficGroups[i].points.Count - 1; j++)
                    {
                        result.Add(TrafficGroups[i].points[j]);
                    }

                    TrafficGroups[i].CachedForOptional = true;
                }
            }

            return result;
        }

        private void CreatePool()
        {
            for (int i = 0; i < pedestrianData.Count; i++)
            {
                // Default size, used when the entry has no per-class list or no class at or below
                // the device's class.
                var pedestrianPoolSize = pedestrianData[i].defaultPedestrianPool;
                if (pedestrianData[i].pedestrianPool != null)
                {
                    var devicePerformance = (int) Performance.DevicePerformance.Instance.PerformanceClass;
                    var maxPerforamnce = -1;
                    // An exact class match wins at once; otherwise the highest class not above the
                    // device's is kept. Example: device class 2 with entries for classes 0 (size
                    // 4), 1 (size 8) and 3 (size 12) gives size 8.
                    for (int j = 0; j < pedestrianData[i].pedestrianPool.Count; j++)
                    {
                        var poolPerformance = (int) pedestrianData[i].pedestrianPool[j].devicePerformance;
                        if (poolPerformance == devicePerformance)
                        {
                            pedestrianPoolSize = pedestrianData[i].pedestrianPool[j].pedestrianPoolSize;
                            break;
                        }

                        if (poolPerformance <= devicePerformance && poolPerformance >= maxPerforamnce)
                        {
                            maxPerforamnce = poolPerformance;
                            pedestrianPoolSize = pedestrianData[i].pedestrianPool[j].pedestrianPoolSize;
                        }
                    }
                }

                for (int j = 0; j < pedestrianPoolSize; j++)
                {
                    // The suffix is the entry index followed by the instance index as text, e.g.
                    // entry 0, instance 3 gives ' 03'.
                    CreatePedestrianInstnace(pedestrianData[i], " " + i + j);
                }
            }
        }

        private void CreatePedestrianInstnace(Pool.PedestrianPoolData poolData, string nameSuffix)
        {
            GameObject pedestrianObject = Instantiate(poolData.pedestrianPrefab);
            pedestrianObject.transform.parent = transform;
            // The behaviour may sit on a child of the prefab root, and that object, not the root,
            // is the one deactivated and renamed.
            PedestrianBehaviour pedestrian = pedestrianObject.GetComponentInChildren<PedestrianBehaviour>();

            _pedestrianInstances.Add(pedestrian);

            pedestrian.gameObject.SetActive(false);
            pedestrian.gameObject.name += nameSuffix;
        }

        private PedestrianBehaviour SpawnPedestrian(TrafficPointData point, PedestrianBehaviour pedestrian = null)
        {
            // Null tells callers the pool is empty; both spawn routines stop or back off on it.
            if (_pedestrianInstances.Count == 0 && pedestrian == null)
            {
                return null;
            }

            PedestrianBehaviour spawned = pedestrian;
            if (spawned == null)
            {
                spawned = _pedestrianInstances[0];
            }

            // A passed-in pedestrian is moved between the lists the same way; Init receives the
            // point before the object is switched on.
            _pedestrianInstances.Remove(spawned);
            ActivePedestrians.Add(spawned);

            spawned.Init(point);

            spawned.gameObject.SetActive(true);

            return spawned;
        }

        /// <summary>
        /// Returns a pedestrian to the pool; pass false only when the caller clears
        /// ActivePedestrians itself.
        /// </summary>
        public void DisablePedestrian(PedestrianBehaviour pedestrian, bool withRemoveFromActive)
        {
            pedestrian.DisablePedestrian();
            _pedestrianInstances.Add(pedestrian);
            if (withRemoveFromActive)
                ActivePedestrians.Remove(pedestrian);

            pedestrian.gameObject.SetActive(false);
        }

        private void DisableAllPedestrians()
        {
            // Removal is deferred to Clear below, because removing inside this index loop would
            // skip every other pedestrian.
            for (int i = 0; i < ActivePedestrians.Count; i++)
            {
                DisablePedestrian(ActivePedestrians[i], false);
            }

            ActivePedestrians.Clear();
        }

        public void SpawnPedestrians(List<TrafficPointData> points)
        {
            // GetComponentsInChildren without arguments skips inactive objects, so only recorders
            // on active children are reset.
            var pedestrianStateRecorders = GetComponentsInChildren<PedestrianStateRecorder>();
            for (int i = 0; i < pedestrianStateRecorders.Length; i++)
            {
                pedestrianStateRecorders[i].RestartClear();
                pedestrianStateRecorders[i].InitVariables();
            }

            // Fills the whole radius at once; afterwards one loop keeps the outer ring topped up
            // and the other removes distant pedestrians.
            SpawnPedestriansInRange(points);
            StartCoroutine(SpawnPedestriansProcess(points));
            StartCoroutine(DespawnPedestriansProcess());
        }

        private void SpawnPedestriansInRange(List<TrafficPointData> points)
        {
            // Unlike the ongoing loop, this first fill takes every point inside the outer radius,
            // including those nearer than spawnFromDinstance.
            var inRangePoints = points
                .Where(x => Vector3.SqrMagnitude(x.cachedGlobalPosition - GameManager.Instance.Vehicle.transform.position)
                            < Mathf.Pow(spawnFromDinstance + spawnRange, 2)).ToList();
            // Shuffled so that when the pool runs out, the spawned pedestrians are spread randomly
            // rather than in list order.
            inRangePoints = TrafficUtils.ShuffleList(inRangePoints);
            for (int i = 0; i < inRangePoints.Count; i++)
            {
                if (TrafficGroups[inRangePoints[i].groupId].ObjectsOnGroup < maxPedestriansOnGroup)
                {
                    bool canSpawn = true;

                    // Points lying in the spawn ring of any trailer are rejected.
                    for (int j = 0;
                        GameManager.Instance.Trailers != null && j < GameManager.Instance.Trailers.Length && canSpawn != false;
                        j++)
                    {
                        float distance = Vector3.SqrMagnitude(inRangePoints[i].cachedGlobalPosition -
                                                              GameManager.Instance.Trailers[j].transform.position);
                        if (distance >= spawnFromDinstance * spawnFromDinstance &&
                            distance <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                        {
                            canSpawn = false;
                            break;
                        }
                    }

                    for (int j = 0; j < ActivePedestrians.Count && canSpawn != false; j++)
                    {
                        if (Vector3.SqrMagnitude(inRangePoints[i].cachedGlobalPosition -
                                                 ActivePedestrians[j].PedestrianPosition) <
                            spawnDistanceToOthePedestrians * spawnDistanceToOthePedestrians)
                        {
                            canSpawn = false;
                            break;
                        }
                    }

                    // A null result means the pool is empty, so the remaining points are not
                    // tried.
                    if (canSpawn && SpawnPedestrian(inRangePoints[i]) == null)
                    {
                        break;
                    }
                }
            }
        }

        private IEnumerator SpawnPedestriansProcess(List<TrafficPointData> points)
        {
            // Starts one frame after the immediate fill done by SpawnPedestriansInRange.
            yield return null;

            if (points.Count == 0)
                yield break;

            List<TrafficPointData> pointsClone = TrafficUtils.ShuffleList(points);

            yield return null;

            int i = 0;
            while (true)
            {
                // While rewinding or without a vehicle, the loop idles a frame without advancing
                // the index.
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding ||
                    GameManager.Instance.Vehicle == null)
                {
                    yield return null;
                    continue;
                }

                float distance =
                    Vector3.SqrMagnitude(pointsClone[i].cachedGlobalPosition -
                                         GameManager.Instance.Vehicle.transform.position);
                // Only points in the ring from spawnFromDinstance to spawnFromDinstance +
                // spawnRange qualify, e.g. 100 to 150 with the defaults, so new pedestrians appear
                // away from the vehicle.
                if (distance >= spawnFromDinstance * spawnFromDinstance &&
                    distance <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                {
                    bool canSpawn = TrafficGroups[pointsClone[i].groupId].ObjectsOnGroup < maxPedestriansOnGroup;

                    for (int j = 0;
                        GameManager.Instance.Trailers != null &&
                        j < GameManager.Instance.Trailers.Length && canSpawn;
                        j++)
                    {
                        distance =
                            Vector3.SqrMagnitude(pointsClone[i].cachedGlobalPosition -
                                                 GameManager.Instance.Trailers[j].transform.position);
                        if (distance >= spawnFromDinstance * spawnFromDinstance &&
                            distance <= Mathf.Pow(spawnFromDinstance + spawnRange, 2))
                        {
                            canSpawn = false;
                            break;
                        }
                    }

                    for (int j = 0; j < ActivePedestrians.Count && canSpawn; j++)
                    {
                        if (Vector3.SqrMagnitude(pointsClone[i].cachedGlobalPosition -
                                                 ActivePedestrians[j].PedestrianPosition) <
                            spawnDistanceToOthePedestrians * spawnDistanceToOthePedestrians)
                        {
                            canSpawn = false;
                            break;
                        }
                    }

                    if (canSpawn)
                    {
                        // A frame passes between the checks and the spawn, and the checks are not
                        // repeated.
                        yield return null;

                        if (SpawnPedestrian(pointsClone[i]) == null)
                        {
                            // Pool empty: backs off half a second before trying the next point.
                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                            yield return null;
                        }
                    }
                }

                i++;

                // Reaching the end wraps to the start and reshuffles, yielding a frame on each
                // side of the shuffle.
                if (i >= pointsClone.Count - 1)
                {
                    i = 0;
                    yield return null;
                    pointsClone = TrafficUtils.ShuffleList(pointsClone);
                    yield return null;
                }
                else if (i % checkPointsPerFrame == 0)
                {
                    // Otherwise yields once every checkPointsPerFrame points; with 5 that is after
                    // indices 5, 10, 15 and so on.
                    yield return null;
                }
            }
        }

        private IEnumerator DespawnPedestriansProcess()
        {
            yield return null;

            while (true)
            {
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding ||
                    GameManager.Instance.Vehicle == null)
                {
                    yield return null;

                    continue;
                }

                // Walks backwards; the extra upper bound guards against the list shrinking during
                // the yields inside the loop.
                for (int i = ActivePedestrians.Count - 1; i >= 0 && i < ActivePedestrians.Count; i--)
                {
                    // A rewind or a destroyed entry ends this pass, and the outer loop starts over
                    // from the end.
                    if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding ||
                        ActivePedestrians[i] == null)
                    {
                        break;
                    }

                    // By precedence this reads (vehicle present and far) or crashed.
                    if (GameManager.Instance.Vehicle != null &&
                        Vector3.SqrMagnitude(ActivePedestrians[i].PedestrianPosition -
                                             GameManager.Instance.Vehicle.transform.position) >=
                        despawnDistance * despawnDistance ||
                        ActivePedestrians[i].Crashed)
                    {
                        // A candidate is removed only after being invisible for more than 3
                        // seconds of game elapsed time; after one removal the pass restarts from
                        // the end.
                        if (ActivePedestrians[i].Visible == false &&
                            GameManager.Instance.ElapsedTime - ActivePedestrians[i].InvisibleStartTime > 3)
                        {
                            DisablePedestrian(ActivePedestrians[i], true);
                            yield return null;

                            break;
                        }
                    }

                    if (i % checkPointsPerFrame == 0)
                    {
                        yield return null;
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Moves a pedestrian between the lists without duplicating it, but unlike SpawnPedestrian
        /// and DisablePedestrian it neither calls Init or DisablePedestrian on it nor changes its
        /// active state.
        /// </summary>
        public void UpdatePedestrianStatus(PedestrianBehaviour pedestrian, bool active)
        {
            if (active)
            {
                if (!ActivePedestrians.Contains(pedestrian))
                {
                    ActivePedestrians.Add(pedestrian);
                }

                _pedestrianInstances.Remove(pedestrian);
            }
            else
            {
                if (!_pedestrianInstances.Contains(pedestrian))
                {
                    _pedestrianInstances.Add(pedestrian);
                }

                ActivePedestrians.Remove(pedestrian);
            }
        }
    }
}
