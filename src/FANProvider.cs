/*
 * Connects the Audience Network SDK to this plugin's provider interfaces for banners,
 * interstitials and rewarded video. Initialize must run first: it picks placement ids from remote
 * parameters, falling back to local ones, and reads the retry delays. It then sets isInitialized,
 * which ShowAd and ShowBanner check before doing anything. Banner requests go through SetUpBanner,
 * whose AdView callbacks share the flags tryShowBanner, bannerDidActualyShoved,
 * bannerShouldBeDestroyed and isBannerVisible with ShowBanner, HideBanner and RefreshBanner. The
 * Video* callbacks update isVideoShowed and wasRewarded and route outcomes to the video events.
 * Hide, fail and video-close outcomes are raised from coroutines at frame end rather than inside
 * the caller's stack.
 */
using System.Collections;
using System.Globalization;
using AudienceNetwork;
using UnityEngine;

/// <summary>
/// A MonoBehaviour so it can run coroutines and be parented under the given transform; wherever
/// this class passes a provider tag, it is "FB".
/// </summary>
public class FANProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider, ICachedInterstitial, ITouchesDisablingPossible, IInterstitialTracking, IVideoAds, IVideoTracking, IVideoLocation
{
	/// <summary>
	/// ids must hold at least three entries or the index throws; only ids[2] is read, as the
	/// default video id.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
	{
		this.videoId = ids[2];
		if (PluginManager.GetRemoteParameter("fan_video_id") != string.Empty)
		{
			this.videoId = PluginManager.GetRemoteParameter("fan_video_id");
		}
		// TryParse with the invariant culture parses "45.5" the same on devices that use comma
		// decimals; on failure TryParse writes 0 into the out field, so the default of 30 has to
		// be restored explicitly.
		if (!float.TryParse(PluginManager.GetRemoteParameter("PM_FAN_INTER_DELAY"), NumberStyles.Float, CultureInfo.InvariantCulture, out this.InterstitialDelay))
		{
			this.InterstitialDelay = 30f;
		}
		if (!float.TryParse(PluginManager.GetRemoteParameter("PM_FAN_BANNER_DELAY"), NumberStyles.Float, CultureInfo.InvariantCulture, out this.bannerDelay))
		{
			this.bannerDelay = 30f;
		}
		// Returns early, leaving isInitialized false, unless at least one source has both ids. For
		// example, a remote banner id with an empty remote interstitial id still continues here if
		// both local ids are set, and the local pair is used.
		if ((PluginManager.GetRemoteParameter("fan_banner_id") == string.Empty || PluginManager.GetRemoteParameter("fan_interstital_id") == string.Empty) && (PluginManager.GetLocalParameter("fan_banner_id") == string.Empty || PluginManager.GetLocalParameter("fan_interstital_id") == string.Empty))
		{
			return;
		}
		string[] placementIds = new string[]
		{
			PluginManager.GetLocalParameter("fan_banner_id"),
			PluginManager.GetLocalParameter("fan_interstital_id")
		};
		// Remote ids replace the local pair only as a complete pair; a single remote id is
		// ignored.
		if (PluginManager.GetRemoteParameter("fan_banner_id") != string.Empty && PluginManager.GetRemoteParameter("fan_interstital_id") != string.Empty)
		{
			placementIds[0] = PluginManager.GetRemoteParameter("fan_banner_id");
			placementIds[1] = PluginManager.GetRemoteParameter("fan_interstital_id");
		}
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("START FAN INITIALIZE");
		}
		if (parent != null)
		{
			base.transform.parent = parent;
		}
		this.bannerPlacementID = placementIds[0];
		this.interstitialPlacementID = placementIds[1];
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("END FAN INITIALIZE");
		}
		// Set last, so any early return above leaves the provider refusing ShowAd and ShowBanner,
		// and SetUpBanner will not call LoadAd.
		this.isInitialized = true;
	}

	public bool IsProviderEnable
	{
		get
		{
			return this.isProviderEnable;
		}
		set
		{
			this.isProviderEnable = value;
		}
	}

	private void OnFalseBackFromBackground()
	{
		if (this.FalseBackFromBackgroundEvent != null)
		{
			this.FalseBackFromBackgroundEvent();
		}
	}

	/// <summary>
	/// Waits 30 seconds of real time, unaffected by timeScale, by polling at each frame end. If the
	/// banner is still marked as shown, it then disposes it and reports BannerIsNotShownEvent. The
	/// 30 is fixed here and does not follow bannerDelay. Both the load and the impression callbacks
	/// start this timer, so more than one may be pending; each reads the flag only when its own
	/// wait ends.
	/// </summary>
	private IEnumerator RefreshBanner()
	{
		float refreshStartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - refreshStartTime < 30f)
		{
			yield return new WaitForEndOfFrame();
		}
		if (this.bannerDidActualyShoved)
		{
			this.bannerAd.Dispose();
			this.isBannerVisible = false;
			this.bannerDidActualyShoved = false;
			base.StartCoroutine(this.WaitBeforeFailBanner());
		}
		yield break;
	}

	public event AdAction FalseBackFromBackgroundEvent;

	public event AdAction AdFailEvent;

	public event AdAction EndOfAdEvent;

	public event AdAction EndOfMoreGamesEvent;

	/// <summary>
	/// Returns true both when a cached interstitial is consumed and when a cache request is started
	/// instead; in the second case AdFailEvent follows at frame end. Returns false before
	/// Initialize, while isAdShowed is set, or inside the no-fill back-off window.
	/// </summary>
	public bool ShowAd(string variant)
	{
		if (!this.isInitialized || this.isAdShowed)
		{
			return false;
		}
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider : ShowAd : isInterstitialLoaded=" + this.isInterstitialLoaded);
		}
		// A zero timestamp means no no-fill was recorded, so the back-off is skipped.
		if (this.lastNoFillInterestitial > 0f && Time.realtimeSinceStartup - this.lastNoFillInterestitial < this.InterstitialDelay)
		{
			return false;
		}
		// Clearing isInterstitialLoaded consumes the cached ad, so the next ShowAd has to cache
		// again.
		if (this.isInterstitialLoaded)
		{
			this.OnFalseBackFromBackground();
			this.OnTouchesDisable();
			this.isAdShowed = true;
			this.isInterstitialLoaded = false;
		}
		else
		{
			this.CacheInterstitial(variant);
			base.StartCoroutine(this.WaitBeforeAdFail());
		}
		return true;
	}

	public bool ShowMoreGames(string variant)
	{
		Debug.LogWarning("MORE GAMES IS NOT IMPLEMENTED!!!");
		return false;
	}

	public bool IsAdShowed
	{
		get
		{
			return this.isAdShowed;
		}
	}

	private void OnAdFail()
	{
		if (this.AdFailEvent != null)
		{
			this.AdFailEvent();
		}
	}

	private void OnEndOfAd()
	{
		if (this.EndOfAdEvent != null)
		{
			this.EndOfAdEvent();
		}
	}

	/// <summary>
	/// Starting this coroutine runs it only up to the yield, so the event fires after ShowAd has
	/// already returned its result to the caller.
	/// </summary>
	private IEnumerator WaitBeforeAdFail()
	{
		yield return new WaitForEndOfFrame();
		this.OnAdFail();
		yield break;
	}

	/// <summary>
	/// Touches are re-enabled before EndOfAdEvent, so handlers of that event run with input
	/// restored.
	/// </summary>
	private IEnumerator WaitBeforeEndOfAd()
	{
		yield return new WaitForEndOfFrame();
		this.OnTouchesEnable();
		this.OnEndOfAd();
		yield break;
	}

	/// <summary>
	/// The guard means repeated calls while a request is pending or an ad is cached report
	/// GetInterstitialRequestEvent only once.
	/// </summary>
	public void CacheInterstitial(string variant)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider : CacheInterstitial : isCachingInterstitial=" + this.isCachingInterstitial);
		}
		if (!this.isCachingInterstitial && !this.isInterstitialLoaded)
		{
			this.OnGetInterstitialRequestEvent("FB", variant);
			this.SetUpInterstitial();
			this.isCachingInterstitial = true;
		}
	}

	public bool IsInterstitialCached()
	{
		return this.isInterstitialLoaded;
	}

	public event AdActionString ClickOnBannerEvent;

	public event AdAction BannerHideEvent;

	public event AdAction BannerIsNotShownEvent;

	/// <summary>
	/// Returns true while a request is already in flight without starting another; the position is
	/// recorded only by the call that starts the request.
	/// </summary>
	public bool ShowBanner(BannerPosition bannerPosition)
	{
		// After a failed load at 100 s of real time with bannerDelay 30, calls return false until
		// 130 s. lastNoFillBanner stays 0 until the first failure, so the check is skipped before
		// then.
		if (this.lastNoFillBanner > 0f && Time.realtimeSinceStartup - this.lastNoFillBanner < this.bannerDelay)
		{
			return false;
		}
		if (!this.isInitialized || this.isBannerVisible)
		{
			return false;
		}
		if (!this.tryShowBanner)
		{
			this.bannerPosition = bannerPosition;
			this.tryShowBanner = true;
			this.SetUpBanner();
		}
		return true;
	}

	/// <summary>
	/// A loaded banner is disposed at once and BannerHideEvent follows at frame end. While a load
	/// is still pending, only bannerShouldBeDestroyed is set, so the load or impression callback
	/// disposes the banner later; that path returns false.
	/// </summary>
	public bool HideBanner()
	{
		if (this.bannerDidActualyShoved)
		{
			this.bannerAd.Dispose();
			this.isBannerVisible = false;
			this.bannerDidActualyShoved = false;
			base.StartCoroutine(this.WaitBeforeHideBanner());
			return true;
		}
		if (this.tryShowBanner)
		{
			this.bannerShouldBeDestroyed = true;
			return false;
		}
		return false;
	}

	public bool IsBannerShowed
	{
		get
		{
			return this.isBannerVisible;
		}
	}

	public bool IsBannerEnable
	{
		get
		{
			return this.isBannerEnable;
		}
		set
		{
			this.isBannerEnable = value;
		}
	}

	private void OnClickOnBanner(string providerTag)
	{
		if (this.ClickOnBannerEvent != null)
		{
			this.ClickOnBannerEvent(providerTag);
		}
	}

	private void OnBannerHide()
	{
		if (this.BannerHideEvent != null)
		{
			this.BannerHideEvent();
		}
	}

	private void OnBannerIsNotShownEvent()
	{
		if (this.BannerIsNotShownEvent != null)
		{
			this.BannerIsNotShownEvent();
		}
	}

	private IEnumerator WaitBeforeHideBanner()
	{
		yield return new WaitForEndOfFrame();
		this.OnBannerHide();
		yield break;
	}

	private IEnumerator WaitBeforeFailBanner()
	{
		yield return new WaitForEndOfFrame();
		this.OnBannerIsNotShownEvent();
		yield break;
	}

	private void SetUpInterstitial()
	{
	}

	/// <summary>
	/// Builds a new AdView for each request, registers it on this GameObject and wires its
	/// callbacks before loading.
	/// </summary>
	private void SetUpBanner()
	{
		// Diagonal in inches is pixels divided by dpi. For 1080x1920 at 420 dpi, sqrt(1080²+1920²)
		// ≈ 2203 px / 420 ≈ 5.2 in, which gives the 50-high banner; screens over 6.5 in get the
		// 90-high one. If Screen.dpi reports 0, the float division yields infinity and the 90 size
		// is chosen.
		float screenDiagonalInches = Mathf.Sqrt((float)(Screen.height * Screen.height + Screen.width * Screen.width)) / Screen.dpi;
		AdSize adSize = (screenDiagonalInches > 6.5f) ? AdSize.BANNER_HEIGHT_90 : AdSize.BANNER_HEIGHT_50;
		this.bannerAd = new AdView(this.bannerPlacementID, adSize);
		this.bannerAd.Register(base.gameObject);
		this.bannerAd.AdViewDidLoad = delegate()
		{
			if (PM.Utils.PMLogger.DEBUG)
			{
				Debug.Log("FAN: Ad view loaded.");
			}
			// The banner is marked as shown and the refresh timer starts before the check for a
			// hide that arrived during loading.
			this.bannerDidActualyShoved = true;
			base.StartCoroutine(this.RefreshBanner());
			// HideBanner was called while loading, so the banner is disposed immediately and
			// reported as hidden, and all banner flags are reset.
			if (this.bannerShouldBeDestroyed)
			{
				this.bannerAd.Dispose();
				this.bannerShouldBeDestroyed = false;
				this.bannerDidActualyShoved = false;
				this.isBannerVisible = false;
				this.tryShowBanner = false;
				base.StartCoroutine(this.WaitBeforeHideBanner());
				return;
			}
			if (!this.tryShowBanner && !this.bannerDidActualyShoved && !this.isBannerVisible)
			{
				this.bannerAd.Dispose();
				return;
			}
			// Clearing tryShowBanner lets a later ShowBanner start a new request once
			// isBannerVisible is cleared again.
			this.tryShowBanner = false;
			this.isBannerVisible = true;
		};
		this.bannerAd.AdViewDidFailWithError = delegate(string error)
		{
			// Every failure stamps the no-fill time, even with no show pending, which starts the
			// bannerDelay back-off in ShowBanner.
			this.lastNoFillBanner = Time.realtimeSinceStartup;
			// Only a pending show is disposed and reported as BannerIsNotShownEvent; other
			// failures change nothing but the timestamp.
			if (this.tryShowBanner)
			{
				this.bannerAd.Dispose();
				this.tryShowBanner = false;
				this.bannerShouldBeDestroyed = false;
				if (PM.Utils.PMLogger.DEBUG)
				{
					Debug.Log("FAN: Ad view failed to load with error: " + error);
				}
				this.isBannerVisible = false;
				base.StartCoroutine(this.WaitBeforeFailBanner());
			}
		};
		this.bannerAd.AdViewWillLogImpression = delegate()
		{
			if (PM.Utils.PMLogger.DEBUG)
			{
				Debug.Log("FAN: Ad view logged impression.");
			}
			// Repeats the load callback's decision: a pending hide disposes the banner and reports
			// it hidden, otherwise the banner is marked shown and another refresh timer starts.
			if (this.bannerShouldBeDestroyed || (!this.tryShowBanner && !this.bannerDidActualyShoved && !this.isBannerVisible))
			{
				this.bannerAd.Dispose();
				this.bannerShouldBeDestroyed = false;
				this.bannerDidActualyShoved = false;
				this.isBannerVisible = false;
				base.StartCoroutine(this.WaitBeforeHideBanner());
			}
			else
			{
				this.bannerDidActualyShoved = true;
				base.StartCoroutine(this.RefreshBanner());
			}
			this.tryShowBanner = false;
		};
		this.bannerAd.AdViewDidClick = delegate()
		{
			if (PM.Utils.PMLogger.DEBUG)
			{
				Debug.Log("FAN: Ad view clicked.");
			}
			this.OnClickOnBanner("FB");
		};
		// LoadAd is requested only after Initialize succeeded; ShowBanner already refuses to get
		// here before that.
		if (this.isInitialized)
		{
			this.bannerAd.LoadAd();
		}
	}

	public event AdAction TouchesEnableEvent;

	public event AdAction TouchesDisableEvent;

	private void OnTouchesEnable()
	{
	}

	private void OnTouchesDisable()
	{
	}

	public event AdActionString InterstitialCachedSuccessfulEvent;

	public event AdActionString InterstitialCachedFailEvent;

	public event AdActionString InterstitialClickedEvent;

	public event AdActionString InterstitialDisplayEvent;

	public event AdActionDoubleString GetInterstitialRequestEvent;

	private void OnGetInterstitialRequestEvent(string providerTag, string variant)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting GetInterstitialRequestEvent for: " + providerTag);
		}
		if (this.GetInterstitialRequestEvent != null)
		{
			this.GetInterstitialRequestEvent(providerTag, variant);
		}
	}

	private void OnInterstitialCachedSuccessfulEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnInterstitialCachedSuccessfulEvent for: " + providerTag);
		}
		if (this.InterstitialCachedSuccessfulEvent != null)
		{
			this.InterstitialCachedSuccessfulEvent(providerTag);
		}
	}

	private void OnInterstitialCachedFailEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnInterstitialCachedFailEvent for: " + providerTag);
		}
		if (this.InterstitialCachedFailEvent != null)
		{
			this.InterstitialCachedFailEvent(providerTag);
		}
	}

	private void OnInterstitialClickedEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnInterstitialClickedEvent for: " + providerTag);
		}
		if (this.InterstitialClickedEvent != null)
		{
			this.InterstitialClickedEvent(providerTag);
		}
	}

	private void OnInterstitialDisplayEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnInterstitialDisplayEvent for: " + providerTag);
		}
		if (this.InterstitialDisplayEvent != null)
		{
			this.InterstitialDisplayEvent(providerTag);
		}
	}

	/// <summary>
	/// Reports caching success to VideoCachedSuccessfulEvent; the placement argument is only
	/// logged.
	/// </summary>
	public void VideoDidLoad(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoDidLoad :: " + placement);
		}
		this.OnVideoCachedSuccessfulEvent("FB");
	}

	/// <summary>
	/// Completion only records the reward; the outcome is reported when the close callback arrives.
	/// </summary>
	public void VideoDidComplete(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoDidComplete :: " + placement);
		}
		this.isVideoShowed = false;
        wasRewarded = true;
	}

	/// <summary>
	/// Chooses success or cancel by whether completion was seen before close, then resets
	/// wasRewarded so the next video starts unrewarded.
	/// </summary>
	public void VideoDidClose(string placement)
	{
	    if (wasRewarded)
	    {
            base.StartCoroutine(this.WaitBeforeWatchingSuccess());
	    }
	    else
	    {
            base.StartCoroutine(this.WaitBeforeCancelWatching());
	    }
	    isVideoShowed = false;
	    wasRewarded = false;
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoDidClose :: " + placement);
		}
	}

	public void VideoWillClose(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoWillClose :: " + placement);
		}
	}

	/// <summary>
	/// A failure counts as a watch failure if a video is marked as showing, and as a caching
	/// failure otherwise; either way the reward flag is cleared.
	/// </summary>
	public void VideoDidFail(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoDidFail :: " + placement);
		}
	    wasRewarded = false;
		if (this.isVideoShowed)
		{
			this.isVideoShowed = false;
			this.OnFailWhileWathchingVideo();
		}
		else
		{
			this.OnVideoCachedFailEvent("FB");
		}
	}

	public void VideoDidClick(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoDidClick :: " + placement);
		}
		this.OnVideoClickEvent("FB");
	}

	public void VideoWillLogImpression(string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: VideoWillLogImpression :: " + placement);
		}
		this.OnVideoDisplayEvent("FB");
	}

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
	}

	private void OnFailWhileWathchingVideo()
	{
		if (this.FailWhileWathchingVideoEvent != null)
		{
			this.FailWhileWathchingVideoEvent();
		}
	}

	public PMVideoAvailability Availability
	{
		get
		{
			return PMVideoAvailability.after_cache;
		}
	}

	/// <summary>
	/// The parameterless overloads forward to the placement overloads with the video id chosen in
	/// Initialize.
	/// </summary>
	public bool IsVideoAvailable()
	{
		return this.IsVideoAvailable(this.videoId);
	}

	public void CacheVideo(string variant)
	{
		this.CacheVideo(variant, this.videoId);
	}

	public void ShowVideoForCoin(string variant)
	{
		this.ShowVideoForCoin(variant, this.videoId);
	}

	public bool IsVideoEnable
	{
		get
		{
			return this.isVideoEnable;
		}
		set
		{
			this.isVideoEnable = value;
		}
	}

	/// <summary>
	/// Like the other WaitBefore coroutines, this defers the event to frame end so handlers run
	/// after the callback that started it has finished.
	/// </summary>
	private IEnumerator WaitBeforeCancelWatching()
	{
		yield return new WaitForEndOfFrame();
		OnVideoWatchingCaneceled();
		yield break;
	}

	private IEnumerator WaitBeforeWatchingSuccess()
	{
		yield return new WaitForEndOfFrame();
		this.OnVideoWatchedWithSuccess(1);
		yield break;
	}

	private IEnumerator WaitBeforeFailWatching()
	{
		yield return new WaitForEndOfFrame();
		this.OnFailWhileWathchingVideo();
		yield break;
	}

	public event AdActionString VideoCachedSuccessfulEvent;

	public event AdActionString VideoCachedFailEvent;

	public event AdActionString VideoClickEvent;

	public event AdActionString VideoDisplayEvent;

	public event AdActionDoubleString GetVideoRequestEvent;

	protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);
		}
		if (this.GetVideoRequestEvent != null)
		{
			this.GetVideoRequestEvent(providerTag, variant);
		}
	}

	protected void OnVideoCachedSuccessfulEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);
		}
		if (this.VideoCachedSuccessfulEvent != null)
		{
			this.VideoCachedSuccessfulEvent(providerTag);
		}
	}

	protected void OnVideoCachedFailEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);
		}
		if (this.VideoCachedFailEvent != null)
		{
			this.VideoCachedFailEvent(providerTag);
		}
	}

	protected void OnVideoClickEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);
		}
		if (this.VideoClickEvent != null)
		{
			this.VideoClickEvent(providerTag);
		}
	}

	protected void OnVideoDisplayEvent(string providerTag)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);
		}
		if (this.VideoDisplayEvent != null)
		{
			this.VideoDisplayEvent(providerTag);
		}
	}

	public bool IsVideoAvailable(string placement)
	{
	    return false;
	}

	public void CacheVideo(string variant, string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: CacheVideo :: " + placement);
		}
	}

	public void ShowVideoForCoin(string variant, string placement)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("FANProvider :: ShowVideoForCoin :: " + placement);
		}
	}

    /// <summary>
    /// Provider, banner and video enable flags are only stored and returned here.
    /// </summary>
    private bool isProviderEnable = true;
	private bool isInitialized;
	private string interstitialPlacementID = string.Empty;
	private bool isBannerEnable = true;
	private string bannerPlacementID = string.Empty;
	/// <summary>
	/// Seconds of real time during which new requests are refused after a no-fill; both default to
	/// 30 and can be overridden by remote parameters.
	/// </summary>
	private float InterstitialDelay = 30f;
	private float bannerDelay = 30f;
	private bool isVideoShowed;
	private bool isInterstitialLoaded;
	private bool isAdShowed;
	private string videoId = string.Empty;
	private bool isVideoEnable = true;
	private bool isBannerVisible;
	private AdView bannerAd;
	private BannerPosition bannerPosition;
	/// <summary>
	/// True from the request ShowBanner starts until the load, impression or error callback clears
	/// it; it blocks duplicate requests.
	/// </summary>
	private bool tryShowBanner;
	/// <summary>
	/// Real-time timestamps of the last no-fill; 0 means none recorded.
	/// </summary>
	private float lastNoFillInterestitial;
	private float lastNoFillBanner;
	private bool isCachingInterstitial;
	/// <summary>
	/// Set by the load or impression callback; HideBanner and RefreshBanner dispose the AdView only
	/// while it is set.
	/// </summary>
	private bool bannerDidActualyShoved;
	/// <summary>
	/// A hide requested while loading; the load and impression callbacks honour it and clear it.
	/// </summary>
	private bool bannerShouldBeDestroyed;
	private int semafor;
    /// <summary>
    /// Set by VideoDidComplete, read and cleared by VideoDidClose, and cleared by VideoDidFail.
    /// </summary>
    private bool wasRewarded;
}
