namespace ParkingGame.Levels
{
	/// <summary>
	/// Keys of the extra values a level's settings carry.
	/// </summary>
	public enum LevelSettingsParameters
	{
		DefaultTimeLimit
	}
}
