/// <summary>
/// Cast to int gives the sign of the axis along which elements follow each other (twin of
/// Direction for the PMGUI lists).
/// </summary>
public enum DirectionPMGUI
{
	Negative = -1,
	Positive = 1
}
