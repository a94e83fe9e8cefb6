/// <summary>
/// Axis index when cast to int: 0 = x, 1 = y, 2 = z.
/// </summary>
public enum Alignment
{
	Horizontal,
	Vertical,
	Depth
}
