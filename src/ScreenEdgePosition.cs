/// <summary>
/// Screen edges that PlacementManager places objects against and maps to their opposites.
/// </summary>
public enum ScreenEdgePosition
{
	Top,
	Bottom,
	Left,
	Right
}
