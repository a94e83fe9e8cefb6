/// <summary>
/// The buttons of the common gamepad layout.
/// </summary>
public enum ControllerButtons
{
	BUTX,
	BUTY,
	BUTA,
	BUTB,
	LEFT,
	RIGHT,
	UP,
	DOWN,
	LEFTTOP,
	RIGHTTOP,
	LAS_BUTTON,
	RAS_BUTTON,
	PAUSE
}
