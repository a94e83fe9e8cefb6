/*
 * Serializable spawn settings for one pedestrian prefab: a default pool size plus optional
 * per-device-performance-class sizes that CreatePool in PedestrianManager chooses from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2.Pool
{
    [System.Serializable]
    public class PedestrianPool
    {
        public Performance.DevicePerformanceClass devicePerformance;
        public int pedestrianPoolSize = 10;
    }

    [System.Serializable]
    public class PedestrianPoolData
    {
        public GameObject pedestrianPrefab;
        public int defaultPedestrianPool = 0;
        public List<PedestrianPool> pedestrianPool = new List<PedestrianPool>();
    }
}
