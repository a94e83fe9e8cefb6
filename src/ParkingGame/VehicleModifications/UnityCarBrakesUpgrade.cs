/*
 * Brake upgrade that adds Level times a per-axle-group increment to the brake friction torque of
 * each axle on the car's Axles component; at the default 300 and Level 2, every axle gains 600.
 * The amount is added to the current values, so applying it again adds again. Cars without Axles
 * are left unchanged.
 */
using UnityEngine;

namespace ParkingGame.VehicleModifications
{
    public class UnityCarBrakesUpgrade : VehicleUpgrade
    {
        public UnityCarBrakesUpgrade()
        {
            Name = "Brakes";
            Level = 0;

            BrakeIncreaseFront  = 300;
            BrakeIncreaseRear  = 300;
            BrakeIncreaseOther  = 300;
        }

        public float BrakeIncreaseFront { get; set; }
        public float BrakeIncreaseRear { get; set; }
        public float BrakeIncreaseOther { get; set; }

        public override void ApplyUpgrade(Vehicle vehicle)
        {
            // A vehicle that is not a Car throws InvalidCastException here.
            Car car = (Car)vehicle;

            Axles axles = car.GetComponent<Axles>();
            if (axles)
            {
                ApplyBrakeSettings(axles.frontAxle, BrakeIncreaseFront);
                ApplyBrakeSettings(axles.rearAxle, BrakeIncreaseRear);
                for (int i = 0; i < axles.otherAxles.Length; i++)
                {
                    ApplyBrakeSettings(axles.otherAxles[i], BrakeIncreaseOther);
                }
            }
        }

        void ApplyBrakeSettings(Axle axle, float brakeForceIncrease)
        {
            axle.brakeFrictionTorque += Level*brakeForceIncrease;
        }
    }
}
