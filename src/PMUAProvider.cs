/*
 * Adapts the Unity Ads plugin, through PMUABinding, to the ad, tracking and consent interfaces it
 * implements. Initialize passes the first id and the stored consent flag to the native library, so
 * SetConsent must run before it to take effect, while ChangeConsent forwards later changes
 * directly. Native callbacks arrive through the public UA methods, which filter by videoPlacement
 * and re-raise them as events tagged "UA". ShowVideoForCoin and UADidFinnish share
 * isWhileShowingVideo: the first sets it and starts playback, and the second reports the outcome
 * and clears it.
 */
using UnityEngine;
using System.Collections;
using PM.Utils;
using PM.Ads;
using PM.Tracking;
using PM.Billing;
using PM.Analytics;
using System;

/**
 * Provider for integrating the video ads library UnityAds.
 * This should be attached as a child of the MRH GameObject in the prefab.
 */
public class PMUAProvider : MonoBehaviour, IProvider, IVideoAds, IVideoTracking, IConsent
{
    public event AdAction FalseBackFromBackgroundEvent;

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    #region Provider

    // Video placements
    private string videoPlacement = "videoUnit";

    /**
	 * Deprecated. Use Initialize with only one string array parameter.
	 */
    public void Initialize(Transform parent, string[] ids)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("UnityAds start init");

        if (parent != null)
        {
            transform.parent = parent;
        }

        // A non-empty UnityAdsVideoPlacement parameter replaces the default "videoUnit", and every
        // later ready, start, click, finish and show check compares against this value.
        if (PluginManager.GetParameter("UnityAdsVideoPlacement") != string.Empty)
        {
            videoPlacement = PluginManager.GetParameter("UnityAdsVideoPlacement");

        }

        // Only ids[0] is used as the game id, and consent is whatever SetConsent or ChangeConsent
        // last stored, false by default.
        PMUABinding.Init(ids[0], consent);
        if (PMLogger.DEBUG)
            PMLogger.Log("UnityAds end init");
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    private bool _isProviderEnable = true;

    public bool IsProviderEnable
    {
        get { return _isProviderEnable; }
        set { _isProviderEnable = value; }
    }
    public void UAReady(string placement)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UAReady :: " + placement);

        // Readiness of other placements is logged but not reported.
        if (placement == videoPlacement)
        {
            OnVideoCachedSuccessfulEvent("UA");
        }
    }

    /// <summary>
    /// Errors are only logged, and no failure event is raised from here.
    /// </summary>
    public void UADidError(string message)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UADidError :: " + message);
    }

    public void UADidStart(string placement)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UADidStart :: " + placement);

        if (placement == videoPlacement)
        {
            OnVideoDisplayEvent("UA");
        }
    }

    public void UADidFinnish(string message)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UADidFinnish :: " + message);

        string[] parseResult;
        UnityAdsFinishState result;
        // Finish messages are ignored unless this provider started the video, so a finish for a
        // video it did not start raises nothing.
        if (isWhileShowingVideo)
        {
            if (message.StartsWith(videoPlacement))
            {
                // For example, "videoUnit_^_2" splits into "videoUnit" and "2", which maps to
                // kUnityAdsFinishStateCompleted.
                parseResult = ValvitixExtension.StringExtensions.Split(message, "_^_"); //"adid_^_skipped"

                int intfinishValue;
                // A non-numeric state counts as an error, so listeners get the failure event
                // rather than no answer.
                if (!int.TryParse(parseResult[1], out intfinishValue))
                {
                    intfinishValue = (int)UnityAdsFinishState.kUnityAdsFinishStateError;
                }

                result = (UnityAdsFinishState)intfinishValue;
                if (result == UnityAdsFinishState.kUnityAdsFinishStateError)
                {
                    OnFailWhileWathchingVideo();
                }
                else if (result == UnityAdsFinishState.kUnityAdsFinishStateSkipped)
                {
                    OnVideoWatchingCaneceled();
                }
                else if (result == UnityAdsFinishState.kUnityAdsFinishStateCompleted)
                {
                    // A completed view always reports 1 point.
                    OnVideoWatchedWithSuccess(1);
                }

                // Cleared after any matching finish, including a numeric state outside 0 to 2 that
                // raises no event, so the next ShowVideoForCoin can proceed.
                isWhileShowingVideo = false;
            }
        }
    }

    public void UADidClick(string placement)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UADidClick :: " + placement);

        if (placement == videoPlacement)
        {
            OnVideoClickEvent("UA");
        }
    }

    public void UAPlacementStateChanged(string message)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PMUAProvider :: UAPlacementStateChanged :: " + message);
    }

    #endregion

    #region IVideoTracking

    public event AdActionInt VideoWatchedWithSuccessEvent;

    public event AdAction FailWhileWathchingVideoEvent;

    public event AdAction VideoWatchingCaneceledEvent;

    private void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null)
        {
            VideoWatchingCaneceledEvent();
        }
    }

    private void OnVideoWatchedWithSuccess(int points)
    {
        if (VideoWatchedWithSuccessEvent != null)
        {
            VideoWatchedWithSuccessEvent(points);
        }
    }

    private void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null)
        {
            FailWhileWathchingVideoEvent();
        }
    }

    /// <summary>
    /// Queries the native library on each call for the configured placement.
    /// </summary>
    public bool IsVideoAvailable()
    {
        return PMUABinding.IsVideoReady(videoPlacement);
    }

    private bool isVideoEnable = true;

    public bool IsVideoEnable
    {
        get { return isVideoEnable; }
        set { isVideoEnable = value; }
    }

    public void CacheVideo(string variant)
    {

    }

    /**
     * The provider is showing a video.
     */
    private bool isWhileShowingVideo = false;

    public void ShowVideoForCoin(string variant)
    {
        // A second request while a video is playing returns silently, with no event.
        if (isWhileShowingVideo)
        {
            return;
        }

        if (PMUABinding.IsVideoReady(videoPlacement))
        {
            OnFalseBackFromBackground();
            OnGetVideoRequestEvent("UA", variant);

            // Set before ShowVideo so that UADidFinnish accepts the finish message for this
            // playback.
            isWhileShowingVideo = true;
            PMUABinding.ShowVideo(videoPlacement);
        }
        else
        {
            // When no video is ready, the failure is raised by a coroutine at the end of the frame
            // rather than inside this call, so the caller receives it after ShowVideoForCoin
            // returns.
            StartCoroutine(WaitBeforeVideoFail());
        }
    }

    private IEnumerator WaitBeforeVideoFail()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    #endregion

    public PMVideoAvailability Availability
    {
        // Always instant, since CacheVideo does nothing and IsVideoAvailable asks the native
        // library directly.
        get { return PMVideoAvailability.instant; }
    }

    // Events
    public event AdActionString VideoCachedSuccessfulEvent, VideoCachedFailEvent, VideoClickEvent, VideoDisplayEvent;
    public event AdActionDoubleString GetVideoRequestEvent;

    protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);

        if (GetVideoRequestEvent != null)
        {
            GetVideoRequestEvent(providerTag, variant);
        }
    }

    protected virtual void OnVideoCachedSuccessfulEvent(string providerTag)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);

        if (VideoCachedSuccessfulEvent != null)
        {
            VideoCachedSuccessfulEvent(providerTag);
        }
    }

    protected virtual void OnVideoCachedFailEvent(string providerTag)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);

        if (VideoCachedFailEvent != null)
        {
            VideoCachedFailEvent(providerTag);
        }
    }

    protected virtual void OnVideoClickEvent(string providerTag)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);

        if (VideoClickEvent != null)
        {
            VideoClickEvent(providerTag);
        }
    }

    protected virtual void OnVideoDisplayEvent(string providerTag)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);

        if (VideoDisplayEvent != null)
        {
            VideoDisplayEvent(providerTag);
        }
    }

    /// <summary>
    /// The declaration order gives the values 0, 1 and 2 that UADidFinnish parses from the finish
    /// message, so reordering would change how results map.
    /// </summary>
    private enum UnityAdsFinishState
    {
        kUnityAdsFinishStateError,
        kUnityAdsFinishStateSkipped,
        kUnityAdsFinishStateCompleted
    };

    #region IConsent

    private bool consent = false;

    /// <summary>
    /// Only stores the flag for the next Initialize call and does not send it to the native library
    /// by itself.
    /// </summary>
    public void SetConsent(bool hasConsent)
    {
        consent = hasConsent;
    }


    /// <summary>
    /// Stores the flag and also forwards it to the native library at once, unlike SetConsent.
    /// </summary>
    public void ChangeConsent(bool changeConsent)
    {
        consent = changeConsent;
        PMUABinding.ChangeConsent(consent);
    }


    #endregion
}
