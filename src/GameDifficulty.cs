/// <summary>
/// Normal is the zero value, the default of an unset field.
/// </summary>
public enum GameDifficulty
{
	Normal,
	Baby,
	Kids,
	Fun
}
