/// <summary>
/// Events for video ad caching, requests, displays and clicks, each carrying string data.
/// </summary>
public interface IVideoTracking
{
	event AdActionString VideoCachedSuccessfulEvent;
	event AdActionDoubleString GetVideoRequestEvent;
	event AdActionString VideoDisplayEvent;
	event AdActionString VideoClickEvent;
}
