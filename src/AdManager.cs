/*
 * Connects the game to the ad plugin. InitStatic subscribes to the plugin's rewarded-video and
 * touch events. Init subscribes to scene, menu, store, game and ad events, and caches one
 * full-screen ad per FullScreenVariant, but only when ShowAdsCheck allows ads. During play ads are
 * switched off and on: loading a level or closing the pause menu blocks them, and finishing a game
 * or opening the pause menu unblocks them. Plugin callbacks are raised again as static events on
 * this class. Every subscription belongs to one private instance, so calling InitStatic or Init
 * again can attach the same handlers twice.
 */
using System;
using UnityEngine;
using ParkingGame.Gameplay;
using IAP;

/// <summary>
/// Shared static lists. IsAdBlockingInappPurchased scans adLockingIAP, and owning any one of its
/// items turns ads off.
/// </summary>
public static class AdManagerData
{
    public static IAPItemID[] adLockingIAP = new IAPItemID[] {
        IAPItemID.iap_deluxe,
        IAPItemID.iap_level_Kids,
        IAPItemID.iap_level_Fun,
        IAPItemID.iap_level_Baby,
        IAPItemID.iap_no_ads,
        IAPItemID.iap_more_time,
        IAPItemID.iap_unlimited_chances
    };

    public static string[] bannerBlockingMenus = new string[] {
        "Shop","Shop_Currency","GameMode","Shop_Currency", "Levels"
    };
}

public class AdManager
{
    /// <summary>
    /// Placement keys, passed to the plugin as their ToString names. CacheAllFullScreenAds caches
    /// one ad for every member, so a member added here gets cached without other changes.
    /// </summary>
    public enum FullScreenVariant
    {
        DEFAULT,
        BACK_TO_MAINMENU,
        GAME_START,
        ON_PAUSE,
        FROM_BACKGROUND,
        CROSS_PROMO
    }

    public AdManager()
    {
    }

    /// <summary>
    /// Created when the class loads. The static entry points forward to it so that the event
    /// handlers can be instance methods.
    /// </summary>
    private static readonly AdManager instance = new AdManager();


    /// <summary>
    /// These subscriptions do not depend on ShowAdsCheck. Rewarded-video results and touch toggling
    /// are therefore forwarded even after an ad-removing item is bought.
    /// </summary>
    public static void InitStatic()
    {
        instance.initStatic();
    }

    private void initStatic()
    {
        PluginManager.VideoWatchedWithSuccessEvent += HandleVideoWatchedWithSuccessEvent;
        PluginManager.FailWhileWathchingVideoEvent += HandleFailWhileWathchingVideoEvent;
        PluginManager.VideoWatchingCancelledEvent += HandleVideoWatchingCaneceledEvent;

        PluginManager.EnableAllTouchesEvent += HandleEnableAllTouches;
        PluginManager.DisableAllTouchesEvent += HandleDisableAllTouches;
    }

    public static void Init()
    {
        instance.init();
    }

    /// <summary>
    /// TryBlockAdsAfterInappPurchase runs before the ShowAdsCheck gate so that an item already
    /// owned turns off the plugin's background ads even when none of the subscriptions below are
    /// made.
    /// </summary>
    private void init()
    {
        TryBlockAdsAfterInappPurchase();
        if (ShowAdsCheck())
        {
            PluginManager.BackFromBackgroundEvent += HandleBackFromBackground;

            PluginManager.AdFailEvent += HandleAdFailEvent;
            PluginManager.EndOfAdEvent += HandleEndOfAdEvent;

            // Evaluates the scene that was already loaded before the LoadSceneFinished
            // subscription on the next line.
            HandleLoadSceneFinished(UnitySceneManager.CurrentSceneName);

            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;

            // Starts with ads unblocked. InitGameManager below blocks them again if a level is
            // already loaded, so this call has to stay ahead of it.
            UnblockAllAds();

            StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;

            MenuManager.Instance.MenuOpened += HandleMenuManagerInstanceMenuOpened;
            MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
            MenuManager.Instance.MenuClose += HandleMenuManagerInstanceMenuClose;
            MenuManager.Instance.MenuClosed += HandleMenuClosed;

            // Wires the current GameManager if one exists. The InstanceInit subscription wires
            // each later instance as it announces itself.
            InitGameManager();
            GameManager.InstanceInit += InitGameManager;

            CacheAllFullScreenAds();
        }
    }

    /// <summary>
    /// Does nothing while GameManager.Instance is null. ShowAdsCheck is checked again because this
    /// also runs later from InstanceInit, when a purchase may have turned ads off in the meantime.
    /// </summary>
    private void InitGameManager()
    {
        if (ShowAdsCheck() && GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            GameManager.Instance.GameFinished += HandleGameFinished;

            if (GameManager.Instance.IsLevelLoaded)
            {
                BlockAllAds();
            }
        }
    }
    

    private void HandleEnableAllTouches()
    { 
        DragObserver.BlockTouches = false;
    }

    private void HandleDisableAllTouches()
    {
        DragObserver.BlockTouches = true;
    }

    private System.Collections.IEnumerator WaitForEndOfFrameAndEnable()
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The argument is ignored. Only a move from the game scene to the menu scene, as reported by
    /// UnitySceneManager's current and previous scene, shows the BACK_TO_MAINMENU ad.
    /// </summary>
    private void HandleLoadSceneFinished(string obj)
    {
        if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) &&
                UnitySceneManager.PreviousSceneEquals(UnitySceneManager.GameSceneName))
        {
            ShowCachedFullScreenAdWithVariant(FullScreenVariant.BACK_TO_MAINMENU.ToString());
        }
    }

    private void HandleMenuClosed(MenuWindow menu)
    {
         
    }

    /// <summary>
    /// Only acts when WindowsInCycle is 0. Closing the pause menu blocks ads again for the rest of
    /// play.
    /// </summary>
    private void HandleMenuManagerInstanceMenuClose(MenuWindow menu)
    {
        if (menu.name == "PauseMenu" &&
                MenuManager.Instance.WindowsInCycle == 0)
        {
            BlockAllAds();
        }
    }

    /// <summary>
    /// Ads are still blocked from HandleLevelLoaded at this point, so they are unblocked before the
    /// ON_PAUSE ad is requested.
    /// </summary>
    private void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
    {
        if (menu.name == "PauseMenu" &&
                MenuManager.Instance.WindowsInCycle == 0)
        {
            UnblockAllAds();

            ShowCachedFullScreenAdWithVariant(FullScreenVariant.ON_PAUSE.ToString());

        }
    }

    private void HandleMenuManagerInstanceMenuOpened(MenuWindow menu)
    {
    }

    /// <summary>
    /// These handlers only pass plugin callbacks on to this class's static events. The int
    /// delivered with a successful video is dropped.
    /// </summary>
    private void HandleVideoWatchingCaneceledEvent()
    {
        OnVideoAdWatchingCancel();
    }

    private void HandleFailWhileWathchingVideoEvent()
    {
        OnVideAdWatchingFailure();
    }

    private void HandleVideoWatchedWithSuccessEvent(int value)
    {
        OnVideAdWatchingSuccess();
    }

    private void HandleEndOfAdEvent()
    {
        OnFullscreenAdEnded();
    }

    private void HandleAdFailEvent()
    {
        OnFullscreenAdFailure();
    }

    /// <summary>
    /// Ends every active drag first, so touches cut off by backgrounding don't stay pressed. The
    /// rest runs only when the remote flag ENABLE_DEFAULT_BACKGROUND_BEHAVIOUR is true, and it
    /// counts as false when missing. In a started game, ads are unblocked just for the
    /// FROM_BACKGROUND show and then blocked again, which restores the in-level state.
    /// </summary>
    private void HandleBackFromBackground()
    {
        if (DragObserver.Instance != null)
        {
            DragObserver.Instance.EndAllTouches();
        }

        if (PluginManagerUtil.GetRemoteParamBool(RemoteParamName.ENABLE_DEFAULT_BACKGROUND_BEHAVIOUR, false))
        {
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName)
                                && GameManager.Instance != null
                                && GameManager.Instance.IsGameStarted)
            {
                UnblockAllAds();
            }

            if (CanShowRateThisApp())
            {
                PluginManager.ShowRateThisApp();
            }
            else
            {
                ShowCachedFullScreenAdWithVariant(FullScreenVariant.FROM_BACKGROUND.ToString());
            }

            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName)
                                && GameManager.Instance != null
                                && GameManager.Instance.IsGameStarted)
            {
                BlockAllAds();
            }
        }
    }

    private bool CanShowRateThisApp()
    {
        Debug.Log(PluginManager.CanShowRateThisApp());
        if (PluginManager.CanShowRateThisApp())
        {
        }
        return false;
    }

    /// <summary>
    /// Allows ads unless the level's gameplay type is AsyncMultiplayerTournament or any
    /// adLockingIAP item is owned. The gameplay type is read only when GameManager.Instance exists.
    /// Example: with no GameManager and none of the items owned, the result is true.
    /// </summary>
    public static bool ShowAdsCheck()
    {
        return (GameManager.Instance == null || Settings.GameSettings.Instance.levelSettings.GameplayType != GameplayType.AsyncMultiplayerTournament)        
                && !IsAdBlockingInappPurchased();
    }

    /// <summary>
    /// Checks the items in adLockingIAP order by their enum names and stops at the first owned one.
    /// </summary>
    private static bool IsAdBlockingInappPurchased()
    {
        foreach(IAPItemID item in AdManagerData.adLockingIAP)
        {
            if (StoreManager.Instance.ItemRealPurchuaseCheck(item.ToString(), false))
            {
                return true;
            }
        }

        return false;
    }

    private void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
    {
        TryBlockAdsAfterInappPurchase();
    }

    /// <summary>
    /// Runs at init and after each successful purchase. The two steps differ in scope: the
    /// background-ad flag also goes off for tournament play, while BlockAdsAfterBuyingInapp follows
    /// only a purchase.
    /// </summary>
    private void TryBlockAdsAfterInappPurchase()
    {
        if (!ShowAdsCheck())
        {
            PluginManager.IsBackgroundAdActive = false;
        }

        if (IsAdBlockingInappPurchased())
        {
            PluginManager.BlockAdsAfterBuyingInapp();
        }
    }

    public static void BlockAllAds()
    {
        PluginManager.BlockAllAds();
    }

    public static void UnblockAllAds()
    {
        PluginManager.UnlockAllAds();
    }


    /// <summary>
    /// Any reachability other than NotReachable counts, so a connected network without working
    /// internet still passes.
    /// </summary>
    private static bool HasInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// MoreGamesOpen is raised only after the plugin call succeeds in being made while online.
    /// Offline, the user gets a popup instead.
    /// </summary>
    public static void ShowMoreGames()
    {
        if (HasInternet())
        {
            PluginManager.ShowMoreGames();
            OnMoreGamesOpen();
        } else
        {
            PluginManager.ShowPopup("Feature Unavailable", "Internet access requires for this feature to work", "OK");
        }
    }

    public static bool IsMoreGamesAvailable()
    {
        return PluginManager.IsFunctionalityEnableInReview(PMFunctionality.more_games);
    }

    /// <summary>
    /// This overload and the variant overloads honour ShowAdsCheck.
    /// ShowCachedFullScreenAdWithVariant, CacheFullScreenAd and ShowVideoAd call the plugin
    /// regardless of it.
    /// </summary>
    public static void ShowFullScreen()
    {
        Debug.Log("=====FULL SCREEN");

        if (ShowAdsCheck())
        {
            PluginManager.ShowAdIfPossible();
        }
    }

    public static void ShowFullScreen(string variant)
    {
        ShowFullScreen(variant, false);
    }

    public static void ShowFullScreen(string variant, bool alwaysShow)
    {
        Debug.Log("=====FULL SCREEN VARIANT " + variant);
        if (ShowAdsCheck())
        {
            PluginManager.ShowAdWithVariant(variant, alwaysShow);
        }
    }

    /// <summary>
    /// After showing, the same variant is cached again, so the next request for it has an ad
    /// loaded.
    /// </summary>
    public static void ShowCachedFullScreenAdWithVariant(string variant)
    {
        Debug.Log("=====SHOW CACHED FULL SCREEN VARIANT " + variant);
        PluginManager.ShowCachedAdWithVariant(variant);
        CacheFullScreenAd(variant);
    }

    public static void CacheFullScreenAd(string variant)
    {
        PluginManager.CacheAdWithVariant(variant);
    }

    /// <summary>
    /// Enum.GetValues yields every FullScreenVariant member, so the cached names match the strings
    /// the handlers pass through ToString.
    /// </summary>
    public static void CacheAllFullScreenAds()
    {
        foreach(object variant in Enum.GetValues(typeof(FullScreenVariant)))
        {
            CacheFullScreenAd(variant.ToString());
        }
    }

    /// <summary>
    /// The outcome arrives through the success, cancel and failure events wired in InitStatic.
    /// </summary>
    public static void ShowVideoAd(string variant)
    {
        Debug.Log("=====FULL SCREEN VIDEO " + variant);
        PluginManager.ShowVideoForCoin(variant, true);
    }

    public static void ShowBannerWithVariant(string variant)
    {
         Debug.Log("=====SHOW BANNER "+variant);
    }

    /// <summary>
    /// Keeps ads off during play. HandleGameFinished and the pause-menu handlers lift the block.
    /// </summary>
    private void HandleLevelLoaded()
    {

        BlockAllAds();
    }
    private void HandleGameFinished()
    {
        UnblockAllAds();

        if (GameManager.Instance.GameResult == GameResult.Failed &&
                    Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.Single)
        {
            int count;

            if (!int.TryParse(PluginManagerUtil.GetRemoteParameter(RemoteParamName.END_GAME_AD_INTERVAL), out count))
            {
                count = 3;
            }
        }
    }

    /// <summary>
    /// Each On* method below copies the event's delegate into a local before the null check. A
    /// handler removed between the check and the call therefore cannot cause a null invocation.
    /// </summary>
    public static event Action VideoAdWatchingSuccess;

    private static void OnVideAdWatchingSuccess()
    {
        var eh = VideoAdWatchingSuccess;
        if (eh != null)
            eh();
    }

    public static event Action VideoAdWatchingCancel;

    private static void OnVideoAdWatchingCancel()
    {
        var eh = VideoAdWatchingCancel;
        if (eh != null)
            eh();
    }
    
    public static event Action VideoAdWatchingFailure;

    private static void OnVideAdWatchingFailure()
    {
        var eh = VideoAdWatchingFailure;
        if (eh != null)
            eh();
    }
    
    public static event Action FullscreenAdFailure;

    private static void OnFullscreenAdFailure()
    {
        var eh = FullscreenAdFailure;
        if (eh != null)
            eh();
    }

    public static event Action FullscreenAdEnded;

    private static void OnFullscreenAdEnded()
    {
        var eh = FullscreenAdEnded;
        if (eh != null)
            eh();
    }

    public static event Action MoreGamesOpen;

    private static void OnMoreGamesOpen()
    {
        var eh = MoreGamesOpen;
        if (eh != null)
            eh();
    }
}
