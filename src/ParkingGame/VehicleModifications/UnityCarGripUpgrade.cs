/*
 * Grip upgrade that raises the forward and sideways grip factors on every axle of the car's Axles
 * component by Level times each increment; at the default 0.1 and Level 3, each factor gains 0.3.
 */
using UnityEngine;

namespace ParkingGame.VehicleModifications
{
    public class UnityCarGripUpgrade : VehicleUpgrade
    {
        public UnityCarGripUpgrade()
        {
            Name = "Grip";
            Level = 0;

            GripForwardIncrease = 0.1f;
            GripSidewaysIncrease = 0.1f;
        }

        public float GripForwardIncrease { get; set; }
        public float GripSidewaysIncrease { get; set; }

        public override void ApplyUpgrade(Vehicle vehicle)
        {
            Car car=(Car) vehicle;
            Axles axles = car.GetComponent<Axles>();
            if (axles)
            {
                ApplyGripSettings(axles.frontAxle);
                ApplyGripSettings(axles.rearAxle);
                for (int i = 0; i < axles.otherAxles.Length; i++)
                {
                    ApplyGripSettings(axles.otherAxles[i]);
                }
            }
        }

        /// <summary>
        /// The amount is added to the axle's current values, so each call stacks on earlier ones.
        /// </summary>
        void ApplyGripSettings(Axle axle)
        {
            axle.forwardGripFactor += Level*GripForwardIncrease;
            axle.sidewaysGripFactor += Level*GripSidewaysIncrease;
        }
    }
}
