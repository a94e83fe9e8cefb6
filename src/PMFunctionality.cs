/// <summary>
/// Plugin feature areas; undefined_functionality is the last member, not the default zero.
/// </summary>
public enum PMFunctionality
{
	banners,
	interestitials,
	videos,
	more_games,
	offer_walls,
	interactive_icons,
	game_center,
	banner_impressions,
	undefined_functionality
}
