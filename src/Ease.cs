/// <summary>
/// Easing curves of Equations.
/// </summary>
public enum Ease
{
	EaseInCirc,
	EaseInExpo,
	EaseInElastic,
	EaseOutElastic
}
