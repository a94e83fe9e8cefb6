public enum GameMode
{
	/// <summary>
	/// Missions is the zero value, the default of an unset field.
	/// </summary>
	Missions,
	Sandbox
}
