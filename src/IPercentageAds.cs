/// <summary>
/// Shows a banner at a screen position from a percentage value, returning success.
/// </summary>
public interface IPercentageAds
{
	bool ShowPercentageBanner(float percentage, BannerPosition bannerPosition);
}
