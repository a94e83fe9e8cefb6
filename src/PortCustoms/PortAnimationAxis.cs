namespace PortCustoms
{
	/// <summary>
	/// The local axis a port gate moves along or turns about.
	/// </summary>
	public enum PortAnimationAxis
	{
		X,
		Y,
		Z
	}
}
