/// <summary>
/// The hand the steering controls are laid out for.
/// </summary>
public enum SteeringHand
{
	Left,
	Right
}
