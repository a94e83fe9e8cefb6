/// <summary>
/// The video ad calls of IVideoAds, each tied to a named placement.
/// </summary>
public interface IVideoLocation
{
	bool IsVideoAvailable(string placement);

	void CacheVideo(string variant, string placement);

	void ShowVideoForCoin(string variant, string placement);
}
