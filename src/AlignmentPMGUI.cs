/// <summary>
/// Axis index when cast to int: 0 = x, 1 = y (twin of Alignment for the PMGUI lists).
/// </summary>
public enum AlignmentPMGUI
{
	Horizontal,
	Vertical
}
