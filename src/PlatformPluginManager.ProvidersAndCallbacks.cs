using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using PM;
using PM.Utils;

using PM.RateThisApp;
using PM.NotificationCenter;
using ValvitixExtension;
using PM.iOS;
using PM.FreePoints;
using PM.Inapps.Payment;

#if UNITY_5
using UnityEngine.Networking;
#endif

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	public static void EnableTouchesforPMTesterGUI()
	{
        if(instance != null && instance.backdoorSemafor >0)
        {
            instance.backdoorSemafor--;
            instance.OnEnableAllTouches();
		}
	}
	
    public static void SetNewStartConfigForTest(bool onlyOnce, string configName)
	{
		if(onlyOnce)
            PlayerPrefs.SetString("PM_NEW_SINGLE_START_CNF_FOR_TEST",configName);
		else
            PlayerPrefs.SetString("PM_NEW_START_CNF_FOR_TEST",configName);
	}	
	
	public static void CancelNewStartConfigForTest()
	{	
        PlayerPrefs.DeleteKey("PM_NEW_START_CNF_FOR_TEST");
        PlayerPrefs.DeleteKey("PM_NEW_SINGLE_START_CNF_FOR_TEST");
	}
	
    public virtual void SendView(string appScreen)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SendView not implemented for this platform");
    }
    public virtual void SendEvent(string category, string action, string label)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SendEvent not implemented for this platform");
    }
    public virtual void SendEvent(string category, string action, string label, long value, string key, string val)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SendEvent not implemented for this platform");
    }
    public virtual void SendTiming(string category, long intervalInMilliseconds)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SendTiming not implemented for this platform");
    }
    public virtual void SetKey(string key, string value)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SetKey not implemented for this platform");
    }
    
    public virtual void EnableAdvertisingIdCollection()
    {
        if (PMLogger.DEBUG) PMLogger.Log("EnableAdvertisingIdCollection not implemented for this platform");
    }
    public virtual void ClearKey(string key)
    {
        if (PMLogger.DEBUG) PMLogger.Log("ClearKey not implemented for this platform");
    }
    public virtual void SetDryRun(bool mode)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SetDryRun not implemented for this platform");
    }
	public virtual void CreateTransaction(string transactionId, string affiliation, float revenue, float tax, float shipping, string currencyCode)
	{
        if (PMLogger.DEBUG) PMLogger.Log("CreateTransaction not implemented for this platform");
	}
	
	public virtual void CreateItem(string transactionId, string name, string sku, string category, float price, int quantity, string currencyCode)
	{
        if (PMLogger.DEBUG) PMLogger.Log("CreateItem not implemented for this platform");
	}
	
    private void RefreshConfigIfPossible()
    {
        if ((DateTime.Now - lastConfigRefresh).TotalMinutes > configRefreshDelay)
        {
            RefreshConfig();
        }
    }
    private void RefreshCrossPromoAndIconsIfPossible()
    {
        try
        {
            if ((DateTime.Now - PMCrossPromoMechanism.lastRefreshTime).TotalMinutes > CPRefreshTime)
            {
                if (PlayerPrefs.GetString("PM_CP_CONF", null) != PluginManager.GetRemoteParameter("PM_CROSS_PROMO_CONFIG"))
                {
                    PMCrossPromoMechanism.Instance.RefreshConfig(PluginManager.GetRemoteParameter("PM_CROSS_PROMO_CONFIG"));
                }
                else
                {
                    if (PlayerPrefs.GetString("PM_CP_CONF", null) != null)
                    {
                        PMCrossPromoMechanism.Instance.RefreshConfig(PlayerPrefs.GetString("PM_CP_CONF", null));
                    }
                }
                if (interactiveIcons != null)
                {
                    if (PluginManager.GetRemoteParameter("INTERACTIVE_ICONS_URL") != string.Empty)
                    {
                        interactiveIcons.LoadRemoteIconsList(PluginManager.GetRemoteParameter("INTERACTIVE_ICONS_URL"));
                    }

                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError("catch exception :"+ex.Message);
        }
    }

    protected void RefreshAppInstalledIfPossible()
    {
    }

    private void OnConfigurationWasChanged()
    {
        if (ConfigurationWasChangedEvent != null)
            ConfigurationWasChangedEvent();
    }
    private void onStartWithShortcutItem(string shortcutItem)
    {
        if (StartWithShortcutItemEvent != null)
            StartWithShortcutItemEvent(shortcutItem);
    }

    private bool CheckThatProviderIsDisabled(IProvider provider, PMProvider providerData)
    {
		int sum = 0;
        bool result = true;
        if (provider is IAdsProvider)
        {
			sum ++;
            if (!providerData.enableAds)
            {
                provider.IsProviderEnable = false;
            }
            else result = false;
        }
        if (provider is IBannerProvider)
        {
			sum ++;
            if (!providerData.enableBanners)
            {
                (provider as IBannerProvider).IsBannerEnable = false;
            }
            else result = false;
        }
        if (provider is IVideoAds)
        {
			sum ++;
            if (!providerData.enableVideo)
            {
                (provider as IVideoAds).IsVideoEnable = false;
            }
            else result = false;
        }
		if(sum == 0)	result = false;
        return result;

    }
    public IProvider InitProvider(string providerTag, PMProvider providerData)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("InitProvider " + providerTag + " type=" + providerData.className);
        if (BlockedProviders != null && BlockedProviders.Length > 0)
        {

            foreach (var blProvider in BlockedProviders)
                if (blProvider.Equals(providerTag))   
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("PM Init Provider blocked: " + providerTag);
					return null;
                }
        }
        var providerType = Type.GetType(providerData.className + ",Assembly-CSharp");

        if (providerType != null)
        {
            var obj = new GameObject(providerData.className, providerType);
            var provider = obj.GetComponent(providerType) as IProvider;
			if(CheckThatProviderIsDisabled(provider, providerData))	
				return null;
            string[] keysList = null;
            if (providerData.keys != null && providerData.keys.Length > 0)
            {
                keysList = new string[providerData.keys.Length];
                for (int i = 0; i != keysList.Length; i++)
                {
                    if (PluginManager.GetRemoteParameter(providerData.keys[i]) != string.Empty)
                        keysList[i] = PluginManager.GetRemoteParameter(providerData.keys[i]);
                    else if (PluginManager.GetLocalParameter(providerData.keys[i]) != string.Empty)
                        keysList[i] = PluginManager.GetLocalParameter(providerData.keys[i]);
                    else
                    {
                        if (PMLogger.DEBUG)
                            PMLogger.Log("PLUGIN MANAGER DOESN'T HAVE PARAMETER <" + providerData.keys[i] + "> SO ADD THIS PARAMETER TO PLIST OR XML");
                        QuitAppWhenMissingPlistKey(providerData.keys[i]);
                    }
                }
            }
            if (provider is IConsent)
            {
                bool consent;
                if (providerData.type == PMProviderType.ad)
                {
                    consent = consentManager.HasConsent(ConsentType.advertisements);
                }
                else if (providerData.type == PMProviderType.mix)
                {
                    consent = consentManager.HasConsent(ConsentType.advertisements) || consentManager.HasConsent(ConsentType.analytics);
                }
                else
                {
                    consent = consentManager.HasConsent(ConsentType.analytics);
                }
                (provider as IConsent).SetConsent(consent);
            }
			provider.Initialize(this.transform, keysList);
            int activityId = PMActivityTracker.StartTrackPluginActivityAndGetId(PMActivityType.init_provider, providerData.tag);
            StartCoroutine(WaitBeforeProviderIsInitialized(activityId));
            provider.FalseBackFromBackgroundEvent += new AdAction(BlockBackFromBackground);
            if (provider is IInterstitialTracking)
            {
                (provider as IInterstitialTracking).InterstitialCachedSuccessfulEvent += delegate(string provTag)
                {
                   OnInterstitialAvailable(provTag);
                };
                (provider as IInterstitialTracking).GetInterstitialRequestEvent += delegate(string provTag, string variant)
                {
                   if (!(provider is PMCrossPromoProvider))
                   {
                       adTracker.TrackRequest(providerTag, PMAdType.interstitial, string.Empty, variant, string.Empty);
                   }
                   OnInterstitialRequested(provTag);
                };
                (provider as IInterstitialTracking).InterstitialDisplayEvent += delegate(string provTag)
                {
                    if (!(provider is PMCrossPromoProvider))
                    {
                        adTracker.TrackDisplay(providerData.tag, PMAdType.interstitial, string.Empty, LastAd.Variant, string.Empty);
                    }
                    OnInterstitialDisplayed(provTag);
                };
                (provider as IInterstitialTracking).InterstitialClickedEvent += delegate(string provTag)
                {
                    if (!(provider is PMCrossPromoProvider))
                    {
                        adTracker.TrackClick(providerData.tag, PMAdType.interstitial, string.Empty, LastAd.Variant, string.Empty);
                    }
                    OnInterstitialClicked(provTag);
                };
            }
            if (provider is IVideoTracking)
            {
                (provider as IVideoTracking).VideoCachedSuccessfulEvent += delegate(string provTag)
                {
                    OnVideoAvailable(provTag);
                };
                (provider as IVideoTracking).GetVideoRequestEvent += delegate(string provTag, string variant)
                {
                   if (!(provider is PMCrossPromoProvider))
                   {
                       adTracker.TrackRequest(provTag, PMAdType.video, string.Empty, variant, string.Empty);
                   }
                   OnVideoRequested(provTag);
                };
                (provider as IVideoTracking).VideoDisplayEvent += delegate(string provTag)
                {
                   if (!(provider is PMCrossPromoProvider))
                   {
                       adTracker.TrackDisplay(provTag, PMAdType.video, string.Empty, LastVideo.Variant, string.Empty);
                   }
                   OnVideoDisplayed(provTag);
                }; 
                (provider as IVideoTracking).VideoClickEvent += delegate(string provTag)
                {
                   if (!(provider is PMCrossPromoProvider))
                   {
                       adTracker.TrackClick(provTag, PMAdType.video, string.Empty, LastVideo.Variant, string.Empty);
                   }
                   OnVideoClicked(provTag);
                };
            }
            if (provider is IAdsProvider)
            {
                (provider as IAdsProvider).EndOfAdEvent += new AdAction(EndOfAd);
                (provider as IAdsProvider).AdFailEvent += new AdAction(AdFail);
                (provider as IAdsProvider).EndOfMoreGamesEvent += new AdAction(EndOfMoreGames);
            }

            if (provider is ITouchesDisablingPossible)
            {
                (provider as ITouchesDisablingPossible).TouchesEnableEvent += new AdAction(OnEnableAllTouches);
                (provider as ITouchesDisablingPossible).TouchesDisableEvent += new AdAction(OnDisableAllTouches);
            }

            if (!providers.ContainsKey(providerData.tag))
                providers.Add(providerData.tag, provider);
            freePoints.AddNewProvider(providerData.tag, provider);


            if (providerData.alternativeTag != null)
            {
                for (int i = 0; i != providerData.alternativeTag.Length; i++)
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log(providerData.alternativeTag[i] + ",");
                    if (!providers.ContainsKey(providerData.alternativeTag[i]))
                    {
                        providers.Add(providerData.alternativeTag[i], provider);
                        freePoints.AddNewProvider(providerData.alternativeTag[i], provider);
                    }
                }
            }

            if (provider is IAdsProvider)
            {
                TryShowFirstAd();
            }
			return provider;
        }
        return null;
    }

    private void QuitAppWhenMissingPlistKey(string missingKey)
    {
        if (PluginManager.GetRemoteParameter("PM_FORCE_QUIT_ON") != "FALSE")
        {
            PluginManager.PopupButtonClickEvent += new AdActionString(HandlePopupButtonClickEvent);
            PluginManager.ShowPopup("YOU FORGOT KEY \"" + missingKey + "\" IN PLIST",
                                    "You forgot key \"" + missingKey + "\" in plist, application will be killed. Greetings from PM Team.",
                                    "OK");
        }
    }

    void HandlePopupButtonClickEvent(string value)
    {
        PluginManager.PopupButtonClickEvent -= new AdActionString(HandlePopupButtonClickEvent);
        Application.Quit();
    }

    IEnumerator WaitBeforeProviderIsInitialized(int activityId)
    {
        yield return new WaitForEndOfFrame();
        while (!isProvInit)
            yield return new WaitForEndOfFrame();
        PMActivityTracker.StopTrackPluginActivity(activityId);
        isProvInit = false;
    }
    IEnumerator WaitBeforeActivityIsEnd(int activityId)
    {

        while (!isProvInit)
            yield return new WaitForEndOfFrame();
        PMActivityTracker.StopTrackPluginActivity(activityId);
        isProvInit = false;
    }




    IEnumerator TryCacheUntilSuccess(string variant)
    {
        StartCoroutine(EndGotVideoRequestAfterDelay());
        while (freePoints.GetPointsForProvider(LastVideo.Name) < UnityEngine.PlayerPrefs.GetInt("video_points"))
        {
            if (PluginManager.IsAnyVideoAdAvaileable(variant))
            {
                gotVideoFromRequestNow = true;
                CacheSuccessEvent();
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    protected void HideBannerIfShowed()
    {
    }
	
	protected void InitCrossPromoMechanism ()
	{
		if(!providers.ContainsKey("AA"))
		{
			new GameObject ("PMCrossPromoProvider", typeof(PMCrossPromoProvider));
		}
	}
    private void OnRTAFail()
    {
        if (RateThisAppFailEvent != null)
        {
            RateThisAppFailEvent();
        }
    }

    protected void OnRTAWasOpen()
    {
        if (RateThisAppWasOpenEvent != null)
        {
            RateThisAppWasOpenEvent();
        }
    }

    private void OnRTASuccess()
    {
        if (RateThisAppSuccessEvent != null)
        {
            RateThisAppSuccessEvent();
        }
    }

    private void OnRateThisAppFail()
    {
        StartCoroutine(WaitBeforeEnableTouchesInRate());
        PMRTA.RateThisAppFailEvent -= OnRateThisAppFail;
        PMRTA.RateThisAppSuccessEvent -= OnRateThisAppSuccess;
        PMRTA.RateThisAppSuccessWithMailEvent -= OnRateThisAppSuccessWithMail;

        OnRTAFail();

        rta.gameObject.SetActive(false);
    }

    private void OnRateThisAppSuccessWithMail(int stars, string mail)
    {
        string address = PluginManager.GetRemoteParameter("PM_MAIL_FOR_FEEDBACK");
        if (address != string.Empty)
        {
        }

        OnRateThisAppSuccess(stars);
    }
	
    private void OnRateThisAppSuccess(int stars)
    {
        StartCoroutine(WaitBeforeEnableTouchesInRate());
        PMRTA.RateThisAppFailEvent -= OnRateThisAppFail;
        PMRTA.RateThisAppSuccessEvent -= OnRateThisAppSuccess;
        PMRTA.RateThisAppSuccessWithMailEvent -= OnRateThisAppSuccessWithMail;

        if (stars > 3)
        {
            PluginManager.DisplayAppReviewPage(PluginManager.GetLocalParameter("appId"));
            OnRTASuccess();
        }
        else
        {
            OnRTAFail();
        }
        PlayerPrefs.SetInt("PM_CAN_SHOW_RATE_ME", 1);
        rta.gameObject.SetActive(false);
    }

    #region Check installed implementation
    protected void OnCheckAppsInstalled(string[] appIds)
    {
        if (CheckAppsInstalledEvent != null)
        {
            CheckAppsInstalledEvent(appIds);
        }
    }
    #endregion

    #region Backup XML
    protected bool CanUseBackupXmlServer()
    {
        return PluginManager.GetLocalParameter("disable_backup_xml").ToUpper() != "TRUE";
    }
    protected string GetBackupXmlServer()
    {
        string backupUrl = PluginManager.GetLocalParameter("backup_ftp_url");
        if (string.IsNullOrEmpty(backupUrl))
        {
            backupUrl = "http://backup-host.example/backups/";
        }
        backupUrl = backupUrl.Trim();
        if (backupUrl[backupUrl.Length - 1] != '/')
        {
            backupUrl = backupUrl + "/";
        }
        return backupUrl;
    }
    #endregion

    protected void OnBackFromBackground()
    {
        try
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("PPM OnBackFromBackground");
            RefreshAppInstalledIfPossible();
            RefreshConfigIfPossible();
            RefreshCrossPromoAndIconsIfPossible();
            CheckLaunchAfterNotification();
            ClearLocalNotifications();
            if (BackFromBackgroundEvent != null)
                BackFromBackgroundEvent();
            if (PluginManager.GetRemoteParameter("DISABLE_PM_BACKGROUND").ToUpper() != "TRUE" && PlayerPrefs.GetInt("PM_BLOCK_ADS_AFTER_INAPP", 0) != 1)
            {
                if (gameState == PMGameState.gameplay && PluginManager.GetRemoteParameter("PM_BCKG_ON_GAMEPLAY") != "TRUE")
                {
                    return;
                }
                if ((float)(DateTime.Now - backgroundBeginTime).TotalSeconds > pmBackgroundDelayAd)
                {
                    if (!PMCrossPromoMechanism.IsAfterInitialization)
                    {
                        PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += AfterInitCPAndBeforeBackground;
                    }
                    else
                    {
                        HandleBackFromBackground();
                    }
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError("platform catch error:"+e.Message);
        }
    }

    /// <summary>
    /// Used to remove event listener to prevent infinity loop
    /// </summary>
    private void HandleBackFromBackgroundAfterGetAppInfo()
    {
        PMIOSApplicationInfo.RegisteredAppsUpdatedEvent -= HandleBackFromBackgroundAfterGetAppInfo;
        HandleBackFromBackground();
    }

    /// <summary>
    /// Used to remove event listener to prevent infinity loop
    /// </summary>
    private void AfterInitCPAndBeforeBackground()
    {
        PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent -= AfterInitCPAndBeforeBackground;
        HandleBackFromBackground();
    }

    protected void HandleBackFromBackground()
    {
        string bckgSeq = "FROM_BACKGROUND";
        if (PluginManager.GetLocalParameter("background_sequence") != string.Empty)
        {
            bckgSeq = PluginManager.GetLocalParameter("background_sequence");
        }
        if (CanShowRateThisApp() && PluginManager.GetRemoteParameter("PM_ENABLE_BCKG_RATE") == "TRUE")
        {
            DateTime lastRTADate = PMUtils.PlayerPrefsGetDate("PM_LastRTADate", DateTime.Now);

            if ((DateTime.Now - lastRTADate).TotalDays > backgroundRateTime)
            {
                PMUtils.PlayerPrefsSetDate("PM_LastRTADate", DateTime.Now);
                PluginManager.ShowRateThisApp();
            }
            else if (PlayerPrefs.GetInt("PM_BACKGROUND_AD_ACTIVE", 1) == 1)
            {
                StartCoroutine(DelayInv(bckgSeq, 1f));
            }
        }
        else if (PlayerPrefs.GetInt("PM_BACKGROUND_AD_ACTIVE", 1) == 1)
        {
            StartCoroutine(DelayInv(bckgSeq, 1f));
        }
    }

    IEnumerator DelayInv(String adVariant, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PluginManager.ShowAdWithVariant(adVariant);
    }


    protected void OnPluginManagerMakePause()
    {
        if (PluginManagerMakePauseEvent != null)
        {
            PluginManagerMakePauseEvent();
        }
    }
    protected void ExcludePlugins()
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("PM ExcludePlugins");

        ExcludeProviderByDevice();
        ExcludeProviders();
        ExcludePlugins("IOS", string.Empty);
        ExcludePlugins("APP", string.Empty);
        ExcludePlugins("PM", string.Empty);
        ExcludePlugins("IOS", "_VIDEO");
        ExcludePlugins("APP", "_VIDEO");
        ExcludePlugins("PM", "_VIDEO");
        ExcludePlugins("IOS", "_BANNER");
        ExcludePlugins("APP", "_BANNER");
        ExcludePlugins("PM", "_BANNER");
    }
    private void ExcludeProviderByDevice()
    {
        if (!string.IsNullOrEmpty(PluginManager.GetRemoteParameter("PM_EXCLUDE_PROVIDER_BY_DEVICE")))
        {
            var excludeProvider = PluginManager.GetRemoteParameter("PM_EXCLUDE_PROVIDER_BY_DEVICE").SplitWithoutEmpty(';');
            for (int i = 0; i != excludeProvider.Length; i++)
            {
                var tagbydevicetype = excludeProvider[i].SplitWithoutEmpty('-');
                if (tagbydevicetype.Length == 2)
                {
                    var typesString = tagbydevicetype[1].Split(",");
                    for (int j = 0; j != typesString.Length; j++)
                    {
                        if (typesString[j] == GetDeviceType().ToString() || typesString[j] == GetDeviceTypeString())
                        { 
                            providers.ExcludeProvider(tagbydevicetype[0]);
                            break;
                        }
                    }
                }
            }
        }
    }
    private void ExcludeProviders()
    {
        if (!string.IsNullOrEmpty(PluginManager.GetRemoteParameter("PM_EXCLUDE_PROVIDERS")))
        {
            var excludeProvider = PluginManager.GetRemoteParameter("PM_EXCLUDE_PROVIDERS").SplitWithoutEmpty(';');
            for (int i = 0; i != excludeProvider.Length; i++)
            {
                providers.ExcludeProvider(excludeProvider[i]);
            }
        }
    }

    private void ExcludePlugins(string kind, string providerType)
    {
        if (kind != "APP" && kind != "IOS" && kind != "PM")
            return;
        if (!string.IsNullOrEmpty(PluginManager.GetRemoteParameter("PM_EXCLUDE" + providerType + "_PROVIDER_WITH_" + kind + "_VERSION")))
        {
            var excludeProvider = PluginManager.GetRemoteParameter("PM_EXCLUDE" + providerType + "_PROVIDER_WITH_" + kind + "_VERSION").SplitWithoutEmpty(';');
            for (int i = 0; i != excludeProvider.Length; i++)
            {
                var providerAndVersion = excludeProvider[i].SplitWithoutEmpty('-');
                if (providerAndVersion.Length == 2)
                {
                    string provider = providerAndVersion[0];
                    bool higher = false;
                    if (provider.StartsWith(">") && provider.Length > 1)
                    {
                        higher = true;
                        provider = provider.Substring(1);
                    }


                    int[] currentVersion;
                    if (kind == "IOS")
                        currentVersion = ParseVersion(PMNativeUtils.GetOSVersion().ToString());
                    else if (kind == "APP")
                        currentVersion = ParseVersion(PMNativeUtils.GetAppVersion());
                    else if (kind == "PM")
                        currentVersion = ParseVersion("2.75.1");
                    else
                        return;
                    int[] providerVersion = ParseVersion(providerAndVersion[1]);
                    if (CompareVersion(currentVersion, providerVersion) <= 0 && !higher ||
                        CompareVersion(currentVersion, providerVersion) >= 0 && higher == true)
                    {
                        if (providerType == "_VIDEO")
                        {
                            providers.ExcludeVideoProvider(provider);
                        }
                        else if (providerType == "_BANNER")
                        {
                            providers.ExcludeBannerProvider(provider);
                        }
                        providers.ExcludeAdProvider(provider);
                    }
                }
            }
        }
    }

    #region Interactive icons
    private void OnInteractiveIconWasShown(int x ,int y)
    {
        if(InteractiveIconWasShownEvent != null)
        {
            InteractiveIconWasShownEvent(x, y);
        }
    }
    private void OnInteractiveIconWasHidden(int x, int y)
    {
        if (InteractiveIconWasHiddenEvent != null)
        {
            InteractiveIconWasHiddenEvent(x, y);
        }
    }
    #endregion Interactive icons


    protected void OnPluginManagerIsReady()
    {
        ExcludePlugins();
        freePoints.InitProviders(providers);
        if (PMLogger.DEBUG)
            PMLogger.Log("PLATFORMPLUGINMANAGER OnPluginManagerIsReady TIME=" + Time.realtimeSinceStartup);
        if (PluginManagerIsReadyEvent != null)
        {
            PluginManagerIsReadyEvent();
        }

        UnlockInapps();
        CheckLaunchAfterNotification();
        if (interactiveIcons != null)
        {
            if (PluginManager.GetRemoteParameter("INTERACTIVE_ICONS_URL") != string.Empty)
            {
                interactiveIcons.LoadRemoteIconsList(PluginManager.GetRemoteParameter("INTERACTIVE_ICONS_URL"));
            }
        }
        PMCameraControler.UpdateCamera();
        isPMReady = true;
    }
    #region inapps
    protected void UnlockInapps()
    {
        if (PluginManager.GetRemoteParameter("PM_FREE_INAPPS") != string.Empty)
        {
            String[] ids;
            ids = PluginManager.GetRemoteParameter("PM_FREE_INAPPS").Split(';');
            for (int k = 0; k != ids.Length; k++)
            {

                if (!string.IsNullOrEmpty(ids[k]))
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("Bought free inapp " + ids[k]);
                    if (!PluginManager.IsInappBought(ids[k]))
                    {
                        if (PMLogger.DEBUG)
                            PMLogger.Log("NEXT Bought free inapp " + ids[k]);
                        PluginManager.UnlockInapp(ids[k]);
                        PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + ids[k]), 1);
                    }
                }
            }
        }

        if (PluginManager.GetRemoteParameter("PM_DISABLE_FREE_INAPPS") != string.Empty)
        {
            String[] ids;
            ids = PluginManager.GetRemoteParameter("PM_DISABLE_FREE_INAPPS").Split(';');
            for (int k = 0; k != ids.Length; k++)
            {
                if (PMLogger.DEBUG)
                    PMLogger.Log("DISABLE free inapp " + ids[k]);
                if (!string.IsNullOrEmpty(ids[k]))
                {
                    if (PMLogger.DEBUG)
                        PMLogger.Log("NEXT DISABLE free inapp " + ids[k]);
                    if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + ids[k])) == 1)
                    {
                        PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + ids[k]), 0);
                        DisableInappUnlocking(ids[k]);
                    }
                }
            }
        }
    }

    #endregion
    #region Twitter
    protected void OnTwitterFollowFail(string twitterUser)
    {
        if (TwitterFollowFailEvent != null)
        {
            TwitterFollowFailEvent(twitterUser);
        }
    }
    protected void OnTwitterFollowSuccess(string twitterUser)
    {
        if (TwitterFollowSuccessEvent != null)
        {
            TwitterFollowSuccessEvent(twitterUser);
        }
    }

    protected void OnTwitterCheckFollowFail(string twitterUser)
    {
        if (TwitterCheckFollowFailEvent != null)
        {
            TwitterCheckFollowFailEvent(twitterUser);
        }
    }
    protected void OnTwitterCheckFollowSuccess(string twitterUser, bool isFollowing)
    {
        if (TwitterCheckFollowSuccessEvent != null)
        {
            TwitterCheckFollowSuccessEvent(twitterUser, isFollowing);
        }
    }
    #endregion

    #region Facebook

    protected void OnFacebookIsInitialized()
    {
        if (FacebookIsInitializedEvent != null)
        {
            FacebookIsInitializedEvent();
        }
    }
    protected void OnFacebookLoginCompleted(PMFacebookInfo info)
    {
        if (FacebookLoginCompletedEvent != null)
        {
            FacebookLoginCompletedEvent(info);
        }
    }
    protected void OnFacebookLoginFail()
    {
        if (FacebookLoginFailEvent != null)
        {
            FacebookLoginFailEvent();
        }
    }
    protected void OnFacebookLogout()
    {
        if (FacebookLogoutEvent != null)
        {
            FacebookLogoutEvent();
        }
    }
    protected void OnFacebookInviteCompleted()
    {
        if (FacebookInviteCompletedEvent != null)
        {
            FacebookInviteCompletedEvent();
        }
    }
    protected void OnFacebookInviteFail()
    {
        if (FacebookInviteFailEvent != null)
        {
            FacebookInviteFailEvent();
        }
    }
    protected void OnFacebookShareCompleted()
    {
        if (FacebookShareCompletedEvent != null)
        {
            FacebookShareCompletedEvent();
        }
    }
    protected void OnFacebookShareFail()
    {
        if (FacebookShareFailEvent != null)
        {
            FacebookShareFailEvent();
        }
    }
    protected void OnFacebookAppRequestCompleted()
    {
        if (FacebookAppRequestCompletedEvent != null)
        {
            FacebookAppRequestCompletedEvent();
        }
    }
    protected void OnFacebookAppRequestFail()
    {
        if (FacebookAppRequestFailEvent != null)
        {
            FacebookAppRequestFailEvent();
        }
    }
	
    protected void OnFacebookDeepLinking(string payload)
    {
        if (FacebookDeepLinkingEvent != null)
        {
            FacebookDeepLinkingEvent(payload);
        }
    }
    protected void LaunchAfterFBNotif()
    {
        if (LaunchAfterFBNotificationEvent != null)
        {

            LaunchAfterFBNotificationEvent();
        }
    }
    #endregion
    #region Push notifications

    protected void OnReceivePush(string json, string when)
    {
        if (ReceivePushEvent != null)
        {
            ReceivePushEvent(json, when);
        }
    }

    /// <summary>
    /// Called when [receive push with parameters].
    /// </summary>
    /// <param name="text">Notification text.</param>
    /// <param name="additionalData">The push object serialized to json (additonal json object field)</param>
    /// <param name="type">Notification type</param>
    protected void OnReceivePushWithParams(string text, string additionalData, string type)
    {
        if (ReceivePushWithParamsEvent != null)
        {
            ReceivePushWithParamsEvent(text, additionalData, type);
        }

        if (pushesQueue != null)
        {
            var p = new PMPush();
            p.additionalData = additionalData;
            p.text = text;
            var htypeSplits = type.Split('_');
            if (htypeSplits.Length == 2)
            {
                if (htypeSplits[0] == "AMPWF")
                {
                    p.isAMPWF = true;
                }
                else
                {
                    p.isAMPWF = false;
                }
                p.when = htypeSplits[1];
            }
            else
            {
                p.isAMPWF = false;
                p.when = "NORMAL";
            }

            pushesQueue.Enqueue(p);
        }
    }
    #endregion

    #region GetReward
    private void OnFailToGetReward(string failCode)
    {
        if (failToGetRewardEvent != null)
        {
            failToGetRewardEvent(failCode);
        }
    }
    private void OnGetRewardSuccess(string rewardType, int count)
    {
        if (getRewardSuccessEvent != null)
        {
            getRewardSuccessEvent(rewardType, count);
        }
    }
    #endregion

    #region videoThumbnails
    protected void OnThumbnailReadyAtFilePath(string filePath)
    {
        if (ThumbnailReadyAtFilePathEvent != null)
        {
            ThumbnailReadyAtFilePathEvent(filePath);
        }
    }
    protected void OnThumbnailLoadError()
    {
        if (ThumbnailLoadErrorEvent != null)
        {
            ThumbnailLoadErrorEvent();
        }
    }

    protected void OnThumbnailLoadSuccess(Texture2D tex)
    {
        if (ThumbnailLoadSuccessEvent != null)
        {
            ThumbnailLoadSuccessEvent(tex);
        }
    }

    #endregion

    #region videoErrors
    protected void OnVideoWatchedSuccess(int points)
    {
        bannersMechanism.BannerCanBeShowed();
        if (VideoWatchedWithSuccessEvent != null)
        {
            VideoWatchedWithSuccessEvent(points);
        }
    }

    private void OnVideoWatchingCancelled()
    {
        bannersMechanism.BannerCanBeShowed();
        if (VideoWatchingCancelledEvent != null)
        {
            VideoWatchingCancelledEvent();
        }
    }
    protected void OnFailWhileWathchingVideo()
    {

        bannersMechanism.BannerCanBeShowed();
        if (FailWhileWathchingVideoEvent != null)
        {
            FailWhileWathchingVideoEvent();
        }
    }
    #endregion

    #region OfferWall
    protected void OnFailWhileShowingOfferWall()
    {
        if (FailWhileShowingOfferWallEvent != null)
        {
            FailWhileShowingOfferWallEvent();
        }
    }
    protected void OnEarnPointsByOfferWall(int points)
    {
        if (EarnPointsByOfferWallEvent != null)
        {
            EarnPointsByOfferWallEvent(points);
        }
    }
    #endregion
}
