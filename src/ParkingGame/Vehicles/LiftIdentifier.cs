namespace ParkingGame.Vehicles
{
	/// <summary>
	/// Names a lift of a level, so the level's lift configuration can be matched to it.
	/// </summary>
	public enum LiftIdentifier
	{
		Lift1,
		Lift2,
		Lift3,
		Lift4
	}
}
