namespace ParkingGame.TrafficCommon
{
	/// <summary>
	/// Kinds of traffic vehicles, each with its own pool.
	/// </summary>
	public enum TrafficVehicleType
	{
		Car,
		Van,
		Truck,
		Bus
	}
}
