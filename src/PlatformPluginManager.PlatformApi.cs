/*
 * Supplies the default, platform-neutral bodies of the plugin manager's public API, which platform
 * subclasses can override. Many members only log under PMLogger.DEBUG and return a fixed fallback.
 * The working parts route video, offer-wall, rate-this-app and interactive-icon requests through
 * state held elsewhere in the partial class: the consent manager, freePoints, interactiveIcons,
 * bannersMechanism, providers and functionalityMatrix. Ad requests pass consent and functionality
 * gates before reaching freePoints, and an in-review flag built from CompareVersion also gates
 * features. Notification requests are buffered into fields or a list here, and static accessors
 * expose the singleton's last ads with an "Empty" placeholder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
using Polenter.Serialization;
using System;
using PM.NotificationCenter;

using PM.RateThisApp;
using PM.Utils;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	
	#region IPlatformPluginManager
	/// <summary>
	/// Ignores the key and returns a fixed currency code, so callers on platforms without store
	/// data still get a non-null string.
	/// </summary>
	public virtual string GetInappCurrencyCode(string key)
	{
		if (PMLogger.DEBUG) PMLogger.Log("GetInappCurrencyCode not implemented on that platform");
		return "USD";
	}
	
	/// <summary>
	/// Returns the string "0" for every key in this base version, so price parsing gets zero rather
	/// than null.
	/// </summary>
	public virtual string GetInappPriceWithoutSpecialCharacters(string key)
	{
		if (PMLogger.DEBUG) PMLogger.Log("GetInappPriceWithoutSpecialCharacters not implemented on that platform");
		return "0";
	}

    public virtual void RefreshConfig()
    {
        // readingXML blocks overlapping config loads; while one is running this request is dropped
        // silently, unlike the dictionary overload, which logs it.
        if (!readingXML)
        {
            InitXmlConfig();
        }
    }
    
    /// <summary>
    /// Same guard as the parameterless overload, but the load starts from the given URL.
    /// </summary>
    public virtual void RefreshConfig(string configUrl)
    {
        if (!readingXML)
        {
            InitXmlConfig(configUrl);
        }
    }
    
    public virtual void RefreshConfig(Dictionary<string, string> newXml)
    {
        if (!readingXML)
        {
            // The timestamp and readingXML are set before GetNewConfig, so a second refresh that
            // arrives during the load is rejected by the check above.
            this.lastConfigRefresh = System.DateTime.Now;
            readingXML = true;
            GetNewConfig(newXml);
        }
        else
        {
            if (PMLogger.DEBUG) PMLogger.Log("RefreshConfig not available at this moment, try later");
        }
    }
	
	public virtual bool IsInReview()
    {
		// True only when CompareVersion of the running version parts against the store version
		// parts is positive. DoIHaveNewestVersion uses the same comparison with >= 0, so an equal
		// version counts as newest but not as in review.
		return CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) > 0;
    }
	
	public virtual void UnlockInapp(string key)
	{
		if (PMLogger.DEBUG) PMLogger.Log("PlatformPluginManager :: Unlock Inapp " + key);
        // Stores 1 under a hashed PlayerPrefs key made from a fixed prefix plus the item key.
        // DisableInappUnlocking writes 0 to the key built the same way, so both must keep the same
        // prefix to address one entry.
        PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 1);
	}
	
	public virtual void DisableInappUnlocking(string key)
	{
		if (PMLogger.DEBUG) PMLogger.Log("PlatformPluginManager :: Disable Unlocking Inapp " + key);
        PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 0);
	}
    
    //-------------------------APPS HELPER--------------------------------
	public virtual void CheckThatAppsAreInstalled(string[] appIds)    
	{
		// Only logs in this base version; no app check is made.
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("CheckThatAppsAreInstalled");
		}
	}
	
	public virtual bool AppIsInstalled(string appId)
	{
		// With no platform query, every app is reported as not installed.
		return false;
	}
    //----------------------------------------END OF APPS HELPER-------------------------
    
    public virtual bool IsAnyVideoAdAvaileable(string variant)
    {
        // Needs two things. The review gate must pass: either not in review, or videos allowed in
        // review. And freePoints must exist and report a video for the variant. The null check
        // makes a missing freePoints yield false instead of throwing.
        return (!IsInReview() || IsFunctionalityEnableInReview(PMFunctionality.videos))
            && (freePoints != null && freePoints.IsAnyVideoAdAvailable(variant));
    }

  
    public virtual void ShowVideoForCoin(string variant, bool ignoreBlockAllAds)
    {
        // Three paths. If consents are not loaded yet, the request fails. If ad consent is
        // required but missing, the consent dialog opens and the video is deferred. Otherwise the
        // normal ad gate runs. Failures go through the WaitForVideoFail coroutine rather than a
        // direct callback.
        if (!consentManager.ConsentsReady)
        {
            StartCoroutine(WaitForVideoFail());
        }
        else if (consentManager.IsConsentRequired(ConsentType.advertisements) && !consentManager.HasConsent(ConsentType.advertisements))
        {
            // The variant is kept in a field because WaitForVideoConsent runs later without
            // arguments and needs it to start the video.
            variantBeforeConsent = variant;
            consentManager.ConsentsReadyEvent += WaitForVideoConsent;
            // consentReady is reset before the close handler is attached. If the dialog closes
            // before ConsentsReadyEvent fires, WaitForVideoConsentClose sees false and cancels the
            // video.
            consentReady = false;
            ConsentManager.GetConsentManager().ConsentCloseEvent += WaitForVideoConsentClose;
            consentManager.ShowConsent(ConsentType.advertisements);
        }
        else
        {
            // ignoreBlockAllAds is passed through to the gate. On refusal the method returns
            // before freePoints is touched.
            if (!IsShowingAdsPossible(PMFunctionality.videos, false, true, false, ignoreBlockAllAds))
            {
                StartCoroutine(WaitForVideoFail());
                return;
            }

            freePoints.ShowVideoForCoin(variant);
        }
    }
     /// <summary>
     /// Unsubscribes itself first, so it runs once per consent request. A close without consent
     /// readiness is reported as the user cancelling the video.
     /// </summary>
     void WaitForVideoConsentClose()
    {
        ConsentManager.GetConsentManager().ConsentCloseEvent -= WaitForVideoConsentClose;
        if (!consentReady)
        {
            OnVideoWatchingCancelled();
        }
    }
    void WaitForVideoConsent()
    {
        // Set before anything else so that the close handler, if it runs after this, does not also
        // cancel the video.
        consentReady = true;
        consentManager.ConsentsReadyEvent -= WaitForVideoConsent;
        
        if (consentManager.HasConsent(ConsentType.advertisements))
        {
            // This gate passes false for the last argument, so the ignoreBlockAllAds flag from the
            // original ShowVideoForCoin call is not carried across the consent step.
            if (!IsShowingAdsPossible(PMFunctionality.videos, false, true, false, false))
            {
                StartCoroutine(WaitForVideoFail());
                return;
            }
            freePoints.ShowVideoForCoin(variantBeforeConsent);
        }
        else
        {
            // Consent was refused in the dialog, so the deferred video is reported as failed.
            StartCoroutine(WaitForVideoFail());
        }
    }

    public virtual void CacheVideo(string variant)
    {
        // StartCoroutine starts a new coroutine on every call, so repeated calls for one variant
        // run retry loops side by side.
        StartCoroutine(TryCacheUntilSuccess(variant));
    }
    
    public virtual void ShowOfferWall(string variant)
    {
        // Offer walls use their own functionality flag and report failure synchronously through
        // OnFailWhileShowingOfferWall, not through a coroutine as videos do.
        if (!IsShowingAdsPossible(PMFunctionality.offer_walls, false, true))
        {
            OnFailWhileShowingOfferWall();
            return;
        }
        freePoints.ShowOfferWall(variant);
    }
    
    public virtual void GetOfferWallPoints(string variant)
    {
        // No gate or null check here, so freePoints must already be set when this is called.
        freePoints.GetOfferWallPoints(variant);
    }
    //------------------------------------
    
    
	//---------------------------STATS SDK METHODS----------------------------------------
	public virtual void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		// Event logging is a DEBUG-only warning in this base version; parameters are ignored.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD LogEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	//----------------------------------------------------------
	
	
	//---------------------------GAME ANALYTICS METHODS----------------------------------------
	public virtual void LogGAEvent(string[] parameters)
	{
		// The analytics methods below only warn under DEBUG. The value-taking variant logs the
		// same text as the plain one.
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGAEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	public virtual void LogGAEventWithValue(string[] parameters, float value)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGAEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	/// <summary>
	/// The overloads with and without a score both do nothing here beyond the warning.
	/// </summary>
	public virtual void LogGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3, int score)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGAProgressionEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	public virtual void LogGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGAProgressionEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	
	/// <summary>
	/// Resource flow data is discarded in this base version.
	/// </summary>
	public virtual void LogGAResourcessEvent(GAResourceFlowType flowType, string currency, int amount, string itemType, string itemId)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGAResourcessEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	public virtual void LogGABusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogGABusinessEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	/// <summary>
	/// The dimension setters are all warning-only here; no value is stored.
	/// </summary>
	public virtual void SetGADimension1(GADimensionDef1 value)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method SetGADimension1 IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	   
	public virtual void SetGADimension2(GADimensionDef2 value)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method SetGADimension2 IS NOT IMPLEMENTED ON THIS PLATFORM");
	}

	public virtual void SetGADimension3(GADimensionDef3 value)
	{
		 if (PMLogger.DEBUG) PMLogger.LogWarning("Method SetGADimension3 IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	//---------------------------------------------------
        
        
	//-------------------------FIKSU SDK METHODS-----------------------------------
	public virtual void LogFiksuEvent(string eventName)
	{
		// Event name is ignored; only the DEBUG warning is emitted.
		if (PMLogger.DEBUG) PMLogger.LogWarning("Method LogFiksuEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	//---------------------------------------------------
	
	
	
	//------------------------DEVICE HELPER--------------------------------------------------
	public virtual bool IsOpenGL2Enabled()
	{
		// Reports support by default when the platform cannot tell, so callers take the enabled
		// path.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD IsOpenGL2Enabled IS NOT IMPLEMENTED");
		return true;
	}
	
	public virtual PMDeviceType GetDeviceType()
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD GetDeviceType IS NOT IMPLEMENTED");
		// The enum's Unknown value and the string at 254 are the two fallbacks that callers see on
		// unsupported platforms.
		return PMDeviceType.Unknown;
	}
	
	public virtual string GetDeviceTypeString()
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD GetDeviceTypeString IS NOT IMPLEMENTED");
		return "Unknown";
	}

    public void RegisterInteractiveIconPlace(int x, int y, int iconSize)
    {
        // Icons are blocked by a remote kill switch, compared case-insensitively via ToUpper, or
        // when HAVE_XML_FROM_SERVER is stored as 0. An absent key defaults to 1, so only an
        // explicit 0 blocks.
        if (PluginManager.GetRemoteParameter("PM_INTERACTIVE_ICON_KILL").ToUpper() == "TRUE"
            || PlayerPrefs.GetInt("HAVE_XML_FROM_SERVER", 1) == 0)
            return;

        if (!IsIconsFunctionalityEnabled()) return;
        // On the first launch, icons stay hidden until realtimeSinceStartup passes timeOfLaunch.
        // For example, with timeOfLaunch at 30, a call at 12 seconds is ignored and one at 31 goes
        // through.
        if (firstFirstLaunch && Time.realtimeSinceStartup < timeOfLaunch)
        {
            if (PMLogger.DEBUG) PMLogger.Log("CAN'T SHOW INTERACTIVE ICON, first launch");
            return;
        }
        if (interactiveIcons != null)
        {
            // A missing interactiveIcons makes registration a silent no-op after all gates have
            // passed.
            interactiveIcons.RegisterIconPlace(x, y, iconSize);
        }
    }

    public void RegisterSceneInteractiveIcon(int iconID)
    {
		// Same gates as RegisterInteractiveIconPlace, but the icon is identified by id instead of
		// by screen position.
		if (PluginManager.GetRemoteParameter("PM_INTERACTIVE_ICON_KILL").ToUpper() == "TRUE"
			|| PlayerPrefs.GetInt("HAVE_XML_FROM_SERVER", 1) == 0)
			return;

		if (!IsIconsFunctionalityEnabled()) return;
		if (firstFirstLaunch && Time.realtimeSinceStartup < timeOfLaunch)
		{
			if (PMLogger.DEBUG) PMLogger.Log("CAN'T SHOW INTERACTIVE ICON, first launch");
			return;
		}
		
        if (interactiveIcons != null)
        {
            interactiveIcons.RegisterSceneInteractiveIcon(iconID);
        }
    }

    public void UnregisterInteractiveIconPlace(int x, int y, float timeToHide)
    {
        // Unregistering skips the first-launch delay check and calls IsFunctionalityEnable
        // directly, so no "functionality disabled" debug line is written.
        if (PluginManager.GetRemoteParameter("PM_INTERACTIVE_ICON_KILL").ToUpper() == "TRUE"
            || PlayerPrefs.GetInt("HAVE_XML_FROM_SERVER", 1) == 0
            || !IsFunctionalityEnable(PMFunctionality.interactive_icons))
            return;

        if (interactiveIcons != null)
        {
            interactiveIcons.UnregisterIconPlace(x, y, timeToHide);
        }
    }

    public void UnregisterSceneInteractiveIcon(int iconId, float timeToHide)
    {
        // Same gates as the other unregister calls; timeToHide is passed through unchanged.
        if (PluginManager.GetRemoteParameter("PM_INTERACTIVE_ICON_KILL").ToUpper() == "TRUE"
            || PlayerPrefs.GetInt("HAVE_XML_FROM_SERVER", 1) == 0
            || !IsFunctionalityEnable(PMFunctionality.interactive_icons))
            return;

        if (interactiveIcons != null)
        {
            interactiveIcons.UnregisterSceneInteractiveIcon(iconId, timeToHide);
        }
    }

    public void UnregisterAllInteractiveIconPlaces(float timeToHide)
    {
        // When gated off, the hide request is dropped, so icons already shown stay in place.
        if (PluginManager.GetRemoteParameter("PM_INTERACTIVE_ICON_KILL").ToUpper() == "TRUE"
            || PlayerPrefs.GetInt("HAVE_XML_FROM_SERVER", 1) == 0
            || !IsFunctionalityEnable(PMFunctionality.interactive_icons))
        {
            return;
        }

		if (interactiveIcons != null)
        {
            interactiveIcons.UnregisterAllIconPlaces(timeToHide);
        }
    }
    
    public void UnregisterAllInteractiveIcons(float timeToHide)
    {
        // Delegates with the same delay, so this clears registered places through the same gates.
        UnregisterAllInteractiveIconPlaces(timeToHide);
    }
    
    /// <summary>
    /// Wraps the functionality check to add a debug log when icons are disabled; used only by the
    /// register paths.
    /// </summary>
    bool IsIconsFunctionalityEnabled()
    {
        if (IsFunctionalityEnable(PMFunctionality.interactive_icons))
            return true;
        
        if (PMLogger.DEBUG) PMLogger.Log("Can't show Interactive Icon, functionality disabled!");
        return false;
    }
    
	public virtual bool CanShowRateThisApp()
    {
        // Needs the manager ready, no remote disable flag and no in-review state. Unlike the icon
        // kill switch, this compares exactly with "TRUE", so a lowercase value does not disable
        // it.
        return PluginManager.IsPluginManagerReady 
            && !(PluginManager.GetRemoteParameter("PM_RATE_ME_DISABLE") == "TRUE")
            && !PluginManager.IsInReview();
    }
    
    public virtual void ShowRateThisApp()
    {
        //hard kill of asset
        if (PluginManager.GetRemoteParameter("PM_RATE_ME_DISABLE") == "TRUE")
        {
            OnRTAFail();
            return;
        }

        if (PluginManager.IsPluginManagerReady)
        {
            // Unless the remote filter flag is exactly "TRUE", the store review page opens
            // directly for the appId parameter and success is reported at once, whatever the user
            // then does.
            if (PluginManager.GetRemoteParameter("PM_RATE_FILER_AGINST_STORE") != "TRUE")
            {
                PluginManager.DisplayAppReviewPage(PluginManager.GetLocalParameter("appId"));
                OnRTASuccess();
            }
            else
            {
                // Reuses the cached rta, then any PMRTA already in the scene, and only then
                // instantiates the Resources prefab, parenting it under this manager so it shares
                // its lifetime.
                if (rta == null)
                {
                    rta = (PMRTA) FindObjectOfType(typeof(PMRTA));
                    if (rta == null)
                    {
                        GameObject rtaGO = Instantiate(Resources.Load("PluginManager/RTA")) as GameObject;
                        rtaGO.name = "RTA";
                        rta = rtaGO.GetComponent<PMRTA>();
                        rta.transform.parent = transform;
                    }
                }
                
                // C# multicast events do not deduplicate subscriptions, so calling this again
                // before the handlers are removed makes each handler run more than once per
                // result.
                PMRTA.RateThisAppFailEvent +=  OnRateThisAppFail;
                PMRTA.RateThisAppSuccessEvent +=  OnRateThisAppSuccess;
                PMRTA.RateThisAppSuccessWithMailEvent += OnRateThisAppSuccessWithMail;
                // Touches are disabled before the dialog becomes active. CloseRateThisApp turns
                // them back on after a delay.
                OnDisableAllTouches();
                rta.gameObject.SetActive(true);
                OnRTAWasOpen();
                rta.ShowRTA();
            }
        }
        else
        {
            OnRTAFail();
        }
    }
    public virtual void CloseRateThisApp()
    {
        // Acts only while the dialog is showing, so a second close call does not report failure
        // again.
        if (rta != null && rta.gameObject.activeInHierarchy)
        {
            rta.gameObject.SetActive(false);
            // Touch input returns one second later through a coroutine, and a manual close is
            // reported as a failed rating via OnRTAFail.
            StartCoroutine(WaitBeforeEnableTouchesInRate());
            OnRTAFail();
        }
    }
    IEnumerator WaitBeforeRate()
    {
        yield return new WaitForSeconds(1f);
    }
    IEnumerator WaitBeforeEnableTouchesInRate()
    {
        yield return new WaitForSeconds(1f);
        // Runs after the one-second wait that starts this coroutine.
        OnEnableAllTouches();
    }
    
    public bool IsFunctionalityEnableInReview(PMFunctionality functionality)
    {
        // Reads functionalityMatrix at the enum's integer value, so the enum order must match the
        // matrix layout entry for entry.
        return functionalityMatrix[(int)functionality];
    }

    public bool IsFunctionalityEnable(PMFunctionality functionality)
    {
        // Reads the same matrix entry as IsFunctionalityEnableInReview.
        return functionalityMatrix[(int)functionality];
    }
    //----------------------------------------------------
    
    //-------------------------SOCIAL SHARE--------------------------------
	public virtual void OpenSharePanel(string[] items)
	{
		// The share overloads below only warn under DEBUG. Items, textures, titles and positions
		// are ignored.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}
	
	public virtual void OpenSharePanel(string[] items, Texture2D tex, string mailTitle)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IN NOT IMPLEMENTED");
	}
	
	public virtual void OpenSharePanel(string shareMsg, Texture2D tex, string mailTitle)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IN NOT IMPLEMENTED");
	}
	
	public virtual void OpenSharePanel(string[] items, string mailTitle)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}
	
	public virtual void OpenSharePanel(string[] items, Vector2 position)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}
	
	public virtual void OpenSharePanel(string[] items, string mailTitle, Vector2 position)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}
	
	public virtual void OpenShareWithGif(string[] items, string gifPath)
	{
		// GIF path and items are ignored in this base version.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD OpenShareWithGif IS NOT IMPLEMENTED");
	}
	public virtual void OpenShareWithGif(string[] items, string gifPath, Vector2 position)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD OpenShareWithGif IS NOT IMPLEMENTED");
	}
    //----------------------------------------------------
    
    //-------------------------FACEBOOK--------------------------------
    public virtual void ChangeNotificationText(string text)
    {
        
    }
    
    public virtual void FacebookLogin()
    {
        // The social login, share and graph methods below only log; completion handlers passed to
        // them are never invoked here.
        if (PMLogger.DEBUG) PMLogger.Log("FacebookLogin not implemented for this platform");
    }
    public virtual void FacebookLike()
    {
        
    }
    public virtual void FacebookLike(string fbPageUrl)
    {
        
    }
    public virtual void FacebookLike(PMFBSite site)
    {
        
    }
    public virtual void FacebookInvite(string subject, string inviteMessage, string inviteLink)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookInvite not implemented for this platform");
    }
    
    public virtual void FacebookInvite(string subject, string inviteMessage, string inviteLink, List<string> toFBUsers)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookInvite not implemented for this platform");
    }
    
    public virtual void FacebookShare(string subject, string link, string picture, string shareMessage)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookShare not implemented for this platform");
    }
    
    public virtual void FacebookShareWithTexture(string subject, string link, Texture2D picture, string shareMessage)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookShareWithTexture not implemented for this platform");
    }
	
	public virtual void FacebookShareForMacOS(string shareMessage, string shareLink) 
	{
		if (PMLogger.DEBUG) PMLogger.Log("FacebookShare not implemented for this platform");
    }
	
	public virtual void FacebookShareForMacOS(string subject, string link, string picture, string shareMessage, string redirectLink)
	{
		if (PMLogger.DEBUG) PMLogger.Log("FacebookShare not implemented for this platform");
	}
    
    public virtual void FacebookLogout()
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookLogout not implemented for this platform");
    }
    
    public virtual void FacebookGraphRequest(string path, HTTPMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
    }
    
    public virtual void FacebookGraphRequest(string path, HTTPMethod httpMethod, Action<string, object> completionHandler)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
    }
    
    public virtual void FacebookGraphRequest(string path, Action<string, object> completionHandler)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
    }
    
    public virtual void FacebookAppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler)
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
    }
    
    public virtual string FacebookUserId()
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
        // Returns an empty string rather than null, so callers can test for emptiness without a
        // null check.
        return string.Empty;
    }
    
    public virtual string FacebookAccessToken()
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookAccessToken not implemented for this platform");
        // Empty token means no session on this base platform.
        return string.Empty;
    }
    
    public virtual bool IsFacebookLoggedIn()
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
        // Reports not logged in. IsFacebookInitialized likewise reports false, so callers skip the
        // social features.
        return false;
    }
    
    public virtual bool IsFacebookInitialized()
    {
        if (PMLogger.DEBUG) PMLogger.Log("FacebookGraphRequest not implemented for this platform");
        return false;
    }
    //----------------------------------------------------
    
    
    //-------------------------TWITTER--------------------------------
	public virtual bool CanUserTweet()
	{
		// Reports that posting is unavailable; the posting methods below only warn.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD CanUserTweet IS NOT IMPLEMENTED");
		return false;
	}
	
	public virtual void Tweet(string status)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}
	
	public virtual void Tweet(string status, string pathToImage)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}
	
	public virtual void Tweet(string status, string pathToImage, string link)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}
	
	public virtual void TweetWithTexture(string status, Texture2D texture, string link)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD TweetWithTexture IS NOT IMPLEMENTED");
	}
	
	public virtual void TweetWithUrlGraphic(string status, string url, string link)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD TweetWithUrlGraphic IS NOT IMPLEMENTED");
	}
	
	public virtual void TwitterFollow(string twitterUser)
	{
		// Follow requests are dropped here, and CheckTwitterFollow produces no result either.
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD TwitterFollow IS NOT IMPLEMENTED");
	}
	
	public virtual void CheckTwitterFollow(string twitterUser)
	{
		if (PMLogger.DEBUG) PMLogger.LogWarning("METHOD CheckTwitterFollow IS NOT IMPLEMENTED");
	}
    //----------------------------------------------------

    //-------------------------PUSH NOTIFICATIONS---------------------------
    public void CopyToClipboard(string clipboard)
    {
    }

    public string PasteFromClipboard()
    {
        // Clipboard reading is delegated to PMNativeUtils on every platform rather than being
        // stubbed.
        return PMNativeUtils.PasteFromClipboard();
    }

    public virtual void SetPushNotificationAlert(bool enable)
    {
        // The flag is not stored; the call only logs.
        if (PMLogger.DEBUG) PMLogger.Log("SetPushNotificationAlert not implemented for this platform");
    }

    public virtual bool IsWhatsAppAvailable()
    {
        if (PMLogger.DEBUG) PMLogger.Log("IsWhatsAppAvailable not implemented for this platform");
        // Returns false so callers hide the messaging option on platforms without support.
        return false;
    }

    public virtual void SendWhatsAppMessage(string message)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SendWhatsAppMessage not implemented for this platform");
    }

    public virtual void SetInGameplay(bool inGameplay)
    {
        // Only stores the flag for other parts of the class; nothing else happens here.
        this.inGameplay = inGameplay;
    }

    public virtual void BlockAdsAfterBuyingInapp()
    {
        // Persisted in PlayerPrefs, so the block survives restarts; nothing in this code clears
        // it.
        PlayerPrefs.SetInt("PM_BLOCK_ADS_AFTER_INAPP", 1);
    }

    public virtual void ScheduleNotificationForDailyBonus(string message, DateTime fireDate, PMCalendarUnit repeatInterval)
    {

        // Records the request in fields only. A new call overwrites the previous message, date and
        // repeat interval.
        dailyBonusMessage = message;
        dailyBonusData = fireDate;
        dailyBonusRepeat = repeatInterval;
    }

    public virtual void ScheduleGameNotification(string message, DateTime fireDate, IDictionary parameters)
    {
        // With PM_DIRECT_NOTIFICATIONS set on Android or iOS, the notification is not queued in
        // this list. Otherwise it is appended, with the list created lazily on first use.
        // Duplicates are not filtered.
        if (Application.platform == RuntimePlatform.Android && PluginManager.GetParameter("PM_DIRECT_NOTIFICATIONS").ToUpper() == "TRUE")
        {
            int secondsUntilFire = (int)(fireDate - System.DateTime.Now).TotalSeconds;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && PluginManager.GetParameter("PM_DIRECT_NOTIFICATIONS").ToUpper() == "TRUE")
        {
        }
        else
        {
            if (gameNotifications == null)
            {
                gameNotifications = new List<PMGameNotif>();
            }
            gameNotifications.Add(new PMGameNotif(message, fireDate, parameters));
        }
    }

    public virtual void ClearNotificationForDailyBonus()
    {
        // Only the message is cleared; dailyBonusData and dailyBonusRepeat keep their old values.
        dailyBonusMessage = null;
    }

    public virtual void ClearGameNotifications()
    {
        // Mirrors ScheduleGameNotification: the buffered list is cleared only in the non-direct
        // mode, and a null list stays null.
        if (Application.platform == RuntimePlatform.Android && PluginManager.GetParameter("PM_DIRECT_NOTIFICATIONS").ToUpper() == "TRUE")
        {

        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && PluginManager.GetParameter("PM_DIRECT_NOTIFICATIONS").ToUpper() == "TRUE")
        {

        }
        else
        {
            if (gameNotifications != null)
            {
                gameNotifications.Clear();
            }
        }
        
    }
    void ClearGameConfigNotificaitons()
    {
        // Clears the list without replacing it, so references held elsewhere see it empty.
        if (gameConfigNotifications != null)
        {
            gameConfigNotifications.Clear();
        }
    }

    public virtual void ClearReceivedLocalNotifications()
    {
    }
    
    //----------------------------------------------------

    //---------------------GET REWARD FOR CODE------------------------------
    public virtual void GetRewardForCode()
    {
        // InitIfDoesntExist runs first with this transform, before the static GetRewardForCode
        // call.
        PMRewardForCode.InitIfDoesntExist(transform);
        PMRewardForCode.GetRewardForCode();
    }
    //----------------------------------------------------

    public virtual int GetAvailableIconsCount()
    {
        if (interactiveIcons != null)
        {
            // Zero when the icon system was never set up.
            return interactiveIcons.GetAvailableIconsCount();
        }
        return 0;
    }

    public virtual string GetDeviceLocalization()
    {
        // Returns the stored androidLang field rather than querying the device, unlike
        // GetDeviceLanguage.
        return androidLang;
    }

    public virtual string GetDeviceLanguage()
    {
        return PMNativeUtils.GetDeviceLang();
        
    }

    public virtual void SetGameState(PMGameState state)
    {
        // With the remote flag set, a gameplay request is turned into main_menu, and banners are
        // notified even if the state did not change.
        if (state == PMGameState.gameplay && PluginManager.GetRemoteParameter("PM_DISABLE_GAMEPLAY_STATE") == "TRUE")
        {
            gameState = PMGameState.main_menu;

            if (bannersMechanism != null)
            {
                bannersMechanism.GameStateWasChange();
            }
            return;
        }

        // Calls with the current state are ignored, so banners and interstitial caching are not
        // triggered again.
        if (gameState != state)
        {
            gameState = state;
            if (bannersMechanism != null)
            {
                bannersMechanism.GameStateWasChange();
            }
            // Entering any state other than gameplay caches an interstitial from provider "AA" if
            // it is registered and supports caching. The activity id is handed to a coroutine that
            // waits on it.
            if (state != PMGameState.gameplay && providers.ContainsKey("AA") 
                && providers["AA"] is ICachedInterstitial)
            {
                (providers["AA"] as ICachedInterstitial).CacheInterstitial("save");
                int activityId = PMActivityTracker.StartTrackPluginActivityAndGetId(PMActivityType.cache_interstitial, "AA");
                StartCoroutine(WaitBeforeActivityIsEnd(activityId));
            }
        }
    }
    
    public virtual bool DoIHaveNewestVersion()
    {
       // Non-negative comparison: an equal version counts as newest, and a store version that is
       // ahead gives false.
       return CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) >= 0;
    }
    
    public virtual PMGameState GetGameState()
    {
        return gameState;
    }
    
    public virtual void CheckCloudSaves()
    {
        // The cloud save and load methods below only log; file names and data are ignored.
        if (PMLogger.DEBUG) PMLogger.Log("CheckCloudSaves not implemented for this platform");
    }
    
    public virtual void ShowSelectUI()
    {
        if (PMLogger.DEBUG) PMLogger.Log("ShowSelectUI not implemented for this platform");
    }
    
    public virtual void SaveGame(string fileName, byte[] data)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SaveGame not implemented for this platform");
    }
    
    public virtual void SaveGame(string fileName, byte[] data, byte[] texture)
    {
        if (PMLogger.DEBUG) PMLogger.Log("SaveGame not implemented for this platform");
    }
    
    public virtual void DeleteGame(string fileName)
    {
        // Deletion request is only logged.
        if (PMLogger.DEBUG) PMLogger.Log("DaleteGame not implemented for this platform");
    }
    
    public virtual void LoadGameData(string fileName)
    {
        if (PMLogger.DEBUG) PMLogger.Log("LoadGameData not implemented for this platform");
    }
	
	#endregion
    
    /// <summary>
    /// These static accessors never return null. Without an instance or a recorded ad, each read
    /// builds a new Ad named "Empty", so two reads give different objects.
    /// </summary>
    public static Ad LastAd
    {
        get
        {
			if (instance != null && instance.lastAd != null)
			{
				return instance.lastAd;
			}
			return new Ad("Empty");
        }
    }
    
    public static Ad LastBanner
    {
        get
        {
			// GetActualBanner is called up to twice, and the returned banner is whatever the
			// mechanism holds at the second call.
			if (instance != null && instance.bannersMechanism != null && instance.bannersMechanism.GetActualBanner() != null)
			{
				return instance.bannersMechanism.GetActualBanner();
			}
			return new Ad("Empty");
        }
    }
    
    public static Ad LastVideo
    {
        get
        {
			// Same fallback rule as LastBanner, applied to freePoints' current video.
			if (instance != null && instance.freePoints != null && instance.freePoints.GetActualVideo() != null)
			{
				return instance.freePoints.GetActualVideo();
			}
			return new Ad("Empty");
        }
    }
    
    public static void DisableTouchesforPMTesterGUI()
	{
		if (instance != null)
		{
			// backdoorSemafor makes this one-shot: only the call that finds it at 0 disables
			// touches, and nothing here lowers it again.
			if (instance.backdoorSemafor == 0)
			{
				instance.backdoorSemafor++;
				instance.OnDisableAllTouches();
			}
		}
	}
}
