/// <summary>
/// Creative type as the cross-promo config gives it: 1 fullscreen, 2 rect, 3 banner, 4 screen ad.
/// </summary>
public enum PMCrossPromoCreativeType
{
	fullscreen = 1,
	rect,
	banner,
	screen_ad,
	video,
	interstitialVideo
}
