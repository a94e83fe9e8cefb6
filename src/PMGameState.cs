/// <summary>
/// Game states: not specified, main menu, or gameplay.
/// </summary>
public enum PMGameState
{
	NOT_SPECIFIED,
	main_menu,
	gameplay
}
