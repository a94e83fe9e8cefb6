namespace PortCustoms
{
	/// <summary>
	/// Whether a port gate moves (Position) or turns (Rotation).
	/// </summary>
	public enum PortAnimationTransformType
	{
		Position,
		Rotation
	}
}
