/*
 * Adapts the AppOnboard singleton to this game's ad-provider interfaces. Initialize takes the app
 * id and zone id, passes them to the bridge and subscribes handlers, most of which only log.
 * Availability and showing go through ShouldShowPresentationForZoneId for the stored zone. The
 * completion and failure callbacks are turned into the provider's video events. The isVideoShowed
 * flag links one show to its result, and permanentFail blocks caching and showing, with failures
 * reported one frame later.
 */
using PM.Utils;
using System.Collections;
using UnityEngine;

public class AppOnboardProvider : MonoBehaviour, IProvider, IVideoAds, IVideoTracking, IConsent
{
    public event AdAction FalseBackFromBackgroundEvent;
    public event AdActionInt VideoWatchedWithSuccessEvent;
    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;

    public event AdActionDoubleString GetVideoRequestEvent;
    public event AdActionString VideoCachedSuccessfulEvent;
    public event AdActionString VideoCachedFailEvent;
    public event AdActionString VideoClickEvent;
    public event AdActionString VideoDisplayEvent;

    /// <summary>
    /// Becomes true at the end of Initialize; only the property reads it here.
    /// </summary>
    private bool isProviderEnable;

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    private string zoneId;
    /// <summary>
    /// True from a successful ShowPresentationForZoneId until completion or failure. It blocks
    /// repeat shows and decides whether callbacks raise events.
    /// </summary>
    private bool isVideoShowed;    
    /// <summary>
    /// Holds the errorIsPermanent flag of the latest failure, so a later non-permanent failure
    /// clears it.
    /// </summary>
    private bool permanentFail;
    private bool consent;
    private bool isInitialized;

    private AOBManager manager;

    /// <summary>
    /// ids[0] is the app id and ids[1] the zone id, so ids needs at least two entries. Missing
    /// consent is only logged, and initialization continues.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if(!consent)
        {
            Debug.LogError("==== apponboard no consent");
        }
        zoneId = ids[1];

        gameObject.transform.parent = parent;

        AppOnboard.Instance.InitWithAppIdZoneIds(ids[0], new string[] { ids[1] });

        // Handlers are added on each call, so calling Initialize twice makes each handler run
        // twice per event.
        AppOnboard.Instance.OnExperienceCompleted += AppOnboardCompleted;
        AppOnboard.Instance.OnPresentationDownloadFailed += OnAppOnboardFail;
        AppOnboard.Instance.OnExperienceBegan += OnExpBegan;
        AppOnboard.Instance.OnPresentationReadyInZone += OnReadyInZone;
        AppOnboard.Instance.OnErrorUpdatingPlaylists += OnUpdatingPlaylists;
        AppOnboard.Instance.OnPlaylistsUpdated += OnUpdatedPlaylists;
        AppOnboard.Instance.OnPresentationScheduledForDownloading += OnScheduleDownloading;
        AppOnboard.Instance.OnPresentationBeganDownloading += OnStartDownloading;

        isInitialized = true;

        isProviderEnable = true;
    }

    private void OnScheduleDownloading(uint id)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnScheduleDownloading " + id);
    }

    private void OnStartDownloading(uint id)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnStartDownloading " + id);
    }

    private void OnReadyInZone(string zone)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnReadyInZone " + zone);
    }

    private void OnUpdatingPlaylists(string message)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnUpdatingPlaylists " + message);
    }

    private void OnUpdatedPlaylists()
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnUpdatedPlaylists");
    }

    private void OnExpBegan()
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnBoard OnExpBegan");
    }

    private void OnDestroy()
    {
        // Only the completion handler is removed; the other handlers stay on the singleton. If the
        // bridge is gone, the Instance getter creates a new one here.
        AppOnboard.Instance.OnExperienceCompleted -= AppOnboardCompleted;
    }

    private void OnEndOfVideo()
    {
    }

    private bool isVideoEnable = true;

    public bool IsVideoEnable
    {
        get { return isVideoEnable; }
        set { isVideoEnable = value; }
    }

    public PMVideoAvailability Availability
    {
        // Always reports after_cache, and CacheVideo reports a cache result straight away.
        get { return PMVideoAvailability.after_cache; }
    }

    private bool isVideoAvailable = false;

    public bool IsVideoAvailable()
    {
        if (!isInitialized)
            return false;
        if (permanentFail)
            return false;
        // With AppOnboard as shown, this is false, so availability after initialization reads
        // false.
        var hasAvailable = AppOnboard.Instance.ShouldShowPresentationForZoneId(zoneId);
        isVideoAvailable = hasAvailable;
        if (PMLogger.DEBUG)
            PMLogger.Log("AppOnboard : is video available: " + hasAvailable);
        return hasAvailable;
    }

    /// <summary>
    /// Nothing is downloaded. The request event fires first, then success unless a permanent
    /// failure was recorded. Before initialization neither event fires.
    /// </summary>
    public void CacheVideo(string variant)
    {
        if (!isInitialized)
        {
            return;
        }
        if (GetVideoRequestEvent != null)
            GetVideoRequestEvent("AOB", variant);
        if (permanentFail)
            return;

        if (VideoCachedSuccessfulEvent != null)
            VideoCachedSuccessfulEvent("AOB");
    }

    public void ShowVideoForCoin(string variant)
    {
        if (!isInitialized)
            return;
        if (permanentFail)
        {
            // Failure is raised through a coroutine, so listeners hear about it after this call
            // has returned.
            StartCoroutine(WaitBeforeFail());
            return;
        }
        // While a show is running, further calls do nothing and raise no event.
        if (!isVideoShowed)
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("AppOnboard : show ad");

            if (AppOnboard.Instance.ShouldShowPresentationForZoneId(zoneId))
            {
                // Subscribers to OnExperienceBegan, including OnExpBegan, run inside this call,
                // before isVideoShowed is set.
                AppOnboard.Instance.ShowPresentationForZoneId(zoneId);
                isVideoShowed = true;
            }
            else
            {
                StartCoroutine(WaitBeforeFail());
            }
        }
    }

    /// <summary>
    /// Ignored unless a show is running. For example, (true, true) raises click, display and
    /// watched(1), while (false, true) raises only canceled.
    /// </summary>
    public void AppOnboardCompleted(bool reachedEnd, bool visitedStore)
    {

        if (PMLogger.DEBUG) PMLogger.Log("AppOnBoard AppOnboardCompleted " + reachedEnd + " " + visitedStore);

        if(isVideoShowed)
        {
            isVideoShowed = false;
            isVideoAvailable = false;

            if ( !reachedEnd )
            {
                if (VideoWatchingCaneceledEvent != null)
                    VideoWatchingCaneceledEvent();
            }
            else
            {
                if (visitedStore && VideoClickEvent != null)
                    VideoClickEvent("AOB");
                if (VideoDisplayEvent != null)
                    VideoDisplayEvent("AOB");

                if (VideoWatchedWithSuccessEvent != null)
                    VideoWatchedWithSuccessEvent(1);
            }
        }
    }

    public void OnAppOnboardFail(uint presentationId, string errorMessage, bool permanent)
    {
        if (PMLogger.DEBUG) PMLogger.Log("AppOnBoard OnAppOnboardFail " + permanent + " " + errorMessage + " " + presentationId);

        // A failure during a show ends it and raises the failure event. Otherwise only
        // permanentFail is updated.
        if (isVideoShowed)
        {
            isVideoShowed = false;
            isVideoAvailable = false;
            OnFailWhileWatchingVideo();
        }
        permanentFail = permanent;
    }

    private IEnumerator WaitBeforeFail()
    {
        // Waits until the end of the current frame, so the caller of ShowVideoForCoin has returned
        // before the failure event fires.
        yield return new WaitForEndOfFrame();
        OnFailWhileWatchingVideo();
    }

    private void OnFailWhileWatchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null)
            FailWhileWathchingVideoEvent();
    }

    /// <summary>
    /// SetConsent and ChangeConsent both overwrite the same flag, which Initialize checks only to
    /// log.
    /// </summary>
    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }

    public void ChangeConsent(bool changeConsent)
    {
        consent = changeConsent;
    }
}
