namespace ParkingGame.VehicleModifications
{
    /// <summary>
    /// An upgrade of the vehicle with a name and a level; applying it changes the vehicle's
    /// settings by the level.
    /// </summary>
    public abstract class VehicleUpgrade
    {
        public string Name { get; set; }

        public int Level { get; set; }

        public abstract void ApplyUpgrade(Vehicle vehicle);
    }
}
