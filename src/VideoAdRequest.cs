/*
 * Lazily created singleton behind static methods. It tracks ad availability for each variant and
 * shows video ads. Availability combines a remote kill switch, device performance, network
 * reachability and the last answer from the plugin manager. A change event fires only when that
 * combined value differs from the stored one. Checks run when a registered menu opens or closes,
 * when the app returns from background, and on explicit calls. Showing an ad dims the screen,
 * pauses menu audio and listens for one of three outcomes. Each outcome restores the screen and
 * audio, unsubscribes and raises its cycle event.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class VideoAdRequest {
    public enum VideoAdVariant
    {
        VIDEO,
        CRASH,
        UNLOCK_LEVEL,
        EXTRA_STAR,
        FREE_ROAM_AUTO_AD,
        CURRENCY_REWARD,
        CURRENCY_REWARD_DOUBLE
    }
    
    //Singelton =============
    #region singelton
    VideoAdRequest()
    {
        // Runs once, on first access of Instance. These handlers let the single instance recheck
        // availability on menu changes and on returns from background.
        MenuManager.Instance.MenuOpen += CheckVideoAdAvailable;
        MenuManager.Instance.MenuClose += CheckVideoAdAvailable;
        PluginManager.BackFromBackgroundEvent += HandleBackFromBackground;
    }
    
    static VideoAdRequest instance;
    static VideoAdRequest Instance
    {
        get
        {
            if (instance == null)
                instance = new VideoAdRequest();
            return instance;
        }
    }
    #endregion
    
    //Init ===========
    #region Init
    /// <summary>
    /// Обновляет доступность всех вариантов видеорекламы.
    /// </summary>
    public static void InitVideoAds()
    {
        // Checks every variant, so each one whose availability changed raises
        // VideoAdAvailabilityChange.
        foreach (VideoAdVariant v in Enum.GetValues(typeof(VideoAdVariant)))
            Instance.updateAdAvailability(v);
    }

    private void HandleBackFromBackground()
    {
        foreach (VideoAdVariant v in Enum.GetValues(typeof(VideoAdVariant)))
            updateAdAvailability(v);
    }

    #endregion Init

    //Registrator ===========//
    #region RegisterMenu
    /// <summary>
    /// Данные о меню.
    /// </summary>
    class VideoAdMenuData
    {
        public string menuName;
        public VideoAdVariant videoAdVariant;
    }
    
    void CheckVideoAdAvailable(MenuWindow menu)
    {
        // Matches by menu name. If a name was registered twice, Find returns the earlier entry, so
        // its variant wins.
        VideoAdMenuData videoAdMenuData = videoAdMenus.Find(x => x.menuName == menu.name);
        if (videoAdMenuData != null)
            updateAdAvailability(videoAdMenuData.videoAdVariant);
    }
    
    /// <summary>
    /// Регистрирует одно из меню, на котором есть кнопка просмотра.
    /// </summary>
    public static void RegisterVideoAdMenu(String menuName, VideoAdVariant videoAdVariant)
    {
        Instance.registerVideAdMenu(menuName, videoAdVariant);
        // Checks right after registering so listeners get the current state for the new menu.
        Instance.updateAdAvailability(videoAdVariant);
    }
    
    /// <summary>
    /// Variant of the ad being shown. showVideoAdOnly sets it, and the outcome handlers and all
    /// cycle events report it.
    /// </summary>
    VideoAdVariant lastVideoAdVariant;
    
    List<VideoAdMenuData> videoAdMenus = new List<VideoAdMenuData>();
    void registerVideAdMenu(string name, VideoAdVariant adVariant)
    {
        // Null or empty names are ignored. Duplicate names are added as separate entries.
        if (!String.IsNullOrEmpty(name))
            videoAdMenus.Add(new VideoAdMenuData()
            {
                menuName = name,
                videoAdVariant = adVariant
            });
    }
    
    public static void RemoveVideoAdMenu(string menuName)
    {
        Instance.removeVideoAdMenu(menuName);
    }
    
    public void removeVideoAdMenu(string menuName)
    {
        if (!String.IsNullOrEmpty(menuName))
        {
            // Removes only the first entry with this name.
            VideoAdMenuData videoAdMenuData = videoAdMenus.Find(x => x.menuName == menuName);
            if (videoAdMenuData != null)
                videoAdMenus.Remove(videoAdMenuData);
        }
    }
    #endregion RegisterMenu

    //Видеорекламы=============
    #region AvailabilityChanged
    public static event Action<bool, VideoAdVariant> VideoAdAvailabilityChange;

    //при отсутствии доступности сюда запишется false.
    //Мы будем генерить событие только при изменении.
    Dictionary<VideoAdVariant, bool> lastVideoAdAvailability = new Dictionary<VideoAdVariant, bool>();

    /// <summary>
    /// обновить данные о доступном варианте видеорекламы
    /// </summary>
    public static void UpdateAdAvailability(VideoAdVariant videoAdVariant)
    {
        Instance.updateAdAvailability(videoAdVariant);
    }
    
    private void updateAdAvailability(VideoAdVariant videoAdVariant)
    {
        // The result is discarded. The call only matters for the change event raised inside
        // isVideoAdAvailable.
        isVideoAdAvailable(videoAdVariant);
    }

    public static bool IsVideoAdAvailable(VideoAdVariant videoAdVariant)
    {
        return Instance.isVideoAdAvailable(videoAdVariant);
    }
    
    void OnVideoAdAvailabilityChange(bool isVideoAdAvailable, VideoAdVariant videoAdVariant)
    {
        if (VideoAdAvailabilityChange != null)
            VideoAdAvailabilityChange(isVideoAdAvailable, videoAdVariant);
    }

    void SignalAvailabilityChange(bool currentAdAvailable, VideoAdVariant videoAdVariant)
    {
        bool lastAvailable;
        // A variant never stored counts as unavailable. So a first check that finds it unavailable
        // raises nothing, and a first check that finds it available raises true.
        if (!lastVideoAdAvailability.TryGetValue(videoAdVariant, out lastAvailable))
            lastAvailable = false;
        
        if (lastAvailable != currentAdAvailable)
        {
            // The new value is stored only on a change, which keeps the next comparison against
            // what listeners were last told.
            lastVideoAdAvailability[videoAdVariant] = currentAdAvailable;
            
            OnVideoAdAvailabilityChange(currentAdAvailable, videoAdVariant);
        }
    }
   
    /// <summary>
    /// Last answer from the plugin manager for each variant. It is kept while the manager is not
    /// ready or while device or network checks fail.
    /// </summary>
    Dictionary<VideoAdVariant, bool> lastPluginManagerAdAvailable = new Dictionary<VideoAdVariant, bool>();
    
    /// <summary>
    /// Проверяет доступность видеорекламы определённого типа.
    /// </summary>
    public bool isVideoAdAvailable(VideoAdVariant videoAdVariant)
    {
        // Only the exact string "TRUE" disables requests. This return comes before
        // SignalAvailabilityChange, so no change event is raised here.
        if (PluginManagerUtil.GetRemoteParameter("DISABLE_AD_REQUESTS") == "TRUE")
        {
            return false;
        }
        
        bool isAvailable = !Performance.DevicePerformance.Instance.IsFunctionalityDisabledOnDevice(Performance.PerformanceFunctionality.VIDEO_ADS)
            && (Application.internetReachability != NetworkReachability.NotReachable);

        // The plugin manager is asked only when the device allows video ads and a network is
        // reachable.
        if (isAvailable)
            UpdatePluginManagerState(videoAdVariant);

        bool lastPluginManagerAvailable;
        // A missing key leaves the value false, so a variant the manager never answered for counts
        // as unavailable.
        lastPluginManagerAdAvailable.TryGetValue(videoAdVariant, out lastPluginManagerAvailable);

        // Example: device allowed and online, manager not ready but earlier reported true, so the
        // result is true.
        isAvailable = isAvailable && lastPluginManagerAvailable;
        SignalAvailabilityChange(isAvailable, videoAdVariant);
        
        return isAvailable;
    }

    private void UpdatePluginManagerState(VideoAdVariant videoAdVariant)
    {
        if (PluginManager.IsPluginManagerReady)
             lastPluginManagerAdAvailable[videoAdVariant] = PluginManager.IsAnyVideoAdAvaileable(videoAdVariant.ToString());
 
    }
    #endregion AvailabilityChanged

    //Credit============
    #region Credit
    bool audioPauseState;
    
    /// <summary>
    /// The setter is private. The value changes only through UseVideoAdCredit, which subtracts one
    /// per call.
    /// </summary>
    public static  int VideoAdCredit
    {
        get { return Instance.videoAdCredit; }
        private set { Instance.videoAdCredit = value; }
    }
    int videoAdCredit;

    /// <summary>
    /// Использовать одну из видеореклам, доступных в кредит.
    /// </summary>
    public static void UseVideoAdCredit()
    {
        Instance.useVideoAdCredit();
    }
    void useVideoAdCredit()
    {
        VideoAdCredit--;
    }

    public static void ShowVideoAdOnly(VideoAdVariant variant)
    {
        Instance.showVideoAdOnly(variant);
    }
    
    /// <summary>
    /// Pauses only in the menu scene. It stores whether audio was already paused, so unpausing
    /// later keeps a pause the player had set.
    /// </summary>
    void PauseAudioForVideoAd()
    {
        if (AudioManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
        {
            audioPauseState = AudioManager.Instance.Pause;
            if (!audioPauseState)
                AudioManager.Instance.PauseImmediate();
        }
    }
    
    void UnpauseAudioForVideoAd()
    {
        // Resumes only when audio was playing before the ad. This relies on the audioPauseState
        // stored by PauseAudioForVideoAd.
        if (AudioManager.Instance != null && UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) && !audioPauseState)
            AudioManager.Instance.Pause = false;
    }
    
    public void showVideoAdOnly(VideoAdVariant videoVariant)
    {
        // Stored first, because the outcome handlers and cycle events read this field.
        lastVideoAdVariant = videoVariant;

        ShowWait();
        PauseAudioForVideoAd();
        
        // Subscribing before ShowVideoAd means the outcome is caught even if AdManager reports it
        // during that call.
        AdManager.VideoAdWatchingSuccess += HandleVideoAdWatchingSuccess1;
        AdManager.VideoAdWatchingFailure += HandleVideoAdWatchingFailure1;
        AdManager.VideoAdWatchingCancel += HandleVideoAdWatchingCancel1;

        AdManager.ShowVideoAd(lastVideoAdVariant.ToString());

        OnVideoAdCycleStarted();
    }
    
    void HandleVideoAdWatchingSuccess1()
    {
        HideWait();
        UnpauseAudioForVideoAd();
        
        // Each handler removes all three subscriptions, so one show gets one outcome and handlers
        // do not pile up across shows.
        AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
        AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
        AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;

        // Only a successful watch rechecks availability for the shown variant.
        updateAdAvailability(lastVideoAdVariant);

        OnVideoAdCycleCompleted();
    }

    void HandleVideoAdWatchingCancel1()
    {
        HideWait();
        UnpauseAudioForVideoAd();
        AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
        AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
        AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;

        OnVideoAdCycleCanceled();
    }
    
    void HandleVideoAdWatchingFailure1()
    {
        HideWait();
        UnpauseAudioForVideoAd();
        AdManager.VideoAdWatchingSuccess -= HandleVideoAdWatchingSuccess1;
        AdManager.VideoAdWatchingFailure -= HandleVideoAdWatchingFailure1;
        AdManager.VideoAdWatchingCancel -= HandleVideoAdWatchingCancel1;

        OnVideoAdCycleFailed();
    }
    
    #endregion

    #region Wait
    /// <summary>
    /// Dims every layer and shows the activity indicator. HideWait undoes both and runs once in
    /// each outcome handler.
    /// </summary>
    void ShowWait()
    {
        DimmManager.Instance.EnableDimm(true, DimmLayer.Everything);
        EtceteraWrapper.ShowActivityView();
    }

    void HideWait()
    {
        DimmManager.Instance.DisableDimm(true, DimmLayer.Everything);
        EtceteraWrapper.HideActivityView();
    }
    #endregion
    
    #region Video Events
    /// <summary>
    /// These static cycle events carry lastVideoAdVariant, not a value passed in by the caller.
    /// </summary>
    public static event Action<VideoAdVariant> VideoAdCycleStarted;
    void OnVideoAdCycleStarted()
    {
        if (VideoAdCycleStarted != null)
            VideoAdCycleStarted(lastVideoAdVariant);
    }

    public static event Action<VideoAdVariant> VideoAdCycleCompleted;
    void OnVideoAdCycleCompleted()
    {
        if (VideoAdCycleCompleted != null)
            VideoAdCycleCompleted(lastVideoAdVariant);
    }
    
    public static event Action<VideoAdVariant> VideoAdCycleFailed;
    void OnVideoAdCycleFailed()
    {
        if (VideoAdCycleFailed != null)
            VideoAdCycleFailed(lastVideoAdVariant);
    }

    public static event Action<VideoAdVariant> VideoAdCycleCanceled;
    void OnVideoAdCycleCanceled()
    {
        if (VideoAdCycleCanceled != null)
            VideoAdCycleCanceled(lastVideoAdVariant);
    }
    #endregion

}
