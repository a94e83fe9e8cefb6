/// <summary>
/// Ad network contract: show an ad or more-games view for a variant, with events for ad end, ad
/// failure and more-games end.
/// </summary>
public interface IAdsProvider
{
	event AdAction EndOfAdEvent;
	event AdAction AdFailEvent;
	event AdAction EndOfMoreGamesEvent;

	bool ShowAd(string variant);

	bool ShowMoreGames(string variant);
}
