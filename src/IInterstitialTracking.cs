/// <summary>
/// Events for interstitial caching, requests, displays and clicks, each carrying string data.
/// </summary>
public interface IInterstitialTracking
{
	event AdActionString InterstitialCachedSuccessfulEvent;
	event AdActionDoubleString GetInterstitialRequestEvent;
	event AdActionString InterstitialDisplayEvent;
	event AdActionString InterstitialClickedEvent;
}
