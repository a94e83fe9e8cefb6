/*
 * Serializable pool settings for one traffic vehicle type: its prefab, a default pool size and
 * size entries per device performance class.
 */
using System.Collections.Generic;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2.Pool
{
    [System.Serializable]
    public class TrafficVehiclePoolData
    {
        public TrafficVehicleType vehicleType;
        public GameObject vehiclePrefab;
        public int defaultVehiclePool;
        public List<VehiclePool> vehiclePool = new List<VehiclePool>();
    }
}
