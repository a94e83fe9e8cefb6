/*
 * Speed upgrade that adds Level times 50 to the drivetrain's maximum power and maximum torque;
 * Level 3 adds 150 to each.
 */
namespace ParkingGame.VehicleModifications
{
    public class UnityCarSpeedUpgrade : VehicleUpgrade
    {
        public UnityCarSpeedUpgrade()
        {
            Name = "Speed";
            Level = 0;

            MaxTorqueIncrease = 50f;
            MaxPowerIncrease = 50f;
        }

        public float MaxTorqueIncrease { get; set; }
        public float MaxPowerIncrease { get; set; }

        public override void ApplyUpgrade(Vehicle vehicle)
        {
            Car car = (Car)vehicle;
            // The amount is added to the current values, so applying it twice counts the level
            // twice.
            car.Drivetrain.maxPower = car.Drivetrain.maxPower + Level*MaxPowerIncrease;
            car.Drivetrain.maxTorque = car.Drivetrain.maxTorque + Level * MaxTorqueIncrease;
        }
    }
}
