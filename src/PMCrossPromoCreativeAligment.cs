/// <summary>
/// Horizontal placement of a cross-promo creative: center, left or right.
/// </summary>
public enum PMCrossPromoCreativeAligment
{
	center,
	left,
	right
}
