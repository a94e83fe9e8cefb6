/// <summary>
/// Nine anchor positions: top, middle and bottom rows, each with left, center and right.
/// </summary>
public enum DisplayPositionEnum
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
