/*
 * Serializable pool size for one device performance class, ten by default.
 */
using System;
using Performance;
using UnityEngine;

namespace ParkingGame.Traffic_v2.Pool
{
    [Serializable]
    public class VehiclePool
    {
        public DevicePerformanceClass devicePerformance;
        public int vehiclePoolSize = 10;
    }
}
