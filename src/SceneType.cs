/// <summary>
/// Scene kinds named menu, game and common, numbered 0 to 2 in that order.
/// </summary>
public enum SceneType
{
	menu,
	game,
	common
}
