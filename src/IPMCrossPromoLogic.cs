/// <summary>
/// Chooses which application of a campaign is promoted next.
/// </summary>
public interface IPMCrossPromoLogic
{
	void AddApplication(PMCrossPromoApplication app);

	PMCrossPromoApplication GetNextApp();

	PMCrossPromoApplication GetNextAppWithBanner(PMCrossPromoApplication lastApp = null);

	PMCrossPromoApplication GetNextAppWithScreenAd();

	PMCrossPromoApplication GetNextAppWithVideoAd();

	PMCrossPromoApplication GetNextAppWithInterstitialVideoAd();

	void CrossPromoWasClicked(PMCrossPromoApplication app);

	bool CanShowApp(PMCrossPromoApplication app);
}
