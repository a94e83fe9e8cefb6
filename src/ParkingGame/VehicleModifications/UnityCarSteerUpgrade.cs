/*
 * Steering upgrade that shortens the car controller's steer time and steer-release time by Level
 * times 0.15 each.
 */
using UnityEngine;

namespace ParkingGame.VehicleModifications
{
    public class UnityCarSteerUpgrade : VehicleUpgrade
    {
        public UnityCarSteerUpgrade()
        {
            Name = "Steer";
            Level = 0;

            SteerReleaseTimeDecrease = 0.15f;
            SteerTimeDecrease = 0.15f;
        }

        public float SteerReleaseTimeDecrease { get; set; }
        public float SteerTimeDecrease { get; set; }

        public override void ApplyUpgrade(Vehicle vehicle)
        {
            Car car = (Car)vehicle;

            // Level 2 subtracts 0.3 from each time; unlike the gear upgrade, no lower limit is
            // applied.
            car.CarController.steerTime = car.CarController.steerTime - Level*SteerTimeDecrease;
            car.CarController.steerReleaseTime = car.CarController.steerReleaseTime - Level * SteerReleaseTimeDecrease;
        }
    }
}
