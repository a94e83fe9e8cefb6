/// <summary>
/// Activity kinds: provider initialization, interstitial caching and showing, and banner showing.
/// </summary>
public enum PMActivityType
{
	init_provider,
	cache_interstitial,
	show_interstitial,
	show_banner
}
