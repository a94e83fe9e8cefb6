namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// How the way from the previous point leads to a point: a straight line, or a quadratic or
	/// cubic Bezier curve through the point's curve points.
	/// </summary>
	public enum TransitionType
	{
		Linear,
		CurveBezier2,
		CurveBezier3
	}
}
