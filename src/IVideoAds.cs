/// <summary>
/// Rewarded video ads: cache and show a video for a variant, query availability or an on/off
/// switch, and hear of a watched video, a failure or a cancel.
/// </summary>
public interface IVideoAds
{
	event AdActionInt VideoWatchedWithSuccessEvent;
	event AdAction FailWhileWathchingVideoEvent;
	event AdAction VideoWatchingCaneceledEvent;

	bool IsVideoEnable { get; set; }

	PMVideoAvailability Availability { get; }

	bool IsVideoAvailable();

	void CacheVideo(string variant);

	void ShowVideoForCoin(string variant);
}
