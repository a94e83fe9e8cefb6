/// <summary>
/// The state of one gamepad in a common layout: face buttons, shoulders, stick clicks, d-pad,
/// pause, both sticks and both triggers.
/// </summary>
public class ControllerPacket
{
	public bool butX;
	public bool butY;
	public bool butA;
	public bool butB;
	public bool leftTop;
	public bool rightTop;
	public bool leftAsDown;
	public bool rightAsDown;
	public bool up;
	public bool down;
	public bool left;
	public bool right;
	public bool pause;

	public float leftStickX;
	public float leftStickY;
	public float rightStickX;
	public float rightStickY;
	public float leftTrigger;
	public float rightTrigger;

	public ControllerPacket Copy()
	{
		return (ControllerPacket)MemberwiseClone();
	}
}
