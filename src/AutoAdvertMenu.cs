/*
 * Shows a rewarded-style video advert at a fixed interval during play, in game modes listed in
 * enabledGameModes. On the first GameStarted event an interval coroutine begins. Each time the
 * interval elapses while the game is Playing and an ad is available, it opens a countdown popup
 * and pauses the level, then shows the video. The video result handlers close the popup, and the
 * MenuClosed handler then unpauses the level. A successful remove-ads purchase stops the whole
 * cycle, and a purchase in progress freezes the popup countdown.
 */
using System.Collections;
using System.Linq;

using UnityEngine;


public class AutoAdvertMenu : MonoBehaviour
{
    public IAP.IAPItemID removeAdsIAP;
    public int defaultIntervalSeconds = 300;
    public int advertGameStartDelay = 30;
	public string autoAdvertPopupName = "AutoAdPopup";
	public int autoAdvertPopupDelay = 5;
    public Label timeUntilAdLabel;
    public string delayCountdownFormat = "{0}...";
    public VideoAdRequest.VideoAdVariant videoAdVariant;
    public GameMode[] enabledGameModes;

    /// <summary>
    /// True from the moment an ad is triggered until a video result handler or a remove-ads
    /// purchase clears it; the interval loop holds its clock while this is set.
    /// </summary>
    bool adInProgress;
    /// <summary>
    /// Set only for the remove-ads item; AdDelayCounter waits on it.
    /// </summary>
    bool purchaseInProgress;
    bool intervalRunning;
    IEnumerator intervalCoroutine;
    IEnumerator delayCoroutine;
    float lastAdShow;
	
    /// <summary>
    /// Subscriptions are made only when ads are allowed, a GameManager exists and the current mode
    /// is enabled, so otherwise the component stays idle.
    /// </summary>
    void Start()
    {
        if (AdManager.ShowAdsCheck() && ParkingGame.Gameplay.GameManager.Instance != null)
        {
            if (enabledGameModes.Any(x => x == Settings.GameSettings.Instance.levelSettings.GameMode))
            {
                ParkingGame.Gameplay.GameManager.Instance.GameStarted += HandleGameStarted;
                ParkingGame.Gameplay.GameManager.Instance.GameStarted += StartRunning;
                IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
                IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += HandleInAppPurchuaseStarted;
                IAP.StoreManager.Instance.InAppPurchuaseFail += HandleInAppPurchuaseFail;
                IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
                MenuManager.Instance.MenuClosed += HandleMenuClosed;
            }
        }     
    }
    /// <summary>
    /// Removing handlers that were never added is harmless for C# events, so this runs whether or
    /// not Start subscribed.
    /// </summary>
    void OnDestroy()
    {
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= StartRunning;
            ParkingGame.Gameplay.GameManager.Instance.GameStarted -= HandleGameStarted;
        }
        IAP.StoreManager.Instance.InAppPurchuaseStarted -= HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted -= HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseFail -= HandleInAppPurchuaseFail;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;
        MenuManager.Instance.MenuClosed -= HandleMenuClosed;
    }

    /// <summary>
    /// Purchase events for other items are ignored, so only the remove-ads purchase can pause the
    /// ad countdown.
    /// </summary>
    void HandleInAppPurchuaseStarted(string itemID)
    {
        if (purchaseInProgress || itemID != removeAdsIAP.ToString()) return;
        purchaseInProgress = true;
    }

    void HandleInAppPurchuaseFail(string itemID)
    {
        if (itemID != removeAdsIAP.ToString()) return;
        purchaseInProgress = false;
    }

    /// <summary>
    /// Ends any pending popup and the interval loop so no further ads are shown in this scene.
    /// </summary>
    void HandleInAppPurchuaseSuccess(string itemID)
    {
        if (itemID != removeAdsIAP.ToString()) return;
        if (adInProgress)
        {
            StopCoroutine(delayCoroutine);
            adInProgress = false;
            MenuManager.Instance.CloseMenu(autoAdvertPopupName);
        }
        StopCoroutine(intervalCoroutine);
        intervalRunning = false;
        purchaseInProgress = false;
    }

    /// <summary>
    /// Unsubscribes itself so the interval loop is created only on the first GameStarted event.
    /// </summary>
    void StartRunning()
    {
        ParkingGame.Gameplay.GameManager.Instance.GameStarted -= StartRunning;
        intervalCoroutine = AdIntervalCounter();
        if (!intervalRunning)
        {
            StartCoroutine(intervalCoroutine);
        }
    }

    void HandleGameStarted()
    {
        if (Time.time - lastAdShow < advertGameStartDelay)
        {
            lastAdShow = Time.time + advertGameStartDelay;
        }
    }

    /// <summary>
    /// Closing the popup from any path (ad finished, cancelled, failed or purchase) goes through
    /// here, which undoes the pause set in ProcessAutoAdvert.
    /// </summary>
    void HandleMenuClosed(MenuWindow menu)
    {
        if (menu.name == autoAdvertPopupName)
        {
            ParkingGame.Gameplay.GameManager.Instance.PauseLevel(false);
        }
    }
    /// <summary>
    /// Called by AdIntervalCounter after it has set adInProgress.
    /// </summary>
    void ProcessAutoAdvert()
    {
		MenuManager.Instance.OpenMenu (autoAdvertPopupName);
		ParkingGame.Gameplay.GameManager.Instance.PauseLevel(true);
		delayCoroutine = AdDelayCounter();
		StartCoroutine (delayCoroutine);
    }

    /// <summary>
    /// Uses realtimeSinceStartup, which does not depend on Time.timeScale, so the countdown
    /// measures real seconds while the level is paused.
    /// </summary>
    IEnumerator AdDelayCounter()
    {
		float countdownStartTime = Time.realtimeSinceStartup;
		float timeAtPause = -1;
		while (true)
        {
			if (Time.realtimeSinceStartup - countdownStartTime >= autoAdvertPopupDelay)
            {			
				ShowVideoAd();
				break;
			}
			if (purchaseInProgress)
			{
				timeAtPause = Time.realtimeSinceStartup;
				while (purchaseInProgress)
				{
					yield return null;
				}
				// Shifts the start so time spent waiting on the purchase is not counted: with a
				// delay of 5, 2 s elapsed before the pause and a 10 s purchase, the new start is
				// now minus 2, leaving 3 s.
				countdownStartTime = Time.realtimeSinceStartup - (timeAtPause - countdownStartTime);
			}
			else if (timeUntilAdLabel != null)
				timeUntilAdLabel.Text = string.Format(delayCountdownFormat, Mathf.Ceil(autoAdvertPopupDelay - (Time.realtimeSinceStartup - countdownStartTime)).ToString("F0"));
            yield return null;
		}
    }

	/// <summary>
	/// Handlers are attached per showing and each one detaches all three, so a later showing does
	/// not stack duplicates.
	/// </summary>
	void ShowVideoAd()
	{
		VideoAdRequest.VideoAdCycleFailed += HandleVideoAdCycleFailed;
		VideoAdRequest.VideoAdCycleCanceled += HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCycleCompleted;
		VideoAdRequest.ShowVideoAdOnly(videoAdVariant);
	}

	/// <summary>
	/// Results for other ad variants are ignored and leave the handlers attached.
	/// </summary>
	void HandleVideoAdCycleCompleted (VideoAdRequest.VideoAdVariant variant)
    {
       if(variant != videoAdVariant) return;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		adInProgress = false;
		MenuManager.Instance.CloseMenu(autoAdvertPopupName);
	}
	
	void HandleVideoAdCycleCanceled (VideoAdRequest.VideoAdVariant variant)
    {		
		if (variant != videoAdVariant)	return;	
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		adInProgress = false;
		MenuManager.Instance.CloseMenu(autoAdvertPopupName);
	}
	
	void HandleVideoAdCycleFailed (VideoAdRequest.VideoAdVariant variant)
    {
		if (variant != videoAdVariant) return;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleCanceled;
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		adInProgress = false;
		MenuManager.Instance.CloseMenu(autoAdvertPopupName);
	}
	
    /// <summary>
    /// Counts with Time.time, so the interval advances only while game time runs.
    /// </summary>
    IEnumerator AdIntervalCounter()
    {
        float time = Time.time;
        int intervalSeconds = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.FREE_DRIVE_AUTO_ADVERT_INTERVAL, defaultIntervalSeconds);
        intervalRunning = true;
        while (intervalRunning)
        {
            if (!adInProgress)
            {
                // The interval is read from a remote parameter, falling back to
                // defaultIntervalSeconds, and is re-read after each ad is triggered.
                if (Time.time - time >= intervalSeconds)
                {
                    if (VideoAdRequest.IsVideoAdAvailable(videoAdVariant) && ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.Playing)
                    {
                        intervalSeconds = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.FREE_DRIVE_AUTO_ADVERT_INTERVAL, defaultIntervalSeconds);
                        time = Time.time;
                        adInProgress = true;
                        ProcessAutoAdvert();
                    }
                    else
                    {
                        // Pushing the start ahead by half an interval means the next check comes
                        // 1.5 intervals later, e.g. 450 s for an interval of 300.
                        time = Time.time + intervalSeconds / 2f;
                    }
                }                
            }
            else
            {
                // Holding the start at the current time while an ad runs makes the next interval
                // count from when the ad ends.
                time = Time.time;
            }
            yield return null;
        }
    }
}
