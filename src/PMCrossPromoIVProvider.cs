/*
 * Adapts the shared cross-promo mechanism's interstitial video to the ad provider interfaces,
 * re-raising its cache results and its manager's click, cancel and close callbacks as this class's
 * own events. Initialize must run first: it creates the manager object, takes the mechanism
 * singleton and subscribes the private handlers. A caller then calls CacheInterstitial, waits for
 * the cached success or fail event (IsInterstitialCached mirrors the result), and calls ShowAd.
 * The app id from the last cache success and the variant from the last show are kept for click
 * tracking. A counter pairs each show's touch disable with the close or click that re-enables
 * touches.
 */
using UnityEngine;
using System;
using System.Threading;
using PM.Utils;

/// <summary>
/// Supports interstitial video only: ShowMoreGames always returns false and nothing here raises
/// EndOfMoreGamesEvent or GetInterstitialRequestEvent.
/// </summary>
public class PMCrossPromoIVProvider : MonoBehaviour, IProvider, IAdsProvider, ICachedInterstitial, IInterstitialTracking, ITouchesDisablingPossible
{
	/// <summary>
	/// The underscore fields are the backing delegates of the public events below; the attribute
	/// hides them from debugger views, and each one stays null until a first handler is added.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnFalseBackFromBackground;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnAdFail;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnEndOfAd;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnEndOfMoreGames;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionDoubleString _OnGetInterstitialRequest;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString _OnInterstitialCachedSuccessful;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString _OnInterstitialCachedFail;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString _OnInterstitialClicked;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString _OnInterstitialDisplay;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnTouchesEnable;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction _OnTouchesDisable;

	/// <summary>
	/// Assigned only in Initialize, so CacheInterstitial and ShowAd dereference it and need
	/// Initialize to have run first.
	/// </summary>
	protected PMCrossPromoMechanism crossPromoMechanism;
	
	/// <summary>
	/// Set by the cache success handler and read by the click handler, so a click is tracked and
	/// opened against the app of the most recent successful cache.
	/// </summary>
	private string interstitialVideoAdAppId;
	
	/// <summary>
	/// Set by ShowAd and passed to click tracking, tying a click to the variant that was last
	/// shown.
	/// </summary>
	private string lastInterstitialVariant;
	
	/// <summary>
	/// True only between a cache success and the next cache fail or ShowAd; this is the whole
	/// answer of IsInterstitialCached.
	/// </summary>
	private bool interstitialLoaded;
	
	/// <summary>
	/// Number of touch disables not yet matched by an enable; never goes below zero because
	/// OnTouchesEnable only decrements a positive value.
	/// </summary>
	private int touchesSemafor;

	/// <summary>
	/// Reports the provider as enabled no matter what, and assignments through the setter are
	/// discarded.
	/// </summary>
	public bool IsProviderEnable
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	public event AdAction FalseBackFromBackgroundEvent
	{
		add
		{
			// Lock-free add: read the current list, build a combined copy and swap it in only if
			// the field still holds what was read; if another thread changed it meanwhile, retry
			// from the newer value. Combining with a null list just yields the new handler.
			AdAction onAdAction = this._OnFalseBackFromBackground;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnFalseBackFromBackground, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			// Same retry loop for removal; removing a handler that was never added leaves the list
			// as it was.
			AdAction onAdAction = this._OnFalseBackFromBackground;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnFalseBackFromBackground, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}

    public void Initialize(Transform parent, string[] ids)
    {

		if (PMLogger.DEBUG)
		{
			PMLogger.Log ("PM CRROSSPROMO IV PROVIDER INIT");
		}
		// Each call builds a new manager object with its own component, and the click, cancel and
		// close callbacks are wired to that instance only.
		GameObject managerObject = new GameObject("CrossPromoInterstitialVideoAdsManager");
		CrossPromoInterstitialVideoAdsManager crossPromoInterstitialVideoAdsManager = managerObject.AddComponent<CrossPromoInterstitialVideoAdsManager>();
		
		// The mechanism is a shared singleton, so its cache success and fail events reach this
		// provider for caches started from here.
		crossPromoMechanism = PMCrossPromoMechanism.Instance;
		
		crossPromoMechanism.interstitialVideoCacheSucces += this.InterstitialVideoCacheSuccesHandler;
		crossPromoMechanism.interstitialVideoCacheFailEvent += this.InterstitialVideoCacheFailHandler;
		
		crossPromoInterstitialVideoAdsManager.CrossPromoAdsManagerInterstitialVideoClickEvent += this.InterstitialVideoClickHandler;
		// Cancel and close go to the same handler, so either way the ad ends with EndOfAd and the
		// touch counter is decremented once.
		crossPromoInterstitialVideoAdsManager.CrossPromoAdsManagerInterstitialVideoCanceledEvent += this.InterstitialVideoClosedHandler;
		crossPromoInterstitialVideoAdsManager.CrossPromoAdsManagerInterstitialVideoCloseEvent += this.InterstitialVideoClosedHandler;
	}

	/// <summary>
	/// Always returns true, independent of whether a video is on screen.
	/// </summary>
	public bool IsAdShowed
	{
		get
		{
			return true;
		}
	}
	

	

	public event AdAction AdFailEvent
	{
		add
		{
			AdAction onAdAction = this._OnAdFail;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnAdFail, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			AdAction onAdAction = this._OnAdFail;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnAdFail, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}

	public event AdAction EndOfAdEvent
	{
		add
		{
			AdAction onAdAction = this._OnEndOfAd;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnEndOfAd, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			AdAction onAdAction = this._OnEndOfAd;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnEndOfAd, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}

	public event AdAction EndOfMoreGamesEvent
	{
		add
		{
			AdAction onAdAction = this._OnEndOfMoreGames;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnEndOfMoreGames, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			AdAction onAdAction = this._OnEndOfMoreGames;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnEndOfMoreGames, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}
	
	public bool ShowAd(string variant)
	{
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV SHOW INTERSTITIAL");
		}
		
		// The display and false-back events fire before the video is requested, so listeners are
		// told before the mechanism starts showing it.
		if (this._OnInterstitialDisplay != null)
		{
			this._OnInterstitialDisplay.Invoke("AAV");
		}

		if (this._OnFalseBackFromBackground != null) {
            this._OnFalseBackFromBackground.Invoke();
        }
		
		// Stored before the show call so a click during this video is tracked with this variant.
		lastInterstitialVariant = variant;
		crossPromoMechanism.ShowInterstitialVideo(variant);
		// Cleared after the show so IsInterstitialCached returns false until the next cache
		// success; the show consumes the cached video.
		interstitialLoaded = false;
		
		// Raises TouchesDisableEvent and bumps the counter; the matching close, cancel or click
		// handler later brings the counter back down.
		OnTouchesDisable();
		
		// Reports success unconditionally; the result of the mechanism call is not checked.
		return true;
	}
	
	public bool ShowMoreGames(string variant)
	{
		return false;
	}

    public void CacheInterstitial(string variant)
    {
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV LOAD INTERSTITIAL");
		}
		
		// The flag is compared upper-cased, so "false", "False" and "FALSE" all disable caching.
		if (PluginManager.GetParameter("PM_CROSS_PROMO_INTERSTITIAL_VIDEOS").ToUpper() == "FALSE")
		{
			// Reports the failure synchronously through the normal fail handler, so listeners get
			// InterstitialCachedFailEvent and the loaded flag is cleared just as for a failed
			// load.
			InterstitialVideoCacheFailHandler(string.Empty);
			return;
		}
		
		// The result arrives later through the mechanism's success or fail event subscribed in
		// Initialize.
		crossPromoMechanism.CacheInterstitialVideo("DEFAULT", variant);
		
	}

    public bool IsInterstitialCached()
    {
        return interstitialLoaded;
    }

	public event AdActionDoubleString GetInterstitialRequestEvent
	{
		add
		{
			AdActionDoubleString onAdActionDoubleString = this._OnGetInterstitialRequest;
			AdActionDoubleString adActionDoubleString;
			do
			{
				adActionDoubleString = onAdActionDoubleString;
				onAdActionDoubleString = Interlocked.CompareExchange<AdActionDoubleString>(ref this._OnGetInterstitialRequest, (AdActionDoubleString)Delegate.Combine(adActionDoubleString, value), onAdActionDoubleString);
			}
			while (onAdActionDoubleString != adActionDoubleString);
		}
		remove
		{
			AdActionDoubleString onAdActionDoubleString = this._OnGetInterstitialRequest;
			AdActionDoubleString adActionDoubleString;
			do
			{
				adActionDoubleString = onAdActionDoubleString;
				onAdActionDoubleString = Interlocked.CompareExchange<AdActionDoubleString>(ref this._OnGetInterstitialRequest, (AdActionDoubleString)Delegate.Remove(adActionDoubleString, value), onAdActionDoubleString);
			}
			while (onAdActionDoubleString != adActionDoubleString);
		}
	}

	public event AdActionString InterstitialCachedSuccessfulEvent
	{
		add
		{
			AdActionString onAdActionString = this._OnInterstitialCachedSuccessful;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialCachedSuccessful, (AdActionString)Delegate.Combine(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
		remove
		{
			AdActionString onAdActionString = this._OnInterstitialCachedSuccessful;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialCachedSuccessful, (AdActionString)Delegate.Remove(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
	}

	public event AdActionString InterstitialCachedFailEvent
	{
		add
		{
			AdActionString onAdActionString = this._OnInterstitialCachedFail;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialCachedFail, (AdActionString)Delegate.Combine(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
		remove
		{
			AdActionString onAdActionString = this._OnInterstitialCachedFail;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialCachedFail, (AdActionString)Delegate.Remove(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
	}


	public event AdActionString InterstitialClickedEvent
	{
		add
		{
			AdActionString onAdActionString = this._OnInterstitialClicked;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialClicked, (AdActionString)Delegate.Combine(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
		remove
		{
			AdActionString onAdActionString = this._OnInterstitialClicked;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialClicked, (AdActionString)Delegate.Remove(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
	}

	public event AdActionString InterstitialDisplayEvent
	{
		add
		{
			AdActionString onAdActionString = this._OnInterstitialDisplay;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialDisplay, (AdActionString)Delegate.Combine(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
		remove
		{
			AdActionString onAdActionString = this._OnInterstitialDisplay;
			AdActionString adActionString;
			do
			{
				adActionString = onAdActionString;
				onAdActionString = Interlocked.CompareExchange<AdActionString>(ref this._OnInterstitialDisplay, (AdActionString)Delegate.Remove(adActionString, value), onAdActionString);
			}
			while (onAdActionString != adActionString);
		}
	}

	/// <summary>
	/// Receives the app id of the video that was cached and keeps it for the later click.
	/// </summary>
	private void InterstitialVideoCacheSuccesHandler(string appId)
    {
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV INTERSTITIAL LOAD SUCCESS");
		}
		
		interstitialVideoAdAppId = appId;

        // The flag is set only after listeners are notified, so a listener that calls
        // IsInterstitialCached inside this event still sees the previous value.
        if (this._OnInterstitialCachedSuccessful != null)
		{
			this._OnInterstitialCachedSuccessful.Invoke("AAV");
		}

        interstitialLoaded = true;
    }

    /// <summary>
    /// Listeners get the same argument as the success event; the location passed in does not reach
    /// them.
    /// </summary>
    private void InterstitialVideoCacheFailHandler(string location)
    {
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV INTERSTITIAL LOAD FAIL");
		}
		
		if (this._OnInterstitialCachedFail != null)
		{
			this._OnInterstitialCachedFail.Invoke("AAV");
		}
		
		interstitialLoaded = false;
    }
	
	
	private void InterstitialVideoClickHandler()
	{
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV INTERSTITIAL CLICK");
		}
		
		
		// Uses the app id from the last cache success and the variant from the last ShowAd; if
		// either never happened, the field's default value is sent.
		PMAdTracker.instance.TrackClick("AA", PMAdType.interstitial, interstitialVideoAdAppId, lastInterstitialVariant, string.Empty);
		
		// Opens the store page for the promoted app, passing this game's own app id from the local
		// parameters.
		PluginManager.DisplayAppInStore (interstitialVideoAdAppId, "crosspromo_intesrtitialVideo", PluginManager.GetLocalParameter ("appId"));
		
		
		if (this._OnInterstitialClicked != null)
		{
			this._OnInterstitialClicked.Invoke("AAV");
		}
		
		
		// A click also ends the ad: EndOfAd fires and touches are re-enabled here. If a close or
		// cancel callback follows, the handler runs again, but the counter cannot drop below zero.
		InterstitialVideoClosedHandler();
	}
	
	private void InterstitialVideoClosedHandler()
	{
		
		if (PMLogger.DEBUG) {
			PMLogger.Log("PM CRROSSPROMO IV INTERSTITIAL CLOSED");
		}

		if (this._OnEndOfAd != null)
		{
			this._OnEndOfAd.Invoke();
		}
		
		// Must run on every ending path so the increment made in ShowAd is undone; otherwise
		// TouchesEnableEvent would never fire.
		OnTouchesEnable();
	}

	public event AdAction TouchesEnableEvent
	{
		add
		{
			AdAction onAdAction = this._OnTouchesEnable;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnTouchesEnable, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			AdAction onAdAction = this._OnTouchesEnable;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnTouchesEnable, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}

	public event AdAction TouchesDisableEvent
	{
		add
		{
			AdAction onAdAction = this._OnTouchesDisable;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnTouchesDisable, (AdAction)Delegate.Combine(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
		remove
		{
			AdAction onAdAction = this._OnTouchesDisable;
			AdAction adAction;
			do
			{
				adAction = onAdAction;
				onAdAction = Interlocked.CompareExchange<AdAction>(ref this._OnTouchesDisable, (AdAction)Delegate.Remove(adAction, value), onAdAction);
			}
			while (onAdAction != adAction);
		}
	}

	/// <summary>
	/// Enable fires only when the last outstanding disable is matched. Example: two ShowAd calls
	/// raise the counter to 2; the first close lowers it to 1 with no event, the second lowers it
	/// to 0 and raises TouchesEnableEvent, and a third close at 0 does nothing.
	/// </summary>
	private void OnTouchesEnable()
	{
		if (touchesSemafor > 0)
		{
			touchesSemafor --;
			if (touchesSemafor == 0 && this._OnTouchesEnable != null)
			{
				this._OnTouchesEnable();
			}
		}
	}
	
	/// <summary>
	/// Unlike enable, the disable event fires on every call, including when touches are already
	/// disabled.
	/// </summary>
	private void OnTouchesDisable()
	{
		touchesSemafor ++;
		if (this._OnTouchesDisable != null)
		{
			this._OnTouchesDisable();
		}
	}


}
