/// <summary>
/// Shows or hides a banner at a screen position, and raises events for clicks, hiding and a banner
/// not shown.
/// </summary>
public interface IBannerProvider
{
	event AdActionString ClickOnBannerEvent;
	event AdAction BannerHideEvent;
	event AdAction BannerIsNotShownEvent;

	bool ShowBanner(BannerPosition bannerPosition);

	bool HideBanner();

	bool IsBannerEnable { get; set; }
}
