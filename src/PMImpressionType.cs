/// <summary>
/// Impression kinds, led by all, followed by each cross-promo, screen-ad and more-games placement.
/// </summary>
public enum PMImpressionType
{
	all,
	interactive_icon,
	cross_promo_interstitial,
	cross_promo_banner,
	screen_ad,
	more_games_icon,
	more_games_banner
}
