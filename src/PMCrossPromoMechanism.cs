/*
 * Runs a single Unity object that loads a JSON cross-promotion config and serves interstitials,
 * banners, screen ads and videos from the campaigns in that config. StartCrossPromoMechanism
 * creates the object and calls Initialize, which builds the display object, wires its events and
 * starts GetConfig; ParseCrossPromoConfig then fills the campaigns and the static keyword readers
 * and raises the init events. Show and Cache calls ask a campaign for its next app, fetch the
 * creative image in the DownloadCreative coroutine, and route the result either into cachedTexture
 * or straight to the display object. Results go out through per-location events. The static flags
 * firstInterstitialOn and cancelFail coordinate the startup ad across these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PM.Utils;
using UnityEngine;
using PM.iOS;

public class PMCrossPromoMechanism : MonoBehaviour
{
	/// <summary>
	/// Instance events report ad outcomes, each carrying a location (campaign name) string. Each
	/// On* raiser below checks for a subscriber first, because invoking an event with no
	/// subscribers throws.
	/// </summary>
	public event AdAction<string> VideoFinnishedEvent;

	public event AdAction<string> VideoFailEvent;

	public event AdAction<string> VideoCacheFinnishedEvent;

	public event AdAction<string> VideoCacheFailEvent;

	public event AdAction<string> interstitialVideoCacheFailEvent;

	public event AdAction<string> InterstitialFinnishedEvent;

	public event AdAction<string> InterstitialFailEvent;

	public event AdAction<string> InterstitialCacheFinnishedEvent;

	public event AdAction<string> InterstitialCacheFailEvent;

	public event AdActionString VideoCacheSucces;

	public event AdActionString interstitialVideoCacheSucces;

	public event AdAction<string> ScreenAdFinnishedEvent;

	public event AdAction<string> ScreenAdFailEvent;

	public event AdAction<string> ScreenAdHideEvent;

	public event AdAction<string> BannerFinnishedEvent;

	public event AdAction<string> BannerFailEvent;

	public event AdAction<string> BannerClickedEvent;

	public event AdAction<string> BannerHideEvent;

	public event AdAction<string> BannerCacheFinnishedEvent;

	public event AdAction<string> BannerCacheFailEvent;

	/// <summary>
	/// Static, so it can be subscribed without an instance. InitFirstAd raises it just before it
	/// requests the startup interstitial.
	/// </summary>
	public static event AdAction InterstitialWillShowEvent;

	public event AdAction CrossPromoInitSuccessEvent;

	public event AdAction CrossPromoAfterInitEvent;

	public event AdAction TouchesDisableEvent;

	/// <summary>
	/// Static event that receives the "configOverride" object from a parsed config, but only when
	/// PluginManager reports it is ready.
	/// </summary>
	public static event AdAction<Dictionary<string, object>> ConfigUpdateEvent;

	private void OnConfigUpdate(Dictionary<string, object> diff)
	{
		if (PMCrossPromoMechanism.ConfigUpdateEvent != null)
		{
			PMCrossPromoMechanism.ConfigUpdateEvent(diff);
		}
	}

	private void OnTouchesDisable()
	{
		if (this.TouchesDisableEvent != null)
		{
			this.TouchesDisableEvent();
		}
	}

	private static void OnInterstitialWillShow()
	{
		if (PMCrossPromoMechanism.InterstitialWillShowEvent != null)
		{
			PMCrossPromoMechanism.InterstitialWillShowEvent();
		}
	}

	private void OnCrossPromoAfterInit()
	{
		if (this.CrossPromoAfterInitEvent != null)
		{
			this.CrossPromoAfterInitEvent();
		}
	}

	private void OnScreenAdFinnished(string location)
	{
		if (this.ScreenAdFinnishedEvent != null)
		{
			this.ScreenAdFinnishedEvent(location);
		}
	}

	private void OnScreenAdHide(string location)
	{
		if (this.ScreenAdHideEvent != null)
		{
			this.ScreenAdHideEvent(location);
		}
	}

	/// <summary>
	/// Unlike the other raisers, this one also logs in debug builds, because it is reached from
	/// several paths: a missing app, a download failure and a failure reported by the display
	/// object.
	/// </summary>
	private void OnScreenAdFail(string location)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: OnScreenAdFail");
		}
		if (this.ScreenAdFailEvent != null)
		{
			this.ScreenAdFailEvent(location);
		}
	}

	private void OnVideoCacheFail(string location)
	{
		if (this.VideoCacheFailEvent != null)
		{
			this.VideoCacheFailEvent(location);
		}
	}

	private void OnInterstitialVideoCacheFail(string location)
	{
		if (this.interstitialVideoCacheFailEvent != null)
		{
			this.interstitialVideoCacheFailEvent(location);
		}
	}

	private void OnInterstitialFinnished(string location)
	{
		if (this.InterstitialFinnishedEvent != null)
		{
			this.InterstitialFinnishedEvent(location);
		}
	}

	private void OnInterstitialFail(string location)
	{
		if (this.InterstitialFailEvent != null)
		{
			this.InterstitialFailEvent(location);
		}
	}

	private void OnInterstitialCacheFinnished(string location)
	{
		if (this.InterstitialCacheFinnishedEvent != null)
		{
			this.InterstitialCacheFinnishedEvent(location);
		}
	}

	private void OnInterstitialCacheFail(string location)
	{
		if (this.InterstitialCacheFailEvent != null)
		{
			this.InterstitialCacheFailEvent(location);
		}
	}

	private void OnBannerFinnished(string location)
	{
		if (this.BannerFinnishedEvent != null)
		{
			this.BannerFinnishedEvent(location);
		}
	}

	private void OnBannerHide(string location)
	{
		if (this.BannerHideEvent != null)
		{
			this.BannerHideEvent(location);
		}
	}

	private void OnBannerClicked(string location)
	{
		if (this.BannerClickedEvent != null)
		{
			this.BannerClickedEvent(location);
		}
	}

	private void OnBannerFail(string location)
	{
		if (this.BannerFailEvent != null)
		{
			this.BannerFailEvent(location);
		}
	}

	private void OnBannerCacheFinnished(string location)
	{
		if (this.BannerCacheFinnishedEvent != null)
		{
			this.BannerCacheFinnishedEvent(location);
		}
	}

	private void OnBannerCacheFail(string location)
	{
		if (this.BannerCacheFailEvent != null)
		{
			this.BannerCacheFailEvent(location);
		}
	}

	/// <summary>
	/// A config loaded by Initialize only raises the success event. Only a config reloaded through
	/// RefreshConfig (initialConfig false) goes on to try the startup ad. If the registered-app
	/// info is not ready yet, that attempt is deferred to a one-shot handler.
	/// </summary>
	private void OnCrossPromoInitSuccess(bool initialConfig)
	{
		if (this.CrossPromoInitSuccessEvent != null)
		{
			this.CrossPromoInitSuccessEvent();
		}
		if (!initialConfig)
		{
			if (PMIOSApplicationInfo.RegisteredAppsUpdated)
			{
				this.CrossPromoFirstAdAfterParse();
			}
			else
			{
				PMIOSApplicationInfo.RegisteredAppsUpdatedEvent += this.ShowFirstCrossPromoWhenApplicationInfoIsReady;
			}
		}
	}

	/// <summary>
	/// Unsubscribes itself before showing, so a later registered-apps update cannot trigger the
	/// startup ad a second time.
	/// </summary>
	private void ShowFirstCrossPromoWhenApplicationInfoIsReady()
	{
		PMIOSApplicationInfo.RegisteredAppsUpdatedEvent -= this.ShowFirstCrossPromoWhenApplicationInfoIsReady;
		this.CrossPromoFirstAdAfterParse();
	}

	/// <summary>
	/// ParseCrossPromoConfig replaces the interstitial, video and banner readers whenever the
	/// config has the matching key. Until then they stay null, so callers must handle null.
	/// </summary>
	public static AdSequenceReader InterstitialKeywordsSequence
	{
		get
		{
			return PMCrossPromoMechanism.interstitialKeywordsSequence;
		}
	}

	public static AdSequenceReader VideoKeywordsSequence
	{
		get
		{
			return PMCrossPromoMechanism.videoKeywordsSequence;
		}
	}

	public static AdSequenceReader InterstitialVideoKeywordsSequence
	{
		get
		{
			return PMCrossPromoMechanism.interstitialVideoKeywordsSequence;
		}
	}

	public static AdSequenceReader BannerKeywordsSequence
	{
		get
		{
			return PMCrossPromoMechanism.bannerKeywordsSequence;
		}
	}

	/// <summary>
	/// Write-only switch set from outside. InitFirstAd shows the startup ad only once it is true,
	/// and only then clears isFirstInit.
	/// </summary>
	public static bool AfterFirstConfig
	{
		set
		{
			PMCrossPromoMechanism.afterFirstConfig = value;
		}
	}

	/// <summary>
	/// Read-once flag. After a failed startup interstitial sets cancelFail, the first read returns
	/// true and resets it, and a second read returns false. It lets a single caller tell that the
	/// fail came from the startup ad.
	/// </summary>
	public static bool CancelFail
	{
		get
		{
			if (PMCrossPromoMechanism.cancelFail)
			{
				PMCrossPromoMechanism.cancelFail = false;
				return true;
			}
			return false;
		}
	}

	public static PMCrossPromoMechanism Instance
	{
		get
		{
			return PMCrossPromoMechanism.instance;
		}
	}

	/// <summary>
	/// True from the moment InitFirstAd requests the startup interstitial until that ad is clicked,
	/// closed or fails, or until FirstVideoWatched is called.
	/// </summary>
	public static bool FirstInterstitialOn
	{
		get
		{
			return PMCrossPromoMechanism.firstInterstitialOn;
		}
	}

	public static void FirstVideoWatched()
	{
		PMCrossPromoMechanism.firstInterstitialOn = false;
	}

	public static bool ExistsInstance
	{
		get
		{
			return PMCrossPromoMechanism.instance != null;
		}
	}

	/// <summary>
	/// False when no instance exists, and also while a config is loading. It turns true after a
	/// parse, a failed download, or the no-URL path in WaitBeforeInitFail. RefreshConfigWhenReady
	/// sets it back to false for the reload.
	/// </summary>
	public static bool IsAfterInitialization
	{
		get
		{
			return !(PMCrossPromoMechanism.instance == null) && PMCrossPromoMechanism.instance.afterInitialization;
		}
	}

	/// <summary>
	/// Creates the singleton at most once; later calls do nothing. The GameObject constructor adds
	/// the component at creation, and GetComponent fetches that instance.
	/// </summary>
	public static void StartCrossPromoMechanism(Transform parent)
	{
		if (PMCrossPromoMechanism.instance == null)
		{
			GameObject gameObject = new GameObject("PMCPMechanism", new Type[]
			{
				typeof(PMCrossPromoMechanism)
			});
			PMCrossPromoMechanism.instance = (PMCrossPromoMechanism)gameObject.GetComponent(typeof(PMCrossPromoMechanism));
			PMCrossPromoMechanism.instance.Initialize(parent, true);
		}
	}

	/// <summary>
	/// Resolves the config URL: the value saved in PlayerPrefs under "PM_CP_CONF" is used when
	/// present. Otherwise a built-in URL is used and saved, so later launches read it back from
	/// PlayerPrefs. It then delegates to the string overload.
	/// </summary>
	public void Initialize(Transform parent, bool isOnStart = false)
	{
		// Stamps the refresh time before loading; GetConfig stamps it again after every download
		// attempt.
		PMCrossPromoMechanism.lastRefreshTime = DateTime.Now;
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("Start PM Cross Promo Mechanism Initialization without Config");
		}
		GameObject adsManagerObject = new GameObject("CrossPromoAdsManager");
		string configUrl = PlayerPrefs.GetString("PM_CP_CONF", null);
		adsManagerObject.transform.parent = parent;
		if (string.IsNullOrEmpty(configUrl))
		{
			configUrl = "http://cdn.promoconfig.example/CrossPromo/Deploy/android_all.json";
			if (configUrl != string.Empty)
			{
				PlayerPrefs.SetString("PM_CP_CONF", configUrl);
			}
		}
		this.Initialize(parent, configUrl);
	}

	/// <summary>
	/// Saves the new URL for future launches. If initialization is finished it reloads at once;
	/// otherwise it waits for the after-init event of the singleton. Null or empty input changes
	/// nothing.
	/// </summary>
	public void RefreshConfig(string crossPromoConfig)
	{
		if (!string.IsNullOrEmpty(crossPromoConfig))
		{
			PlayerPrefs.SetString("PM_CP_CONF", crossPromoConfig);
			if (PMCrossPromoMechanism.IsAfterInitialization)
			{
				this.RefreshConfigWhenReady();
			}
			else
			{
				PMCrossPromoMechanism.instance.CrossPromoAfterInitEvent += this.RefreshConfigWhenReady;
			}
		}
	}

	private void CrossPromoFirstAdAfterParse()
	{
		this.InitFirstAd(false);
	}

	/// <summary>
	/// Tries the one startup ad. Every gate must pass: first init, start-on flag not "FALSE", no
	/// ads blocked after an in-app purchase, blockAllAds false, game state not gameplay, and the
	/// start count at or above the configured start. After that the app must not be in review and
	/// the first config must be loaded. The ad is a video if "PM_CP_START_IS_VIDEO" is "TRUE",
	/// otherwise an interstitial.
	/// </summary>
	public void InitFirstAd(bool blockAllAds)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log(string.Concat(new object[]
			{
				"PMCrossPromoMechanism InitFirstAd isInReview=",
				PluginManager.IsInReview(),
				" afterFirstConfig=",
				PMCrossPromoMechanism.afterFirstConfig,
				" isFirstInit=",
				this.isFirstInit,
				"  PM_CP_START_ON=",
				PlayerPrefs.GetString("PM_CP_START_ON", "TRUE"),
				" BLOCK_AFTER_INAPP=",
				PlayerPrefs.GetInt("PM_BLOCK_ADS_AFTER_INAPP")
			}));
		}
		// With neither start key saved, the defaults give 1 >= 0 and this gate passes. With 2
		// starts saved and an after-which-start of 3, 2 >= 3 fails and no startup ad is shown.
		if (this.isFirstInit && PlayerPrefs.GetString("PM_CP_START_ON", "TRUE") != "FALSE" && PlayerPrefs.GetInt("PM_BLOCK_ADS_AFTER_INAPP", 0) != 1 && !blockAllAds && PluginManager.GetGameState() != PMGameState.gameplay && PlayerPrefs.GetInt("PM_NUMBER_OF_STARTS", 1) >= PlayerPrefs.GetInt("PM_CP_AFTER_WHICH_START", 0))
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("PMCrossPromoMechanism OnCrossPromoInitSuccess FIRST Interstitial");
			}
			if (!PluginManager.IsInReview())
			{
				if (PMCrossPromoMechanism.afterFirstConfig)
				{
					if (PlayerPrefs.GetString("PM_CP_START_IS_VIDEO", "FALSE") == "TRUE")
					{
						this.ShowVideoOnStart("DEFAULT");
					}
					else
					{
						// The will-show event and firstInterstitialOn are both set before
						// ShowInterstitial, because its failure and first-resource paths read the
						// flag. Passing isFirstAd true makes it skip any cached texture.
						PMCrossPromoMechanism.OnInterstitialWillShow();
						PMCrossPromoMechanism.firstInterstitialOn = true;
						this.ShowInterstitial("DEFAULT", true);
					}
				}
				else if (PMLogger.DEBUG)
				{
					PMLogger.Log("PMCrossPromoMechanism, first config is still not loaded.");
				}
			}
		}
		// isFirstInit is cleared only after the first config, so calls made earlier do not use up
		// the single startup attempt.
		if (PMCrossPromoMechanism.afterFirstConfig)
		{
			this.isFirstInit = false;
		}
	}

	/// <summary>
	/// Used both as an event handler and as a direct call; when called directly the unsubscribe has
	/// no effect. It reloads with initialConfig false, so a successful parse leads into the
	/// startup-ad path.
	/// </summary>
	private void RefreshConfigWhenReady()
	{
		string configUrl = PlayerPrefs.GetString("PM_CP_CONF");
		PMCrossPromoMechanism.instance.CrossPromoAfterInitEvent -= this.RefreshConfigWhenReady;
		this.afterInitialization = false;
		base.StartCoroutine(this.GetConfig(configUrl, false));
	}

	/// <summary>
	/// Sets up the display side and starts the config load. Without a URL it still raises the
	/// after-init event, through WaitBeforeInitFail, so waiting callers are not left hanging.
	/// </summary>
	public void Initialize(Transform parent, string crossPromoConfig)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("Start PM Cross Promo Mechanism Initialization");
		}
		if (parent != null)
		{
			base.transform.parent = parent;
		}
		// Adds a drag observer for a camera with a specific name. The FindObjectOfType check skips
		// creating one when an existing observer is found, including one created by an earlier
		// pass of this loop.
		foreach (Camera camera in UnityEngine.Camera.allCameras)
		{
			if (camera.name == "ValvitixCamera")
			{
				if (UnityEngine.Object.FindObjectOfType(typeof(DragObserverPMGUI)) == null)
				{
					GameObject dragObserverObject = new GameObject("DragObserverPMGUI", new Type[]
					{
						typeof(DragObserverPMGUI)
					});
					dragObserverObject.transform.parent = base.transform.parent;
					DragObserverPMGUI dragObserverPMGUI = (DragObserverPMGUI)dragObserverObject.GetComponent(typeof(DragObserverPMGUI));
					dragObserverPMGUI.Cam = camera;
					dragObserverPMGUI.LayerMask = int.MinValue;
				}
			}
		}
		// Fresh dictionaries replace any campaigns and cached entries from an earlier Initialize
		// call.
		this.campaigns = new Dictionary<string, PMCrossPromoCampaign>();
		this.cachedTexture = new Dictionary<string, PMPair<PMCrossPromoCreative, Texture2D>>();
		GameObject crossPromoInstance = UnityEngine.Object.Instantiate(Resources.Load("PluginManager/CrossPromo/CrossPromo")) as GameObject;
		crossPromoInstance.transform.parent = base.transform;
		this.crossPromoObj = (PMCrossPromoObject)crossPromoInstance.GetComponent(typeof(PMCrossPromoObject));
		// The prefab instance is kept inactive and then initialized. SetCrossPromoObjEvents must
		// follow, so that click, close, fail and hide reports reach the handlers below.
		this.crossPromoObj.gameObject.SetActive(false);
		this.crossPromoObj.Initialize();
		this.SetCrossPromoObjEvents();
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("CrossPromoConfig=" + crossPromoConfig);
		}
		if (!string.IsNullOrEmpty(crossPromoConfig))
		{
			base.StartCoroutine(this.GetConfig(crossPromoConfig, true));
		}
		else
		{
			base.StartCoroutine(this.WaitBeforeInitFail());
		}
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("End PM Cross Promo Mechanism Initialization");
		}
	}

	/// <summary>
	/// Waits until the end of the frame, so subscribers that attach later in the same frame as
	/// Initialize still receive the after-init event.
	/// </summary>
	private IEnumerator WaitBeforeInitFail()
	{
		yield return new WaitForEndOfFrame();
		this.afterInitialization = true;
		this.OnCrossPromoAfterInit();
		yield break;
	}

	private void SetCrossPromoObjEvents()
	{
		this.crossPromoObj.InterstitialClickEvent += this.OnCrossPromoObjClicked;
		this.crossPromoObj.InterstitialCloseEvent += this.OnCrossPromoObjClosed;
		this.crossPromoObj.InterstitialFailEvent += this.OnCrossPromoObjFail;
		this.crossPromoObj.BannerClickEvent += this.OnCrossPromoBannerClicked;
		this.crossPromoObj.BannerCloseEvent += this.OnCrossPromoBannerClosed;
		this.crossPromoObj.BannerFailEvent += this.OnCrossPromoBannerFail;
		this.crossPromoObj.BannerHideEvent += this.OnCrossPromoBannerHide;
		this.crossPromoObj.ScreenAdClickEvent += this.OnCrossPromoScreenAdClicked;
		this.crossPromoObj.ScreenAdFailEvent += this.OnCrossPromoScreenAdFail;
		this.crossPromoObj.ScreenAdHideEvent += this.OnCrossPromoScreenAdHide;
	}

	/// <summary>
	/// A click counts as a finished interstitial. It records the click on the campaign, drops the
	/// cached entry so the next show picks again, and ends the startup-ad state.
	/// </summary>
	private void OnCrossPromoObjClicked(string location, PMCrossPromoApplication app)
	{
		if (this.campaigns.ContainsKey(location))
		{
			this.campaigns[location].CrossPromoWasClicked(app);
		}
		if (this.cachedTexture.ContainsKey(location))
		{
			this.cachedTexture.Remove(location);
		}
		PMCrossPromoMechanism.firstInterstitialOn = false;
		this.OnInterstitialFinnished(location);
	}

	private void OnCrossPromoObjClosed(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location))
		{
			this.cachedTexture.Remove(location);
		}
		PMCrossPromoMechanism.firstInterstitialOn = false;
		this.OnInterstitialFinnished(location);
	}

	/// <summary>
	/// If the failed ad was the startup interstitial, it sets cancelFail before raising the fail
	/// event, so the next CancelFail read returns true.
	/// </summary>
	private void OnCrossPromoObjFail(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location))
		{
			this.cachedTexture.Remove(location);
		}
		if (PMCrossPromoMechanism.firstInterstitialOn)
		{
			PMCrossPromoMechanism.cancelFail = true;
		}
		PMCrossPromoMechanism.firstInterstitialOn = false;
		this.OnInterstitialFail(location);
	}

	/// <summary>
	/// After a click, it passes the clicked app to the campaign's banner picker to load a
	/// replacement banner. The reload path does not raise a fail event if nothing is available.
	/// </summary>
	private void OnCrossPromoBannerClicked(string location, PMCrossPromoApplication app)
	{
		if (this.campaigns.ContainsKey(location))
		{
			this.campaigns[location].CrossPromoWasClicked(app);
		}
		if (this.cachedTexture.ContainsKey(location + "_B"))
		{
			this.cachedTexture.Remove(location + "_B");
		}
		this.OnBannerClicked(location);
		this.ReloadBanner(location, app);
	}

	private void OnCrossPromoBannerClosed(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_B"))
		{
			this.cachedTexture.Remove(location + "_B");
		}
		this.OnBannerFinnished(location);
	}

	private void OnCrossPromoBannerFail(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_B"))
		{
			this.cachedTexture.Remove(location + "_B");
		}
		this.OnBannerFail(location);
	}

	private void OnCrossPromoBannerHide(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_B"))
		{
			this.cachedTexture.Remove(location + "_B");
		}
		this.OnBannerHide(location);
	}

	/// <summary>
	/// A screen-ad click raises no event of its own; it only records the click and drops any "_SA"
	/// cache entry.
	/// </summary>
	private void OnCrossPromoScreenAdClicked(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_SA"))
		{
			this.cachedTexture.Remove(location + "_SA");
		}
		if (this.campaigns.ContainsKey(location))
		{
			this.campaigns[location].CrossPromoWasClicked(app);
		}
	}

	private void OnCrossPromoScreenAdFail(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_SA"))
		{
			this.cachedTexture.Remove(location + "_SA");
		}
		this.OnScreenAdFail(location);
	}

	private void OnCrossPromoScreenAdHide(string location, PMCrossPromoApplication app)
	{
		if (this.cachedTexture.ContainsKey(location + "_SA"))
		{
			this.cachedTexture.Remove(location + "_SA");
		}
		this.OnScreenAdHide(location);
	}

	/// <summary>
	/// True only when the location has a campaign, a cached interstitial exists under the bare
	/// location key, and that campaign still allows the cached creative's app.
	/// </summary>
	public bool IsCachedInterstitial(string location)
	{
		return this.campaigns.ContainsKey(location) && (this.cachedTexture.ContainsKey(location) && this.campaigns[location].CanShowApp(this.cachedTexture[location].Key.App));
	}

	/// <summary>
	/// Order of outcomes: with no campaign, it fails at once. With a valid cache, it reports
	/// finished at once without downloading. Otherwise it tracks a request for the next app and
	/// downloads with onlyCache true. If the campaign has no next app, it fails.
	/// </summary>
	public void CacheInterstitial(string location, string variant)
	{
		if (!this.campaigns.ContainsKey(location))
		{
			this.OnInterstitialCacheFail(location);
			return;
		}
		if (this.cachedTexture.ContainsKey(location) && this.campaigns[location].CanShowApp(this.cachedTexture[location].Key.App))
		{
			this.OnInterstitialCacheFinnished(location);
			return;
		}
		PMCrossPromoApplication nextCrossPromo = this.campaigns[location].GetNextCrossPromo();
		if (nextCrossPromo != null)
		{
			PMCrossPromoCreative creative = nextCrossPromo.GetCreative();
			PMAdTracker.instance.TrackRequest("AA", PMAdType.interstitial, nextCrossPromo.appId, variant, creative.Id);
			base.StartCoroutine(this.DownloadCreative(creative, location, true, PMCrossPromoCreativeType.rect, false));
			return;
		}
		this.OnInterstitialCacheFail(location);
	}

	/// <summary>
	/// If the location has no campaign or no next app, it raises touches-disable, sets cancelFail
	/// when this was the startup ad, and raises the fail event. A valid cached texture is shown
	/// directly unless this is the startup ad. Otherwise the creative is loaded and shown when
	/// ready.
	/// </summary>
	public void ShowInterstitial(string location, bool isFirstAd = false)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: ShowInterstitial");
		}
		if (!this.campaigns.ContainsKey(location))
		{
			this.OnTouchesDisable();
			if (PMCrossPromoMechanism.firstInterstitialOn)
			{
				PMCrossPromoMechanism.cancelFail = true;
			}
			PMCrossPromoMechanism.firstInterstitialOn = false;
			this.OnInterstitialFail(location);
			return;
		}
		if (this.cachedTexture.ContainsKey(location) && this.campaigns[location].CanShowApp(this.cachedTexture[location].Key.App) && !isFirstAd)
		{
			this.ShowInterstitialWhenReady(this.cachedTexture[location].Key, location, this.cachedTexture[location].Value);
			return;
		}
		PMCrossPromoApplication nextCrossPromo = this.campaigns[location].GetNextCrossPromo();
		if (nextCrossPromo != null)
		{
			PMCrossPromoCreative creative = nextCrossPromo.GetCreative();
			PMAdTracker.instance.TrackRequest("AA", PMAdType.interstitial, nextCrossPromo.appId, PlatformPluginManager.LastAd.Variant, creative.Id);
			// For the startup ad, a texture stored earlier under "PMCPFirst_" plus the app id is
			// loaded through the resource manager instead of downloaded.
			// OnDownloadInterstitialSuccess stores that texture while firstInterstitialOn is set.
			if (PMCrossPromoMechanism.firstInterstitialOn && PMNewResourceManager.IsReourceExist("PMCPFirst_" + nextCrossPromo.appId))
			{
				// The creative and location are kept in fields for the asynchronous resource
				// callbacks. Each of the two callbacks removes both subscriptions, so only one
				// outcome is handled.
				this.firstCreative = creative;
				this.firstLocation = location;
				PMNewResourceManager.ResourceLoadedEvent += this.OnGetFirstRes;
				PMNewResourceManager.FailToLoadResourceEvent += this.OnFailToGetFirstRes;
				PMNewResourceManager.LoadResource("PMCPFirst_" + nextCrossPromo.appId, false);
				return;
			}
			base.StartCoroutine(this.DownloadCreative(creative, location, false, PMCrossPromoCreativeType.rect, false));
		}
		else
		{
			this.OnTouchesDisable();
			if (PMCrossPromoMechanism.firstInterstitialOn)
			{
				PMCrossPromoMechanism.cancelFail = true;
			}
			PMCrossPromoMechanism.firstInterstitialOn = false;
			this.OnInterstitialFail(location);
		}
	}

	/// <summary>
	/// Raises touches-disable, hands the texture to the display object, and records a display with
	/// the tracker.
	/// </summary>
	private void ShowInterstitialWhenReady(PMCrossPromoCreative creative, string location, Texture2D tex)
	{
		this.OnTouchesDisable();
		this.crossPromoObj.ShowInterstitial(creative, location, tex);
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: TrackDisplay interstitial appid=" + creative.App.appId + ", creativeID=" + creative.Id);
		}
		PMAdTracker.instance.TrackDisplay("AA", PMAdType.interstitial, creative.App.appId, PlatformPluginManager.LastAd.Variant, creative.Id);
	}

	private void ShowScreenAdWhenReady(PMCrossPromoCreative creative, string location, Texture2D tex)
	{
		this.crossPromoObj.ShowScreenAd(creative, location, tex);
	}

	/// <summary>
	/// Same rule as IsCachedInterstitial, but banners are cached under the location plus "_B".
	/// </summary>
	public bool IsCachedBanner(string location)
	{
		return this.campaigns.ContainsKey(location) && (this.cachedTexture.ContainsKey(location + "_B") && this.campaigns[location].CanShowApp(this.cachedTexture[location + "_B"].Key.App));
	}

	/// <summary>
	/// Mirrors CacheInterstitial for banners. Passing null asks the campaign for a banner app
	/// without excluding a previous one.
	/// </summary>
	public void CacheBanner(string location, string variant)
	{
		if (!this.campaigns.ContainsKey(location))
		{
			this.OnBannerCacheFail(location);
			return;
		}
		if (this.cachedTexture.ContainsKey(location + "_B") && this.campaigns[location].CanShowApp(this.cachedTexture[location + "_B"].Key.App))
		{
			this.OnBannerCacheFinnished(location);
			return;
		}
		PMCrossPromoApplication nextCrossPromoWithBanner = this.campaigns[location].GetNextCrossPromoWithBanner(null);
		if (nextCrossPromoWithBanner != null)
		{
			PMCrossPromoCreative banner = nextCrossPromoWithBanner.GetBanner();
			PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, nextCrossPromoWithBanner.appId, PlatformPluginManager.LastBanner.Variant, banner.Id);
			base.StartCoroutine(this.DownloadCreative(banner, location, true, PMCrossPromoCreativeType.banner, false));
			return;
		}
		this.OnBannerCacheFail(location);
	}

	/// <summary>
	/// showingBanner marks a download in progress, so a HideBanner call during the download is
	/// deferred instead of hiding a banner that is not yet shown.
	/// </summary>
	public void ShowBanner(string location)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: Banner");
		}
		if (!this.campaigns.ContainsKey(location))
		{
			this.OnBannerFail(location);
			return;
		}
		if (this.cachedTexture.ContainsKey(location + "_B") && this.campaigns[location].CanShowApp(this.cachedTexture[location + "_B"].Key.App))
		{
			this.ShowBannerWhenReady(this.cachedTexture[location + "_B"].Key, location, this.cachedTexture[location + "_B"].Value, false);
			return;
		}
		PMCrossPromoApplication nextCrossPromoWithBanner = this.campaigns[location].GetNextCrossPromoWithBanner(null);
		if (nextCrossPromoWithBanner != null)
		{
			this.showingBanner = true;
			PMCrossPromoCreative banner = nextCrossPromoWithBanner.GetBanner();
			PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, nextCrossPromoWithBanner.appId, PlatformPluginManager.LastBanner.Variant, banner.Id);
			base.StartCoroutine(this.DownloadCreative(banner, location, false, PMCrossPromoCreativeType.banner, false));
			return;
		}
		this.OnBannerFail(location);
	}

	/// <summary>
	/// Used after a banner click. Unlike ShowBanner, it raises no fail event when the campaign has
	/// no other banner app. Passing reload true changes how DownloadCreative handles a failure.
	/// </summary>
	private void ReloadBanner(string location, PMCrossPromoApplication lastApp)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: ReloadBanner");
		}
		if (!this.campaigns.ContainsKey(location))
		{
			this.OnBannerFail(location);
			return;
		}
		PMCrossPromoApplication nextCrossPromoWithBanner = this.campaigns[location].GetNextCrossPromoWithBanner(lastApp);
		if (nextCrossPromoWithBanner != null)
		{
			this.showingBanner = true;
			PMCrossPromoCreative banner = nextCrossPromoWithBanner.GetBanner();
			PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, nextCrossPromoWithBanner.appId, PlatformPluginManager.LastBanner.Variant, banner.Id);
			base.StartCoroutine(this.DownloadCreative(banner, location, false, PMCrossPromoCreativeType.banner, true));
		}
	}

	private void ShowBannerWhenReady(PMCrossPromoCreative creative, string location, Texture2D tex, bool reload = false)
	{
		PMAdTracker.instance.TrackDisplay("AA", PMAdType.banner, creative.App.appId, PlatformPluginManager.LastBanner.Variant, creative.Id);
		this.crossPromoObj.ShowBanner(creative, location, tex, reload);
	}

	/// <summary>
	/// If a banner download is pending, it only sets hideBanner. The download handler then discards
	/// the texture and raises the hide event instead of showing the banner.
	/// </summary>
	public void HideBanner()
	{
		if (this.showingBanner)
		{
			this.hideBanner = true;
		}
		else
		{
			this.crossPromoObj.HideBanner();
		}
	}

	public event AdAction TouchesEnableEvent;

	private void OnTouchesEnable()
	{
		if (this.TouchesEnableEvent != null)
		{
			this.TouchesEnableEvent();
		}
	}

	/// <summary>
	/// Selects the next interstitial-video app and stores its video data, then reports success with
	/// the app id. Both failure paths pass the variant, not the location, to the fail event.
	/// </summary>
	public void CacheInterstitialVideo(string location, string variant)
	{
		if (this.campaigns.ContainsKey(location))
		{
			this.currentInterstitialVideoApp = this.campaigns[location].GetNextCrossPromoWithInterstitialVideo();
			if (this.currentInterstitialVideoApp != null)
			{
				this.interstitialVideoAdData = this.currentInterstitialVideoApp.GetInterstitialVideo();
				if (this.interstitialVideoCacheSucces != null)
				{
					this.interstitialVideoCacheSucces(this.currentInterstitialVideoApp.appId);
				}
			}
			else
			{
				this.OnInterstitialVideoCacheFail(variant);
			}
		}
		else
		{
			this.OnInterstitialVideoCacheFail(variant);
		}
	}

	/// <summary>
	/// Must follow a successful CacheInterstitialVideo, which sets the app being marked as
	/// displayed.
	/// </summary>
	public void ShowInterstitialVideo(string variant)
	{
		this.currentInterstitialVideoApp.WasDisplayed();
	}

	/// <summary>
	/// Same pattern as CacheInterstitialVideo for rewarded video. Its state is kept in the separate
	/// currentVideoApp and videoAdData fields.
	/// </summary>
	public void CacheVideo(string location, string variant)
	{
		if (this.campaigns.ContainsKey(location))
		{
			this.currentVideoApp = this.campaigns[location].GetNextCrossPromoWithVideo();
			if (this.currentVideoApp != null)
			{
				this.videoAdData = this.currentVideoApp.GetVideo();
				if (this.VideoCacheSucces != null)
				{
					this.VideoCacheSucces(this.currentVideoApp.appId);
				}
			}
			else
			{
				this.OnVideoCacheFail(variant);
			}
		}
		else
		{
			this.OnVideoCacheFail(variant);
		}
	}

	public void ShowVideoForCoin(string variant)
	{
		this.currentVideoApp.WasDisplayed();
	}

	/// <summary>
	/// Startup video path. It records the app id in the static firstVideoAppId, notifies
	/// PluginManager through its back-from-background trigger, and marks the app displayed. If
	/// there is no campaign or no video app, it clears firstInterstitialOn.
	/// </summary>
	public void ShowVideoOnStart(string location)
	{
		if (this.campaigns.ContainsKey(location))
		{
			this.currentVideoApp = this.campaigns[location].GetNextCrossPromoWithVideo();
			if (this.currentVideoApp != null)
			{
				PMCrossPromoMechanism.firstVideoAppId = this.currentVideoApp.appId;
				this.videoAdData = this.currentVideoApp.GetVideo();
				PluginManager.TriggerBackFromBackground();
				this.currentVideoApp.WasDisplayed();
			}
			else
			{
				PMCrossPromoMechanism.firstInterstitialOn = false;
			}
		}
		else
		{
			PMCrossPromoMechanism.firstInterstitialOn = false;
		}
	}

	/// <summary>
	/// A location without a campaign returns silently with no event. A campaign with no screen-ad
	/// app raises the screen-ad fail event.
	/// </summary>
	public void ShowScreenAd(string location)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoMechanism :: ShowScreenAd :: " + location);
		}
		if (!this.campaigns.ContainsKey(location))
		{
			return;
		}
		PMCrossPromoApplication nextCrossPromoWithScreenAd = this.campaigns[location].GetNextCrossPromoWithScreenAd();
		if (nextCrossPromoWithScreenAd != null)
		{
			PMCrossPromoScreenAd screenAd = nextCrossPromoWithScreenAd.GetScreenAd();
			base.StartCoroutine(this.DownloadCreative(screenAd, location, false, PMCrossPromoCreativeType.screen_ad, false));
		}
		else
		{
			this.OnScreenAdFail(location);
		}
	}

	public void HideScreenAd()
	{
		this.crossPromoObj.HideScreenAd();
	}

	/// <summary>
	/// The loaded object is cast to Texture2D, matching how it was stored as a texture resource.
	/// </summary>
	private void OnGetFirstRes(UnityEngine.Object obj, string tag)
	{
		PMNewResourceManager.ResourceLoadedEvent -= this.OnGetFirstRes;
		PMNewResourceManager.FailToLoadResourceEvent -= this.OnFailToGetFirstRes;
		this.ShowInterstitialWhenReady(this.firstCreative, this.firstLocation, (Texture2D)obj);
	}

	private void OnFailToGetFirstRes(string tag)
	{
		this.OnTouchesDisable();
		PMNewResourceManager.ResourceLoadedEvent -= this.OnGetFirstRes;
		PMNewResourceManager.FailToLoadResourceEvent -= this.OnFailToGetFirstRes;
		if (PMCrossPromoMechanism.firstInterstitialOn)
		{
			PMCrossPromoMechanism.cancelFail = true;
		}
		PMCrossPromoMechanism.firstInterstitialOn = false;
		this.OnInterstitialFail(this.firstLocation);
	}

	/// <summary>
	/// In cache mode it raises cache-finished before storing the entry, so a subscriber that reacts
	/// synchronously still sees the previous entry. It destroys the old texture before replacing
	/// it. In show mode it clears showingBanner and either shows the banner or, if a hide was
	/// requested, destroys the texture and raises hide.
	/// </summary>
	private void OnDownloadBannerSuccess(PMCrossPromoCreative creative, string location, bool onlyCache, Texture2D tex, bool reload)
	{
		if (onlyCache)
		{
			this.OnBannerCacheFinnished(location);
			if (this.cachedTexture.ContainsKey(location + "_B"))
			{
				UnityEngine.Object.Destroy(this.cachedTexture[location + "_B"].Value);
				this.cachedTexture.Remove(location + "_B");
			}
			this.cachedTexture.Add(location + "_B", new PMPair<PMCrossPromoCreative, Texture2D>(creative, tex));
			return;
		}
		this.showingBanner = false;
		if (!this.hideBanner)
		{
			this.ShowBannerWhenReady(creative, location, tex, reload);
			return;
		}
		this.hideBanner = false;
		UnityEngine.Object.Destroy(tex);
		this.OnBannerHide(location);
	}

	/// <summary>
	/// In show mode, a pending hide request turns the failure into a hide event and is cleared.
	/// Without a pending hide, it raises the fail event.
	/// </summary>
	private void OnDownloadBannerFail(string location, bool onlyCache)
	{
		if (onlyCache)
		{
			this.OnBannerCacheFail(location);
			return;
		}
		this.showingBanner = false;
		if (this.hideBanner)
		{
			this.hideBanner = false;
			this.OnBannerHide(location);
		}
		else
		{
			this.OnBannerFail(location);
		}
	}

	private void OnDownloadScreenAdSuccess(PMCrossPromoCreative creative, string location, Texture2D tex)
	{
		this.ShowScreenAdWhenReady(creative, location, tex);
	}

	private void OnDownloadScreenAdFail(string location)
	{
		this.OnScreenAdFail(location);
	}

	/// <summary>
	/// While the startup interstitial is active, the downloaded texture is also registered as a
	/// resource under "PMCPFirst_" plus the app id, for ShowInterstitial to reuse. The rest mirrors
	/// the banner handler, using the bare location as the cache key.
	/// </summary>
	private void OnDownloadInterstitialSuccess(PMCrossPromoCreative creative, string location, bool onlyCache, Texture2D tex)
	{
		if (PMCrossPromoMechanism.firstInterstitialOn)
		{
			PMNewResourceManager.AddResourceAsObject(PMNResourceType.texture, "PMCPFirst_" + creative.App.appId, tex);
		}
		if (onlyCache)
		{
			this.OnInterstitialCacheFinnished(location);
			if (this.cachedTexture.ContainsKey(location))
			{
				UnityEngine.Object.Destroy(this.cachedTexture[location].Value);
				this.cachedTexture.Remove(location);
			}
			this.cachedTexture.Add(location, new PMPair<PMCrossPromoCreative, Texture2D>(creative, tex));
			return;
		}
		this.ShowInterstitialWhenReady(creative, location, tex);
	}

	private void OnDownloadInterstitialFail(string location, bool onlyCache)
	{
		if (onlyCache)
		{
			this.OnInterstitialCacheFail(location);
			return;
		}
		// A failed show takes the same steps as other interstitial failures: touches-disable,
		// cancelFail for the startup ad, then the fail event.
		this.OnTouchesDisable();
		if (PMCrossPromoMechanism.firstInterstitialOn)
		{
			PMCrossPromoMechanism.cancelFail = true;
		}
		PMCrossPromoMechanism.firstInterstitialOn = false;
		this.OnInterstitialFail(location);
	}

	/// <summary>
	/// Records the request by type, with rect and fullscreen both counted as interstitial
	/// impressions, then downloads the creative link. The result goes to the handler for its type;
	/// any type other than banner or screen ad goes to the interstitial handlers. For a banner
	/// reload, a failure raises no event: it clears showingBanner and performs any pending hide
	/// directly on the display object.
	/// </summary>
	private IEnumerator DownloadCreative(PMCrossPromoCreative creative, string location, bool onlyCache, PMCrossPromoCreativeType type, bool reload = false)
	{
		if (type == PMCrossPromoCreativeType.rect || type == PMCrossPromoCreativeType.fullscreen)
		{
			PMActivityTracker.TrackAppRequest(creative.App.appId, PMImpressionType.cross_promo_interstitial);
		}
		else if (type == PMCrossPromoCreativeType.banner)
		{
			PMActivityTracker.TrackAppRequest(creative.App.appId, PMImpressionType.cross_promo_banner);
		}
		else if (type == PMCrossPromoCreativeType.screen_ad)
		{
			PMActivityTracker.TrackAppRequest(creative.App.appId, PMImpressionType.screen_ad);
		}
		WWW www = new WWW(creative.Link);
		if (PMLogger.DEBUG)
		{
			PMLogger.Log(string.Concat(new object[]
			{
				"PMCrossPromoMechanism START DOWNLOAD interstitial for ",
				creative.App.appId,
				" and URL=",
				creative.Link,
				" type?=",
				type
			}));
		}
		yield return www;
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			Texture2D downloaded = www.texture;
			Texture2D texture2D = new Texture2D(downloaded.width, downloaded.height, TextureFormat.ETC2_RGB, false);
			UnityEngine.Object.Destroy(downloaded);
			www.LoadImageIntoTexture(texture2D);
			if (texture2D != null)
			{
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("Downloading success: " + www.url, this);
				}
				if (type == PMCrossPromoCreativeType.banner)
				{
					this.OnDownloadBannerSuccess(creative, location, onlyCache, texture2D, reload);
				}
				else if (type == PMCrossPromoCreativeType.screen_ad)
				{
					this.OnDownloadScreenAdSuccess(creative, location, texture2D);
				}
				else
				{
					this.OnDownloadInterstitialSuccess(creative, location, onlyCache, texture2D);
				}
			}
			else
			{
				if (PMLogger.DEBUG)
				{
					Debug.Log("PMCrossPromoMechanism WARNING DWONLOAD LINK " + creative.App.appId + " IS NULL");
				}
				if (type == PMCrossPromoCreativeType.banner)
				{
					if (!reload)
					{
						this.OnDownloadBannerFail(location, onlyCache);
					}
					else
					{
						this.showingBanner = false;
						if (this.hideBanner)
						{
							this.hideBanner = false;
							this.crossPromoObj.HideBanner();
						}
					}
				}
				else if (type == PMCrossPromoCreativeType.screen_ad)
				{
					this.OnDownloadScreenAdFail(location);
				}
				else
				{
					this.OnDownloadInterstitialFail(location, onlyCache);
				}
			}
		}
		else
		{
			if (PMLogger.DEBUG)
			{
				Debug.Log("PMCrossPromoMechanism WARNING DOWNLOAD RESOURCE " + creative.App.appId);
			}
			if (type == PMCrossPromoCreativeType.banner)
			{
				if (!reload)
				{
					this.OnDownloadBannerFail(location, onlyCache);
				}
				else
				{
					this.showingBanner = false;
					if (this.hideBanner)
					{
						this.hideBanner = false;
						this.crossPromoObj.HideBanner();
					}
				}
			}
			else if (type == PMCrossPromoCreativeType.screen_ad)
			{
				this.OnDownloadScreenAdFail(location);
			}
			else
			{
				this.OnDownloadInterstitialFail(location, onlyCache);
			}
		}
		yield break;
	}

	/// <summary>
	/// Downloads the image from the config's "cross" entry and sets it as the main texture of the
	/// display object's close collider renderer. Failures are only logged.
	/// </summary>
	private IEnumerator DownloadRedCross(string url)
	{
		WWW www = new WWW(url);
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("START DOWNLOAD RedCross Promo for URL = " + url, this);
		}
		yield return www;
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			Texture2D downloaded = www.texture;
			Texture2D texture2D = new Texture2D(downloaded.width, downloaded.height, TextureFormat.ETC2_RGB, false);
			UnityEngine.Object.Destroy(downloaded);
			www.LoadImageIntoTexture(texture2D);
			if (texture2D != null)
			{
				if (PMLogger.DEBUG)
				{
					Debug.Log("PMCrossPromoMechanism Red Cross downloading success");
				}
				this.crossPromoObj.closeCollider.gameObject.GetComponent<Renderer>().material.mainTexture = texture2D;
			}
			else if (PMLogger.DEBUG)
			{
				Debug.Log("PMCrossPromoMechanism WARNING DOWNLOAD LINK " + url + " IS NULL");
			}
		}
		else if (PMLogger.DEBUG)
		{
			Debug.Log("PMCrossPromoMechanism WARNING DOWNLOAD RESOURCE " + url);
		}
		yield break;
	}

	/// <summary>
	/// Adds the device localization as a query value, for example "config.json" with "en" becomes
	/// "config.json?lang=en". On a failed download it marks initialization done and raises
	/// after-init but not init success, and the existing campaigns stay as they are.
	/// </summary>
	private IEnumerator GetConfig(string url, bool initialConfig)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log(string.Concat(new object[]
			{
				"Start PM Cross Promo Downloading Config ",
				url,
				"?lang=",
				PluginManager.GetDeviceLocalization()
			}));
		}
		WWW www = new WWW(url + "?lang=" + PluginManager.GetDeviceLocalization());
		yield return www;
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			this.ParseCrossPromoConfig(www.text, initialConfig);
		}
		else
		{
			this.afterInitialization = true;
			this.OnCrossPromoAfterInit();
			if (PMLogger.DEBUG)
			{
				Debug.LogWarning("WARNING problem with connections to get cross promo config: " + url);
			}
		}
		PMCrossPromoMechanism.lastRefreshTime = DateTime.Now;
		yield break;
	}

	/// <summary>
	/// Clears the campaigns before parsing, then reads each optional top-level key in turn. An
	/// exception, including the one from a non-object root that deserializes to null, stops at that
	/// key. Changes already made stay in place, and init success is not raised, but after-init
	/// always follows.
	/// </summary>
	private void ParseCrossPromoConfig(string config, bool initialConfig)
	{
		if (PMLogger.DEBUG)
		{
			// The debug log shows at most the first 1024 characters; a 300-character config is
			// logged whole, because Math.Min picks 300.
			PMLogger.Log("Start Parsing Cross Promo Config:\n" + config.Substring(0, Math.Min(config.Length, 1024)) + "\n... message TRUNCATED ...", this);
		}
		this.campaigns.Clear();
		try
		{
			string domainName = string.Empty;
			Dictionary<string, object> root = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;
			if (root.ContainsKey("domain"))
			{
				domainName = root["domain"].ToString();
			}
			string trackerDomain = string.Empty;
			if (root.ContainsKey("tracker"))
			{
				trackerDomain = root["tracker"].ToString();
			}
			if (root.ContainsKey("cross"))
			{
				base.StartCoroutine(this.DownloadRedCross(root["cross"].ToString()));
			}
			if (root.ContainsKey("interstitialKeywordsSequence"))
			{
				PMCrossPromoMechanism.interstitialKeywordsSequence = new AdSequenceReader();
				PMCrossPromoMechanism.interstitialKeywordsSequence.LoadAdSequence(root["interstitialKeywordsSequence"].ToString(), "CROSS_PROMO", PMSequenceType.interstitial);
				PMCrossPromoMechanism.interstitialKeywordsSequence.SortByPriorities();
			}
			if (root.ContainsKey("videoKeywordsSequence"))
			{
				PMCrossPromoMechanism.videoKeywordsSequence = new AdSequenceReader();
				PMCrossPromoMechanism.videoKeywordsSequence.LoadAdSequence(root["videoKeywordsSequence"].ToString(), "CROSS_PROMO", PMSequenceType.video);
				PMCrossPromoMechanism.videoKeywordsSequence.SortByPriorities();
			}
			if (root.ContainsKey("bannerKeywordsSequence"))
			{
				PMCrossPromoMechanism.bannerKeywordsSequence = new AdSequenceReader();
				PMCrossPromoMechanism.bannerKeywordsSequence.LoadAdSequence(root["bannerKeywordsSequence"].ToString(), "CROSS_PROMO", PMSequenceType.interstitial);
				PMCrossPromoMechanism.bannerKeywordsSequence.SortByPriorities();
			}
			// Each track must have the title, artist, trackUrl, album, additionalLinks and
			// bannerUrl keys; a missing key throws and ends the whole parse. additionalLinks stays
			// null when the links object is empty. Tracks whose trackUrl is an empty string are
			// skipped. Parsed tracks are appended to the shared static collection; they do not
			// replace it.
			if (root.ContainsKey("radioTracks"))
			{
				List<object> radioTracks = root["radioTracks"] as List<object>;
				for (int i = 0; i < radioTracks.Count; i++)
				{
					PMCrossPromoMusicData item = default(PMCrossPromoMusicData);
					Dictionary<string, object> track = radioTracks[i] as Dictionary<string, object>;
					item.title = (track["title"] as string);
					item.artist = (track["artist"] as string);
					item.songUrl = (track["trackUrl"] as string);
					item.album = (track["album"] as string);
					Dictionary<string, object> additionalLinks = track["additionalLinks"] as Dictionary<string, object>;
					foreach (KeyValuePair<string, object> keyValuePair in additionalLinks)
					{
						if (item.additionalLinks == null)
						{
							item.additionalLinks = new Dictionary<string, string>();
						}
						item.additionalLinks.Add(keyValuePair.Key, (string)keyValuePair.Value);
					}
					item.bannerUrl = (track["bannerUrl"] as string);
					if (item.songUrl != string.Empty)
					{
						PMCrossPromoMusicDataCollection.musicData.Add(item);
					}
				}
			}
			// Campaigns are keyed by their "name", which is the location string used by every Show
			// and Cache call. With duplicate names the first entry wins; for two entries named
			// "DEFAULT", the second is ignored.
			if (root.ContainsKey("campaigns"))
			{
				List<object> campaignList = root["campaigns"] as List<object>;
				for (int j = 0; j != campaignList.Count; j++)
				{
					Dictionary<string, object> campaignData = campaignList[j] as Dictionary<string, object>;
					string campaignName = campaignData["name"].ToString();
					List<object> applications = campaignData["applications"] as List<object>;
					if (!this.campaigns.ContainsKey(campaignName))
					{
						this.campaigns.Add(campaignName, new PMCrossPromoCampaign(campaignName, applications, domainName, trackerDomain));
					}
				}
			}
			if (root.ContainsKey("configOverride") && PluginManager.IsPluginManagerReady)
			{
				Dictionary<string, object> diff = root["configOverride"] as Dictionary<string, object>;
				this.OnConfigUpdate(diff);
			}
			// Raised inside the try, so it fires only when every step above completed.
			this.OnCrossPromoInitSuccess(initialConfig);
		}
		catch (Exception ex)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNIGN EXCEPTION while parsing Cross Promo " + ex.Message);
			}
		}
		// Always runs, even after an exception, so callers waiting on after-init, such as a queued
		// RefreshConfigWhenReady, are released.
		this.afterInitialization = true;
		this.OnCrossPromoAfterInit();
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("End Parsing Cross Promo Cofig");
		}
	}

	/// <summary>
	/// Set by ShowVideoOnStart to the app shown as the startup video.
	/// </summary>
	public static string firstVideoAppId;

	/// <summary>
	/// Campaign name to campaign, rebuilt on each parse; a missing key makes every Show and Cache
	/// call take its failure path.
	/// </summary>
	private Dictionary<string, PMCrossPromoCampaign> campaigns;

	/// <summary>
	/// Cached creative and texture pairs: interstitials under the bare location, banners under the
	/// location plus "_B". Screen-ad handlers remove "_SA" entries. Storing a new entry through a
	/// cache download destroys the texture it replaces.
	/// </summary>
	private Dictionary<string, PMPair<PMCrossPromoCreative, Texture2D>> cachedTexture;

	private PMCrossPromoObject crossPromoObj;

	/// <summary>
	/// Location and creative waiting on the asynchronous first-resource load started by
	/// ShowInterstitial.
	/// </summary>
	private string firstLocation;

	private PMCrossPromoCreative firstCreative;

	private bool afterInitialization;

	/// <summary>
	/// True while a banner download in show mode is in progress; cleared by each banner success or
	/// failure path.
	/// </summary>
	private bool showingBanner;

	/// <summary>
	/// Hide request recorded while showingBanner was true; the download outcome consumes it.
	/// </summary>
	private bool hideBanner;

	/// <summary>
	/// Allows one startup-ad attempt per instance; cleared only once afterFirstConfig is true.
	/// </summary>
	private bool isFirstInit = true;

	/// <summary>
	/// Set at Initialize and after every config download attempt, whether it succeeded or failed.
	/// </summary>
	public static DateTime lastRefreshTime;

	private static AdSequenceReader interstitialKeywordsSequence;

	private static AdSequenceReader videoKeywordsSequence;

	private static AdSequenceReader interstitialVideoKeywordsSequence;

	private static AdSequenceReader bannerKeywordsSequence;

	private static bool afterFirstConfig;

	/// <summary>
	/// Set when a startup interstitial fails, and read once through the CancelFail property.
	/// </summary>
	private static bool cancelFail;

	/// <summary>
	/// Assigned only by StartCrossPromoMechanism.
	/// </summary>
	private static PMCrossPromoMechanism instance;

	private static bool firstInterstitialOn;

	/// <summary>
	/// Selection state from the last CacheInterstitialVideo call, used by ShowInterstitialVideo.
	/// </summary>
	private PMCrossPromoApplication currentInterstitialVideoApp;

	private PMCrossPromoVideoData interstitialVideoAdData;

	/// <summary>
	/// Selection state from the last CacheVideo or ShowVideoOnStart call, used by ShowVideoForCoin.
	/// </summary>
	private PMCrossPromoApplication currentVideoApp;

	private PMCrossPromoVideoData videoAdData;
}
