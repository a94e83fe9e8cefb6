/// <summary>
/// The scene and menu that an icon placement belongs to.
/// </summary>
public enum IconPlacementVariant
{
	MenuScenePlayMenu,
	CommonSceneLevelsMenu,
	GameSceneEndGameMenu,
	MenuSceneGarageMenu
}
