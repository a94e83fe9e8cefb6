/*
 * Shows an on-screen tester panel that lists ad providers and lets them be cached and shown by
 * hand. Awake hooks Initialize to the plugin-ready event. Initialize finds the PMProvidersManager
 * object and copies its lists: initialized providers first, then configured entries that are not
 * initialized. ShowProvidersGUI subscribes to the ad-closed callbacks and starts polling, and
 * HideProvidersGUI undoes both. While the panel is shown, Update polls cache and video readiness
 * every two seconds. OnGUI draws the table unless adIsDisplayed is set, and rebuilds pixel sizes
 * and styles whenever the screen orientation changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PM.Utils;

public class PMProvidersGUI : MonoBehaviour 
{
	private const string providerColumnTitle = "Provider";
	private const string initializedColumnTitle = "Initialized";
	private const string availableColumnTitle = "Available";
	private const string testShowColumnTitle = "TEST SHOW (BETA)";

	// GUI setup
	private System.Version version = new System.Version(2, 3, 0);
	/// <summary>
	/// The panel starts hidden; only ShowProvidersGUI clears this flag.
	/// </summary>
	private bool hidden = true;

	private bool initialized = false;
	private bool stylesInitialized = false;

	/// <summary>
	/// While true, OnGUI draws nothing; the close, reward, fail and back-from-background callbacks
	/// reset it.
	/// </summary>
	private bool adIsDisplayed = false;
	private string adVariant = "TesterGUI";

	// Cached ADs
	private bool refreshCachedStatus = false;
	/// <summary>
	/// Holds names passed to CacheAd; RefreshCachedStatus removes a name once that interstitial
	/// reports as cached.
	/// </summary>
	private HashSet<string> adsToCache = new HashSet<string>();
	/// <summary>
	/// Names whose interstitial is ready; a row shows "Show AD" instead of "Cache AD" while its
	/// name is in this set.
	/// </summary>
	private HashSet<string> cachedAds = new HashSet<string>();
	private HashSet<string> availableVideoProviders = new HashSet<string>();
	/// <summary>
	/// Holds a single name for the whole panel, so while it is set every banner row offers Hide
	/// instead of Show.
	/// </summary>
	private string shownBanner = null;
	private float lastCacheRefreshTime = 0f;

	/// <summary>
	/// These factors are fractions of screen height or width, turned into pixels by
	/// InitializeStyles.
	/// </summary>
	private readonly float guiStartHeightFactor = 0.15f;
	private readonly float fieldHeightFactor = 0.08f;
	private readonly float guiWidthFactor = 0.8f;
	private readonly float guiHeightFactor = 0.7f;
	private readonly float labelWidthFactor = 0.11f;

	private int guiStartHeight;
	private int guiWidth;
	private int guiHeight;
	private int fieldHeight;
	private int labelWidth;

	private readonly float backgroundOpacity = 0.85f;
	private readonly float cacheRefreshInterval = 2f; // seconds

	// Providers manager access
	private PMProvidersManager providersManager;
	private SortedDictionary<string, IProvider> providers = new SortedDictionary<string, IProvider>();
	/// <summary>
	/// Only configured providers absent from the providers dictionary end up here, so each name is
	/// listed once.
	/// </summary>
	private SortedDictionary<string, PMProvider> providersData;

	// GUI Styles
	private Vector2 scrollPosition = Vector2.zero;
	private Texture2D backgroundTexture = null;
	private GUIStyle guiStyleBox = null;
	private GUIStyle guiStyleButton = null;
	private GUIStyle guiStyleHeader = null;
	private GUIStyle guiStyleFieldProvider = null;
	private GUIStyle guiStyleFieldInitializedT = null;
	private GUIStyle guiStyleFieldInitializedF = null;
	private GUIStyle guiStyleFieldAvailableT = null;
	private GUIStyle guiStyleFieldAvailableF = null;
	private Color backgroundColor = Color.cyan;
	private ScreenOrientation orientation;

	#region MonoBehaviour methods

	private void Awake()
	{
		PluginManager.PluginManagerIsReadyEvent += Initialize;

		orientation = Screen.orientation;
		// Starts the polling clock at load, so the first poll waits two seconds.
		lastCacheRefreshTime = Time.realtimeSinceStartup;
	}
	
	private void Update()
	{
		// realtimeSinceStartup is not affected by Time.timeScale, so polling continues while the
		// game is paused.
		if (refreshCachedStatus && 
		    Time.realtimeSinceStartup - lastCacheRefreshTime > cacheRefreshInterval)
		{
			RefreshCachedStatus();
		}
	}

	private void OnGUI()
	{
		if (!hidden && !adIsDisplayed)
		{
			// Styles
			if (orientation != Screen.orientation)
			{
				orientation = Screen.orientation;
				stylesInitialized = false;
			}

			if (!stylesInitialized)
			{
				InitializeStyles();
			}

			// Lower depth draws on top, which keeps the panel above GUI scripts with greater
			// depth.
			GUI.depth = 1;

			if (initialized)
			{
				DisplayProvidersList();
			}
			else
			{
				DisplayNotInitializedText();
			}

			if (GUI.Button(PMUtils.MakeRect(0.8f, 0.15f, 0.2f, 0.1f, true), "Refresh Providers", guiStyleButton))
			{
				RefreshProviders();
			}
		}
	}

	#endregion
	
	#region Methods

	private void Initialize()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Initialize. Is already initialized? " + initialized, this);

		// Sets the flag only when both the manager and its lists are found; otherwise the
		// "Initialize again" button or Refresh Providers can retry.
		if (!initialized)
		{
			if (GetProvidersManager() && GetProviders())
			{
				initialized = true;
			}
		}
	}

	private void EnableAllTouches()
	{
		// Show the GUI again after any ad is displayed
		if (PMLogger.DEBUG)
			PMLogger.Log("Received EnableAllTouchesEvent (Ad closed) - show providers list.", this);

		adIsDisplayed = false;
	}
	
	private void BackFromBackground()
	{
		if (!PluginManager.IsBackgroundAdActive)
		{
			// Show the GUI again after any ad is displayed
			if (PMLogger.DEBUG)
				PMLogger.Log("BackFromBackground - show providers list.", this);
			
			adIsDisplayed = false;
		}
	}

	private void VideoWatchingSuccess(int rewardAmount)
	{
		adIsDisplayed = false;
	}
	
	private void VideoWatchingFailed()
	{
		adIsDisplayed = false;
	}

	public void RefreshProviders()
	{
		if (!initialized)
		{
			// Before initialization, refreshing means a full retry, because providersManager may
			// still be unset.
			Initialize();
		}
		else
		{
			GetProviders();
		}
	}

	public bool GetProviders()
	{
		List<string> removeProviders = new List<string>();

		// Get initialized providers
		providers = new SortedDictionary<string, IProvider>(providersManager.GetProviders());
		if (PMLogger.DEBUG)
			PMLogger.Log("GetProviders : providers initialized: " + providers.Count, this);

		foreach (KeyValuePair<string, IProvider> entry in providers)
		{
			// Keys are collected first and removed afterwards, because removing while enumerating
			// a SortedDictionary throws. Example: providers {A, empty} and data {A, B} end as
			// providers {A} and data {B}.
			if (string.Equals(entry.Key, "empty", StringComparison.InvariantCultureIgnoreCase))
			{
				removeProviders.Add(entry.Key);
			}
		}
		for (int i = 0; i < removeProviders.Count; i++)
		{
			providers.Remove(removeProviders[i]);
		}
		
		// Get NOT initialized providers
		providersData = new SortedDictionary<string, PMProvider>(providersManager.GetProvidersData());
		if (providers == null && providersData == null) return false;
		
		removeProviders.Clear();
		foreach (string providerName in providersData.Keys)
		{
			if (providers.ContainsKey(providerName))
			{
				removeProviders.Add(providerName);
			}
		}
		for (int i = 0; i < removeProviders.Count; i++)
		{
			providersData.Remove(removeProviders[i]);
		}
		if (PMLogger.DEBUG)
			PMLogger.Log("GetProviders : providers not-initialized: " + providersData.Count, this);

		return true;
	}

	public void ShowProvidersGUI()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log(version + ". ShowProvidersGUI", this);

		// Pairs with HideProvidersGUI, which removes these same handlers.
		PluginManager.EnableAllTouchesEvent += EnableAllTouches;
		PluginManager.VideoWatchedWithSuccessEvent += VideoWatchingSuccess;
		PluginManager.VideoWatchingCancelledEvent += VideoWatchingFailed;
		PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFailed;
		PluginManager.BackFromBackgroundEvent += BackFromBackground;

		hidden = false;
		adIsDisplayed = false;

		RefreshProviders();
		refreshCachedStatus = true;
	}

	public void HideProvidersGUI()
	{
		PluginManager.EnableAllTouchesEvent -= EnableAllTouches;
		PluginManager.VideoWatchedWithSuccessEvent -= VideoWatchingSuccess;
		PluginManager.VideoWatchingCancelledEvent -= VideoWatchingFailed;
		PluginManager.FailWhileWathchingVideoEvent -= VideoWatchingFailed;
		PluginManager.BackFromBackgroundEvent -= BackFromBackground;

		refreshCachedStatus = false;
		hidden = true;
	}

	public void RefreshGUINow()
	{
		// Forces the next OnGUI to recompute sizes and recreate the styles.
		stylesInitialized = false;
	}

	#endregion

	#region Private methods

	private bool GetProvidersManager()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("GetProvidersManager", this);

		// The manager is found by the exact name of its GameObject; null is returned when it is
		// missing or lacks the component.
		GameObject providersObject = GameObject.Find("PMProvidersManager");
		if (providersObject != null)
		{
			providersManager = providersObject.GetComponent<PMProvidersManager>();
			if (providersManager != null)
			{
				return true;
			}
		}
		return false;
	}

	private void DisplayNotInitializedText()
	{
		if (!PluginManager.IsPluginManagerReady)
		{
			GUI.Label(PMUtils.MakeRect(0.4f, 0.35f, 0.3f, 0.1f, true), "Waiting for PM ready event");
			if (GUI.Button(PMUtils.MakeRect(0.4f, 0.4f, 0.3f, 0.1f, true), "Start PM again"))
			{
				PluginManager.StartPluginManager();
			}
		}
		else if (!initialized)
		{
			GUI.Label(PMUtils.MakeRect(0.45f, 0.35f, 0.2f, 0.1f, true), "Not initialized");
			if (GUI.Button(PMUtils.MakeRect(0.4f, 0.4f, 0.2f, 0.1f, true), "Initialize again"))
			{
				Initialize();
			}
		}
	}

	private void DisplayProvidersList()
	{
		// The background box spans the full screen width, while the layout area is only guiWidth
		// wide.
		GUI.Box(new Rect(0, guiStartHeight, Screen.width, guiHeight), string.Empty, guiStyleBox);

		GUILayout.BeginArea(new Rect(0, guiStartHeight, guiWidth, guiHeight));
		GUILayout.BeginHorizontal();
		// The first three columns share labelWidth; the test column takes the remaining width.
		GUILayout.Label(providerColumnTitle, guiStyleHeader, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
		GUILayout.Label(initializedColumnTitle, guiStyleHeader, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
		GUILayout.Label(availableColumnTitle, guiStyleHeader, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
		GUILayout.Label(testShowColumnTitle, guiStyleHeader, GUILayout.Height(fieldHeight));
		GUILayout.EndHorizontal();

		if (!initialized)
		{
			GUI.Label(PMUtils.MakeRect(0f, 0.1f, 0.2f, 0.1f, true), "Not initialized");
			return;
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(guiWidth), GUILayout.MaxHeight(guiHeight));

		int counter = 0;
		GUILayout.BeginVertical();
		foreach (KeyValuePair<string, IProvider> entry in providers)
		{
			string providerName = entry.Key;
			IProvider provider = entry.Value;

			GUILayout.BeginHorizontal();
			GUILayout.TextField(providerName, guiStyleFieldProvider, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
			// Every entry in providers came from the manager's initialized list, so this column is
			// always TRUE here.
			GUILayout.Label("TRUE", guiStyleFieldInitializedT, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));

			if (provider.IsProviderEnable)
			{
				GUILayout.Label("TRUE", guiStyleFieldAvailableT, GUILayout.Height(fieldHeight), GUILayout.Width(labelWidth));

				if (provider is IAdsProvider)
				{
					// Interstitial - Cached
					if (provider is ICachedInterstitial)
					{
						ICachedInterstitial cacheableProvider = (ICachedInterstitial)provider;
						if (cachedAds.Contains(providerName))
						{
							if (GUILayout.Button("Show AD", guiStyleButton, GUILayout.Height(fieldHeight)))
							{
								this.ShowAd(providerName, provider, PMAdType.interstitial);
								// Removed after showing so the button falls back to "Cache AD"
								// until a later poll finds a new cached ad.
								cachedAds.Remove(providerName);
							}
						}
						else
						{
							if (GUILayout.Button("Cache AD", guiStyleButton, GUILayout.Height(fieldHeight)))
							{
								this.CacheAd(providerName, cacheableProvider);
							}
						}
					}
					// Interstitial - Standard
					else
					{
						if (GUILayout.Button("Show AD", guiStyleButton, GUILayout.Height(fieldHeight)))
						{
							this.ShowAd(providerName, provider, PMAdType.interstitial);
						}
					}
				}

				if (provider is IBannerProvider)
				{
					if (!string.IsNullOrEmpty(shownBanner))
					{
						if (GUILayout.Button("Hide BANNER", guiStyleButton, GUILayout.Height(fieldHeight)))
						{
							// The hide goes through the manager's indexer by the stored name; any
							// exception is only logged, and the name is cleared either way.
							try
							{
								(providersManager[shownBanner] as IBannerProvider).HideBanner();
							}
							catch (Exception e)
							{
								if (PMLogger.DEBUG)
									PMLogger.Log("Exception: " + e.ToString(), PMLogLevel.LOW, this);
							}
							
							shownBanner = null;
						}
					}
					else
					{
						if (GUILayout.Button("Show BANNER", guiStyleButton, GUILayout.Height(fieldHeight)))
						{
							this.ShowAd(providerName, provider, PMAdType.banner);
						}
					}
				}

				if (provider is IVideoAds)
				{
					IVideoAds videoAdsProvider = (IVideoAds)provider;
					if (availableVideoProviders.Contains(providerName))
					{
						if (GUILayout.Button("Show VIDEO", guiStyleButton, GUILayout.Height(fieldHeight)))
						{
							this.ShowAd(providerName, provider, PMAdType.video);
						}
					}
					else
					{
						if (GUILayout.Button("Cache VIDEO", guiStyleButton, GUILayout.Height(fieldHeight)))
						{
							videoAdsProvider.CacheVideo(adVariant);
						}
					}
				}
			}
			else
			{
				GUILayout.Label("FALSE", guiStyleFieldAvailableF, GUILayout.Height(fieldHeight), GUILayout.Width(labelWidth));
			}

			GUILayout.EndHorizontal();

			++counter;
		}

		// Configured but uninitialized providers get no action buttons.
		foreach (KeyValuePair<string, PMProvider> entry in providersData)
		{
			GUILayout.BeginHorizontal();
			GUILayout.TextField(entry.Key, guiStyleFieldProvider, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
			GUILayout.Label("FALSE", guiStyleFieldInitializedF, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
			GUILayout.Label("TRUE", guiStyleFieldAvailableT, GUILayout.Width(labelWidth), GUILayout.Height(fieldHeight));
			GUILayout.EndHorizontal();
			++counter;
		}

		GUILayout.EndVertical();
		GUILayout.EndScrollView();

		GUILayout.EndArea();
	}
	
	private void RefreshCachedStatus()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("RefreshCachedStatus at: " + Time.realtimeSinceStartup, PMLogLevel.LOW, this);

		// Sets are only added to here; the cached-ad entry is removed on the show click in
		// DisplayProvidersList.
		foreach (KeyValuePair<string, IProvider> entry in providers)
		{
			string providerName = entry.Key;
			IProvider provider = entry.Value;
			
			// Check cache status
			if (provider.IsProviderEnable)
			{
				// Interstitial
				if (provider is IAdsProvider)
				{
					// Not cached yet
					if (!cachedAds.Contains(providerName))
					{
						// Cached?
						if (provider is ICachedInterstitial && 
						    ((ICachedInterstitial)provider).IsInterstitialCached())
						{
							cachedAds.Add(providerName);
							adsToCache.Remove(providerName);
						}
					}
				}
				
				// Video
				if (provider is IVideoAds)
				{
					if (!availableVideoProviders.Contains(providerName))
					{
						if (((IVideoAds)provider).IsVideoAvailable())
						{
							availableVideoProviders.Add(providerName);
						}
					}
				}
			}
		}

		// Resets the two-second interval from the end of this poll.
		lastCacheRefreshTime = Time.realtimeSinceStartup;
	}

	private void InitializeStyles()
	{
		guiStartHeight = PMUtils.GetPixelHeight(guiStartHeightFactor);
		guiWidth = PMUtils.GetPixelWidth(guiWidthFactor);
		guiHeight = PMUtils.GetPixelHeight(guiHeightFactor);
		fieldHeight = PMUtils.GetPixelHeight(fieldHeightFactor);
		labelWidth = PMUtils.GetPixelWidth(labelWidthFactor);

		// The shared background texture is created once and reused across rebuilds.
		if (backgroundTexture == null)
		{
			backgroundTexture = PMUtils.CreateColorTexture(backgroundColor, backgroundOpacity);
		}
		// Font scales with row height through integer division; for example, a fieldHeight of 80
		// pixels gives size 26.
		int fontSize = fieldHeight / 3;
		guiStyleBox = new GUIStyle(GUI.skin.box);
		guiStyleBox.normal.background = backgroundTexture;
		guiStyleButton = PMUtils.CreateStyle(GUI.skin.button, fontSize);
		guiStyleFieldProvider = PMUtils.CreateStyle(GUI.skin.textField, fontSize);
		// Each status style gets a solid texture of its color at the panel opacity, with centered
		// text.
		InitializeStyle(guiStyleHeader = new GUIStyle(), Color.gray, fontSize);
		InitializeStyle(guiStyleFieldInitializedT = new GUIStyle(), Color.green, fontSize);
		InitializeStyle(guiStyleFieldInitializedF = new GUIStyle(), Color.red, fontSize);
		InitializeStyle(guiStyleFieldAvailableT = new GUIStyle(), Color.green, fontSize);
		InitializeStyle(guiStyleFieldAvailableF = new GUIStyle(), Color.red, fontSize);

		stylesInitialized = true;
	}

	private void InitializeStyle(GUIStyle style, Color color, int fontSize)
	{
		Color c = color;
		c.a = backgroundOpacity;
		style.normal.background = PMUtils.CreateColorTexture(c);
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = fontSize;
	}
	
	private void CacheAd(string providerName, ICachedInterstitial cacheableProvider)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("CacheAd: " + providerName, this);

		// The name is tracked before the request, so polling can drop it once the ad reports as
		// cached.
		adsToCache.Add(providerName);
		cacheableProvider.CacheInterstitial(adVariant);
	}

	private void ShowAd(string providerName, IProvider provider, PMAdType adType)
	{
		bool success = false;

		if (PMLogger.DEBUG)
			PMLogger.Log("ShowAd " + adType + ", provider: " + providerName, this);

		try
		{
			switch (adType)
			{
				case PMAdType.interstitial:
				break;

				case PMAdType.banner:
				break;

				case PMAdType.video:
				break;

				default:
					success = false;
					adIsDisplayed = false;
				break;
			}
		}
		catch (Exception e)
		{
			// An exception is logged as a warning and still falls through to the failure branch
			// below.
			PMLogger.LogWarning("ShowAd Exception: " + e.ToString(), this);
		}
		
		if (success)
		{
			if (PMLogger.DEBUG)
				PMLogger.Log("ShowAd " + adType + " SUCCESS for " + providerName, this);
		}
		else
		{
			if (PMLogger.DEBUG)
				PMLogger.Log("ShowAd " + adType + " FAIL for " + providerName, this);
			// Any failure is also reported with a one-button popup, not only in the log.
			PluginManager.ShowPopup("ShowAd FAIL", "ShowAd " + adType + " FAILED for " + providerName + "\nCheck log for more info.", "OK");
		}
	}
	#endregion
}
