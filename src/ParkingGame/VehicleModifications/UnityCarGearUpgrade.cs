/*
 * Gear upgrade that shortens the drivetrain's shift time by Level times GearTimeDecrease, never
 * going below 0.
 */
using UnityEngine;

namespace ParkingGame.VehicleModifications
{
    public class UnityCarGearUpgrade : VehicleUpgrade
    {
        public UnityCarGearUpgrade()
        {
            Name = "Gears";
            Level = 0;

            GearTimeDecrease = 0.15f;
        }
        public float GearTimeDecrease { get; set; }

        public override void ApplyUpgrade(Vehicle vehicle)
        {
            Car car = (Car)vehicle;
            float gearTime = (car.Drivetrain.shiftTime - GearTimeDecrease*Level);
            // With the value itself as the upper limit, only the lower bound applies: a shift time
            // of 0.5 at Level 4 gives -0.1, which is clamped to 0.
            gearTime = Mathf.Clamp(gearTime, 0, gearTime);
            car.Drivetrain.shiftTime = gearTime;
        }
    }
}
