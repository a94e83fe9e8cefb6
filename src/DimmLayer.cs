/// <summary>
/// What a DimmManager dimming covers.
/// </summary>
public enum DimmLayer
{
	Everything
}
