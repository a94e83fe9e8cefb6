namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// What a traffic line is for: cars drive on Road lines, pedestrians walk on Pavement lines.
	/// </summary>
	public enum PointType
	{
		Road,
		Pavement
	}
}
