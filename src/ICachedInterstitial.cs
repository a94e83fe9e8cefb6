/// <summary>
/// Caches an interstitial for a variant ahead of use, and reports whether one is cached.
/// </summary>
public interface ICachedInterstitial
{
	void CacheInterstitial(string variant);

	bool IsInterstitialCached();
}
