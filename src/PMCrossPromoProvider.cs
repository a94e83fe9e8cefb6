/*
 * Adapts a shared cross-promotion mechanism singleton to the interstitial, banner and
 * rewarded-video provider interfaces. InitializeOnStart must run first: it creates the mechanism
 * if needed, stores it and subscribes to its init, interstitial and touch-disable events, and most
 * other methods dereference that reference. Interstitial and banner calls all use the single
 * "DEFAULT" location, and the provider requests a new cached interstitial after init and after
 * each finish or fail. A counter pairs touch-disable and touch-enable calls so the enable event
 * fires only when the last disable is released. Private video handlers clear the on-screen flag
 * once and route each outcome either to this provider's events or to the mechanism's first-video
 * path.
 */
using UnityEngine;
using PM.Utils;
using System.Collections;
using System.Collections.Generic;
using ex2D;

public class PMCrossPromoProvider : MonoBehaviour, IProvider, IAdsProvider, ITouchesDisablingPossible, ICachedInterstitial, IBannerProvider, IVideoAds, IVideoTracking
{
	private bool isProviderEnable = true;
	private bool isBannerEnable = true;
	private bool isVideoEnable = true;
	
	private bool isAdShow;

	private string screenURL;
	private string videoURL;
	private int videoDuration;
	private int videoExitTime;

	private string lastVideoVariant;

	#region ITouchesDisablingPossible
	public event AdAction TouchesEnableEvent;

	public event AdAction TouchesDisableEvent;
	#endregion

	protected PMCrossPromoMechanism crossPromoMechanism;

	/// <summary>
	/// Counts outstanding touch-disable requests. Example: two disables followed by one enable
	/// leaves 1, so TouchesEnableEvent waits for the second enable.
	/// </summary>
	private int touchesSemafor = 0;

	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null)
			FalseBackFromBackgroundEvent();
	}

	private void OnTouchesEnable()
	{
		// An enable with no pending disable is ignored, so the counter never goes below zero even
		// when several video handlers call this.
		if (touchesSemafor > 0)
		{
			touchesSemafor--;
			if (touchesSemafor == 0 && TouchesEnableEvent != null)
			{
				TouchesEnableEvent();
			}
		}
	}

	private void OnTouchesDisable()
	{
		// The disable event fires on every call, while the enable event fires only when the count
		// returns to zero.
		touchesSemafor++;
		if (TouchesDisableEvent != null)
		{
			TouchesDisableEvent();
		}
	}

	/// <summary>
	/// Deferring the touch re-enable and EndOfAdEvent by one frame keeps them out of the
	/// mechanism's callback. The re-cache keeps a "DEFAULT" interstitial ready for the next ShowAd.
	/// </summary>
	private void OnInterstitialFinnished(string location)
	{
		isAdShow = false;
		StartCoroutine(WaitBeforeEndOfAd());
		if (!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
		{
			crossPromoMechanism.CacheInterstitial("DEFAULT", "auto");
		}
	}

	/// <summary>
	/// Same flow as a finished interstitial, but listeners receive AdFailEvent instead of
	/// EndOfAdEvent.
	/// </summary>
	private void OnInterstitialFail(string location)
	{
		isAdShow = false;
		StartCoroutine(WaitBeforeFail());
		if (!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
		{
			crossPromoMechanism.CacheInterstitial("DEFAULT", "auto");
		}
	}

	private string videoAdAppId;

	private void OnVideoCacheSucces(string appId)
	{
		// The app id is later used for display tracking, the click tracking and the store link.
		videoAdAppId = appId;
		VideoCachedSuccessfulHandler();
	}

	void OnCrossPromoInitSuccess ()
	{
		// Unsubscribing first means the initial cache request runs only once, even if the init
		// event is raised again.
		crossPromoMechanism.CrossPromoInitSuccessEvent -= OnCrossPromoInitSuccess;
		if (!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
		{
			crossPromoMechanism.CacheInterstitial("DEFAULT", "auto");
		}
	}

	private void OnInterstitialCacheFinnished(string location)
	{
	}

	private void OnInterstitialCacheFail(string location)
	{
	}

	#region IProvider implementation
	public event AdAction FalseBackFromBackgroundEvent;

	public void InitializeOnStart (Transform parent)
	{
		if (PMLogger.DEBUG) 
		{
			PMLogger.Log ("Start BRANODEX Cross Promo Provider Initialization");
		}
		if (parent!= null) 
		{
			this.transform.parent = parent;
		}
		
		GameObject gameObject = new GameObject("CrossPromoAdsManager");
		CrossPromoInterstitialVideoAdsManager crossPromoAdsManager = gameObject.AddComponent<CrossPromoInterstitialVideoAdsManager>() as CrossPromoInterstitialVideoAdsManager;
		// The manager object goes under the given parent, not under this provider. With a null
		// parent it stays at the scene root.
		gameObject.transform.parent = parent;
		// An existing mechanism singleton is reused. A new one is started under this transform
		// only when none exists.
		if (!PMCrossPromoMechanism.ExistsInstance)
		{
			PMCrossPromoMechanism.StartCrossPromoMechanism(transform);
		}
		crossPromoMechanism = PMCrossPromoMechanism.Instance;
		crossPromoMechanism.CrossPromoInitSuccessEvent += OnCrossPromoInitSuccess;
		crossPromoMechanism.InterstitialFinnishedEvent += OnInterstitialFinnished;
		crossPromoMechanism.InterstitialFailEvent += OnInterstitialFail;
		crossPromoMechanism.TouchesDisableEvent += OnTouchesDisable;
		if (PMLogger.DEBUG) 
		{
			PMLogger.Log ("End BRANODEX Cross Promo Provider Initialization");
		}
	}
	
	/// <summary>
	/// Both arguments are ignored. All setup happens in InitializeOnStart.
	/// </summary>
	public void Initialize (Transform parent, string[] ids){
		if (PMLogger.DEBUG)
		{
			PMLogger.Log ("There is NO BRANODEX Cross Promo Provider Initialization in this method");
		}
	}

	public bool IsProviderEnable 
	{
		get 
		{
			return isProviderEnable;
		}
		set 
		{
			isProviderEnable = value;
		}
	}
	#endregion

	#region OnAdFail, OnEndOfAd, OnEndOfMoreGames
	public event AdAction AdFailEvent;

	public event AdAction EndOfAdEvent;

	public event AdAction EndOfMoreGamesEvent;

	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent();
		}
	}

	private void OnAdFail()
	{
		if (AdFailEvent != null)
		{
			AdFailEvent();
		}
	}

	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null)
		{
			EndOfMoreGamesEvent();
		}
	}
	#endregion

	#region IAdsProvider implementation
	
	/// <summary>
	/// The variant is ignored and the result is always true. The real outcome arrives later through
	/// the finished or failed handlers, which clear isAdShow.
	/// </summary>
	public bool ShowAd (string variant)
	{
		isAdShow = true;
		crossPromoMechanism.ShowInterstitial("DEFAULT", false);
		
		return true;
	}
	
	public bool ShowMoreGames (string variant)
	{
		return false;
	}
	#endregion

	#region ICachedInterstitial
	public bool IsCached 
	{
		get 
		{
			// Always false. IsInterstitialCached asks the mechanism for the real state.
			return false;
		}
	}

	public bool IsAdShowed 
	{
		get 
		{
			return isAdShow;
		}
	}

	public void CacheInterstitial (string variant)
	{
		// When an interstitial is already cached, the variant passed here has no effect.
		if (!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
		{
			crossPromoMechanism.CacheInterstitial("DEFAULT", variant);
		}
	}

	public bool IsInterstitialCached ()
	{
		return crossPromoMechanism.IsCachedInterstitial("DEFAULT");
	}
	#endregion

	private IEnumerator WaitBeforeFail()
	{
		// The wait moves the touch re-enable and the event past the current frame's rendering.
		yield return new WaitForEndOfFrame();
		OnTouchesEnable();
		OnAdFail();
	}
	
	private IEnumerator WaitBeforeEndOfAd()
	{
		yield return new WaitForEndOfFrame();
		OnTouchesEnable();
		OnEndOfAd();
	}
	
	#region IBannerProvider
	
	public event AdActionString ClickOnBannerEvent;
	
	public event AdAction BannerHideEvent;
	
	public event AdAction BannerIsNotShownEvent;
	
	private void OnClickBanner(string location)
	{
		if (ClickOnBannerEvent != null) 
		{
			// The incoming location is dropped, so subscribers always receive "CP".
			ClickOnBannerEvent("CP");
		}
	}
	
	private void OnBannerHide(string location)
	{
		// The flag is cleared even when nobody listens. The hide event itself is deferred one
		// frame.
		isBannerShowed = false;
		if (BannerHideEvent != null) 
		{
			StartCoroutine(WaitBeforeBannerHide());
		}
	}
	
	private void OnBannerIsNotShown(string location)
	{
		isBannerShowed = false;
		if (BannerIsNotShownEvent != null)
		{
			StartCoroutine(WaitBeforeBannerFail());
		}
	}
	
	public bool ShowBanner (BannerPosition bannerPosition) 
	{
		// The flag is set before the mechanism is asked to show the banner, and the result is
		// always true.
		isBannerShowed = true;
		crossPromoMechanism.ShowBanner("DEFAULT");
		return true;
	}
	
	public bool HideBanner () 
	{
		// The mechanism is asked to hide only if this provider believes a banner is up. The result
		// is true either way.
		if (isBannerShowed)
		{
			crossPromoMechanism.HideBanner();
		}
		return true;
	}
	
	private bool isBannerShowed;

	public bool IsBannerShowed 
	{
		get 
		{
			return isBannerShowed;
		}
	}

	public bool IsBannerEnable 
	{
		get 
		{
			return isBannerEnable;
		}
		set 
		{
			isBannerEnable = value;
		}
	}

	private IEnumerator WaitBeforeBannerFail()
	{
		yield return new WaitForEndOfFrame();
		BannerIsNotShownEvent();
	}
	
	private IEnumerator WaitBeforeBannerHide()
	{
		yield return new WaitForEndOfFrame();
		BannerHideEvent();
	}
	#endregion
	
	#region IVideoAds
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	
	public bool IsVideoEnable 
	{
		get 
		{
			return isVideoEnable;
		}
		set 
		{
			isVideoEnable = value;
		}
	}
	
	public PMVideoAvailability Availability 
	{
		get 
		{
			// Fixed value: callers must cache a video before it can be shown.
			return PMVideoAvailability.after_cache;
		}
	}

	
	public bool IsVideoAvailable()
	{
		return isVideoAvailable;
	}
	
	private bool isVideoAvailable;
	private bool isVideoOnScreen;
	
	public void CacheVideo (string variant)
	{
		// Setting this parameter to "false" in any letter case makes caching fail at once, without
		// contacting the mechanism.
		if (PluginManager.GetParameter("PM_CROSS_PROMO_VIDEOS").ToUpper() == "FALSE")
		{	
			VideoCachedFailHandler();
			return;
		}
		crossPromoMechanism.CacheVideo("DEFAULT", variant);
	}
	
	public void ShowVideoForCoin (string variant)
	{
		if( PMLogger.DEBUG )
		{
			PMLogger.Log ("PMCrossPromoProvider : show video");
		}
		// This event is raised on every call, before the on-screen check.
		if (FalseBackFromBackgroundEvent != null)
			FalseBackFromBackgroundEvent();
		// A second show while a video is already on screen is refused and reported as a cache
		// failure.
		if(!isVideoOnScreen)
		{
		    isVideoOnScreen = true;
		    // IsVideoAvailable stays false until the next successful cache.
		    isVideoAvailable = false;
		    lastVideoVariant = variant;
		    PMAdTracker.instance.TrackDisplay( "AA" , PMAdType.video , videoAdAppId , variant , string.Empty );
            VideoDisplayHandler();
            // This disable is balanced by OnTouchesEnable in the watched, canceled or failed
            // handler.
            OnTouchesDisable();
		    crossPromoMechanism.ShowVideoForCoin(variant);
        }
		else
        {
            VideoCachedFailHandler();
        }
    }

    #region video action handlers

    public event AdActionDoubleString GetVideoRequestEvent;

	public event AdActionString VideoCachedSuccessfulEvent;

	public event AdActionString VideoCachedFailEvent;

	public event  AdActionString VideoClickEvent;

	public event AdActionString VideoDisplayEvent;
	
	private void VideoCachedSuccessfulHandler()
	{
		PMLogger.Log("BRANODEX Cross Promo video load succes");
		
		// Availability is set before the event, so subscribers already see IsVideoAvailable as
		// true.
		isVideoAvailable = true;
		
		if (VideoCachedSuccessfulEvent != null) 
		{
			VideoCachedSuccessfulEvent("AA");
		}
	}
	
	private void VideoCachedFailHandler()
	{
		PMLogger.Log("BRANODEX Cross Promo video load fail");
		
		if (VideoCachedFailEvent != null)
		{
			VideoCachedFailEvent("AA");
		}
	}
	
	private void VideoDisplayHandler()
	{
		PMLogger.Log("BRANODEX Cross Promo video display");
		
		if (VideoDisplayEvent != null) 
		{
			VideoDisplayEvent("AA");
		}
	}
	
	private void VideoWatchedSuccesHandler()
	{
		// Only the first completion while a video is on screen produces an outcome. Later calls
		// only run OnTouchesEnable, which does nothing at count zero.
		if(isVideoOnScreen)
		{
		    isVideoOnScreen = false;
				// In the mechanism's first-interstitial mode, the result goes to FirstVideoWatched
				// instead of to subscribers. Otherwise subscribers receive a reward amount of 1.
				if (!PMCrossPromoMechanism.FirstInterstitialOn)
        {
			if (VideoWatchedWithSuccessEvent != null)
			{
				VideoWatchedWithSuccessEvent(1);
			}
        }
        else
        {
			PMCrossPromoMechanism.FirstVideoWatched();
		}
        }
		OnTouchesEnable();
	}
	
	private void VideoClickHandler()
	{
		if( PMLogger.DEBUG )
		{
			PMLogger.Log ("PMCrossPromoProvider :: VideoClickHandler");
		}
		// Without a prior ShowVideoForCoin, these fall back to the mechanism's first video app id
		// and the "START" variant, so tracking and the store link still get values.
		if(videoAdAppId == null)
		{
			videoAdAppId = PMCrossPromoMechanism.firstVideoAppId;
		}
		if(lastVideoVariant == null)
		{
			lastVideoVariant = "START";
		}
		PMAdTracker.instance.TrackClick( "AA" , PMAdType.video , videoAdAppId , lastVideoVariant , string.Empty );
		PluginManager.DisplayAppInStore(videoAdAppId, "crosspromo_video", PluginManager.GetLocalParameter("appId"));
		if (VideoClickEvent != null)
		{
			VideoClickEvent("AA");
		}
		// A click also ends the video through the success path, so it still pays the reward.
		VideoWatchedSuccesHandler();
	}
	
	private void VideoClose()
	{
		if( PMLogger.DEBUG )
		{
			PMLogger.Log ("PMCrossPromoProvider :: VideoClose");
		}
		// Closing the video is treated the same as watching it to the end.
		VideoWatchedSuccesHandler();
	}
	
	private void StreamingCanceled()
	{
		if( PMLogger.DEBUG )
		{
			PMLogger.Log ("PMCrossPromoProvider :: StreamingCanceled");
		}
		// Same shape as the success handler, but subscribers receive the canceled event instead.
		if(isVideoOnScreen)
		{
		    isVideoOnScreen = false;
				if (!PMCrossPromoMechanism.FirstInterstitialOn)
				{
			        if (VideoWatchingCaneceledEvent != null)
				    {
				        VideoWatchingCaneceledEvent();
				    }
                }
                else
				{
					PMCrossPromoMechanism.FirstVideoWatched();
				}	
        }
		OnTouchesEnable();
	}
	
	private void StreamingFailed()
	{
		if( PMLogger.DEBUG )
		{
			PMLogger.Log ("PMCrossPromoProvider :: StreamingFailed");
		}
		// Unlike success and cancel, a failure ignores first-interstitial mode and always goes to
		// FailWhileWathchingVideoEvent.
		if(isVideoOnScreen)
		{
		    isVideoOnScreen = false;
		    if(FailWhileWathchingVideoEvent != null)
		    {
				FailWhileWathchingVideoEvent();
		    }
		}
		OnTouchesEnable();
	}
	#endregion
	
	#endregion
	
	#region Local methods
	
	public void SetData(string screenURL, string videoURL, int videoDuration, int videoExitTime)
	{
		this.screenURL = screenURL;
		this.videoURL = videoURL;
		this.videoDuration = videoDuration;
		this.videoExitTime = videoExitTime;
	}
	#endregion
}
