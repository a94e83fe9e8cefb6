/// <summary>
/// The analog inputs of the common gamepad layout.
/// </summary>
public enum ControllerAnalogs
{
	LEFTX,
	LEFTY,
	RIGHTX,
	RIGHTY,
	LEFTTRIGGER,
	RIGHTTRIGGER
}
