/*
 * Reports ad install, request, display and click events to a tracking server as HTTP GET requests
 * and raises matching static events. Initialize creates the per-provider counters and waits for
 * the plugin manager and then for consents. Outside the editor, it fills the user and app
 * parameters, chooses the server from configuration and tracks the install. Each Track method
 * builds a query URL from the shared userId, appId, platform, geo and MD5-based r value, then
 * sends it through a coroutine whose outcome is only logged. A missing unique app name or a remote
 * flag turns adTrackerOn off, which stops sending but not counting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ValvitixExtension;
using System.Text;
using System.Security.Cryptography;
using PM.Utils;

public class PMAdTracker : MonoBehaviour
{
	//events
	public static AdAction<String, PMAdType> 	RequestWasTrackedEvent;
	public static AdAction<String, PMAdType>	DisplayWasTrackedEvent;
    public static AdAction<String, PMAdType>	ClickedWasTrackedEvent;
	public static AdAction 						InstallWasTrackedEvent;

	//Instance
	public static PMAdTracker 					instance;

	//Event calls
	void OnRequestWasTracked (string providerTag, PMAdType adType){ if(RequestWasTrackedEvent != null) RequestWasTrackedEvent(providerTag, adType);}
	/// <summary>
	/// Besides raising the event, counts displays per ad type, and only for types listed in the
	/// switch.
	/// </summary>
	void OnDisplayWasTracked (string providerTag, PMAdType adType){ 
		if(DisplayWasTrackedEvent != null) 
			DisplayWasTrackedEvent(providerTag, adType); 
		switch (adType) 
		{
			case PMAdType.interstitial: 	interCounter 	++;break;
			case PMAdType.banner: 			bannerCounter 	++;break;
			case PMAdType.interactive_icon: iiCounter 		++;break;
			case PMAdType.video: 			videoCounter	++;break;
		}
	}
	void OnClickedWasTracked (string providerTag, PMAdType adType) { if(ClickedWasTrackedEvent != null) ClickedWasTrackedEvent(providerTag, adType);}
	void OnInstallWasTracked () { if(InstallWasTrackedEvent != null) InstallWasTrackedEvent();}
   
	int  interCounter  = 0;
	int  iiCounter	 = 0;
	int  mgCounter 	 = 0;
	int  videoCounter  = 0;
	int  bannerCounter = 0;
    /// <summary>
    /// Keyed by the provider string exactly as passed, before uppercasing; counts include calls
    /// made while tracking is off, and the count is sent as Repetition for providers other than AA.
    /// </summary>
    Dictionary<string, int> providerRequestsCounter;
    Dictionary<string, int> providerImpressionCounter;

	#region Configuration
	// Is tracker is on
    private bool adTrackerOn = true;
	
    private string serverUrl = "http://tracking.example";
#pragma warning disable 414
    private string uniqueAppName = string.Empty;
    private string geoLocalisation = string.Empty;
    private string platform = string.Empty;
#pragma warning restore 414
	private string userId = string.Empty;
	private string magicSecret = string.Empty;
	private string appId = string.Empty;
	#endregion
	
	#region Initialize
    /// <summary>
    /// Must run before any Track method, because the counter dictionaries are created only here and
    /// are null until then.
    /// </summary>
    public void Initialize()
    {
        providerImpressionCounter = new Dictionary<string, int>();
        providerRequestsCounter = new Dictionary<string, int>();

        if (PluginManager.IsPluginManagerReady)
        {
			InitializeWhenPMIsReady();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += InitializeWhenPMIsReady;
        }

		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: Initialize");

        instance = this;
    }
	
	/// <summary>
	/// A non-empty remote URL list takes precedence over the local one; if both are empty,
	/// serverUrl keeps its default and this path sends no install.
	/// </summary>
	void SetConfigiration()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: SetConfigiration");

		if(PluginManager.GetRemoteParameter("PM_AD_TRACKER_URL") != string.Empty)
		{
			ChooseBestServer(PluginManager.GetRemoteParameter("PM_AD_TRACKER_URL"));
		}
		else if (PluginManager.GetLocalParameter("PM_AD_TRACKER_URL") != string.Empty)
		{
			ChooseBestServer(PluginManager.GetLocalParameter("PM_AD_TRACKER_URL"));
		}
	}
	
	/// <summary>
	/// Only the first ';'-separated entry is used, whether the list holds one URL or several, so
	/// "a;b" selects "a".
	/// </summary>
	void ChooseBestServer(string serversUrl)
	{
		string [] urls = serversUrl.SplitWithoutEmpty(';');

		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: ChooseBestServer :: " + serversUrl);
		if (urls == null)
			return;
	
		if (urls.Length == 1)
		{	
			SetServer(urls[0]);
		}
		else if (urls.Length > 1)
		{
			SetServer(urls[0]);
		}
	}

	void SetServer(string serverUrl)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: SetServer :: " + serverUrl);
		this.serverUrl = serverUrl;
		
		// The install is tracked before PM_AD_TRACKER_ON is read, so a remote FALSE stops later
		// tracking but not the install attempt made by this call.
		if(serverUrl != null && adTrackerOn)
		{
			TrackInstall();
		}
		
		if(PluginManager.GetRemoteParameter("PM_AD_TRACKER_ON").ToUpper() == "FALSE")
		{
			adTrackerOn = false;
		}
	}


    /// <summary>
    /// Can run several times, from the plugin-ready event and the consents-ready event;
    /// unsubscribing first keeps at most one subscription of each. In the editor it stops before
    /// configuration, so adTrackerOn stays true but nothing is sent.
    /// </summary>
    void InitializeWhenPMIsReady()
    {
		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: InitializeWhenPMIsReady");

		PluginManager.PluginManagerIsReadyEvent -= InitializeWhenPMIsReady;
        ConsentManager.Instance.ConsentsReadyEvent -= InitializeWhenPMIsReady;

        if (!ConsentManager.Instance.ConsentsReady)
        {
            ConsentManager.Instance.ConsentsReadyEvent += InitializeWhenPMIsReady;
            return;
        }

        if (Application.isEditor)
        {
            return;
        }

        // Every later configuration change reruns server selection, which can call TrackInstall
        // again.
        PlatformPluginManager.ConfigurationWasChangedEvent += SetConfigiration;
		// The parameters go first: choosing the server already sends the install.
		SetAllParams();
		SetConfigiration ();
        // If SetServer already sent the install, the first-start flag is set and this call only
        // raises InstallWasTrackedEvent again.
        if(adTrackerOn)
			TrackInstall();
    }
	#endregion
	
	#region Register Installation on Tracker Server
	/// <summary>
	/// Builds lowercase hex with two digits per byte, so byte 0x0A becomes "0a" and a 16-byte MD5
	/// becomes 32 characters.
	/// </summary>
	string CreateMD5 (string stringToHash)
	{
		string result = string.Empty;
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(stringToHash));
        for (int i = 0; i < hash.Length; i++)
            result += Convert.ToString(hash[i], 16).PadLeft(2, '0');

		return result;
    }
	
	/// <summary>
	/// CreateMagicSecret runs last because the hash needs userId and appId to be set already.
	/// </summary>
	void SetAllParams()
	{	
		// geo - geo localisation
		// user - user id
		// app - app id
       
        // platform - platform name (android/ios/windows).
		CheckUniqueAppNameAndQuitIfIncorrect();
        platform = "android";
		
        // check tracking permission
		if (ConsentManager.Instance.HasConsent(ConsentType.analytics))
		{
			geoLocalisation = PMNativeUtils.GetAppstoreLang();
			userId = PMNativeUtils.GetAdvertisingId();
		}
		else
		{
			geoLocalisation = "XX";
			userId = ConsentManager.Instance.GetUserConsentId(32);
		}
        
        appId 				= PluginManager.GetLocalParameter("appId");
		CreateMagicSecret();
	}

	/// <summary>
	/// Unlike TrackInstall, this sends the install without checking the first-start flag or
	/// adTrackerOn.
	/// </summary>
	void RegisterInstallAfterReceivedPushToken (string token)
	{ 
		PlayerPrefs.SetInt("PM_AT_FIRST_START",1);
		string url = GetTrackInstallUrl();

		if (PMLogger.DEBUG)	
			PMLogger.Log ("PMAdTracker :: RegisterInstallAfterReceivedPushToken :: " + url);

		StartCoroutine(MakeRequestCoroutine(url));
	}
	
	/// <summary>
	/// The r value is the MD5 of a fixed prefix followed by userId and appId, each followed by '_',
	/// so it changes whenever either id changes.
	/// </summary>
	void CreateMagicSecret ()
	{
		magicSecret = CreateMD5("TRACKER_SALT_PLACEHOLDER_" + userId + "_" + appId + "_");
	}

    /// <summary>
    /// An empty unique_app_name, or "NPM123" together with a non-matching appId, turns tracking
    /// off. Unless the remote PM_FORCE_QUIT_ON is "FALSE", it also shows a popup whose button quits
    /// the app.
    /// </summary>
    void CheckUniqueAppNameAndQuitIfIncorrect()
    {
		uniqueAppName = PluginManager.GetParameter("unique_app_name");

        if (uniqueAppName == string.Empty || (uniqueAppName == "NPM123" && PluginManager.GetLocalParameter("appId") != "APP_STORE_ID_PLACEHOLDER"))
        {
	        if(PluginManager.GetRemoteParameter("PM_FORCE_QUIT_ON") != "FALSE")
			{
				PluginManager.PopupButtonClickEvent += HandlePopupButtonClickEvent;
				PluginManager.ShowPopup("YOU FORGOT KEY \"unique_app_name\" IN PLIST",
					                    "You forgot key \"unique_app_name\" in plist, application will be killed. Greetings from PM Team.",
					                    "OK");
			}
           	
			adTrackerOn = false;
        }
    }
	
	/// <summary>
	/// Any button value quits; unsubscribing first means a second popup would need a fresh
	/// subscription.
	/// </summary>
	void HandlePopupButtonClickEvent(string value)
	{
		PluginManager.PopupButtonClickEvent -= HandlePopupButtonClickEvent;
		Application.Quit();
	}



    string GetTrackInstallUrl()
    {
		// gen url...
		if (PMLogger.DEBUG)
			PMLogger.Log("PMAdTracker :: GetTrackInstallUrl");
		return GetBaseUrl("installed");
	}

    string GetRequestUrl(string provider, PMAdType adType, string promotedApp, string variant, string creative, int repetitions)
    {
		return GetAdTrackUrl ("requested", provider, adType, promotedApp, variant, creative, repetitions);
    }

    string GetDisplayUrl(string provider, PMAdType adType, string promotedApp, string variant, string creative, int repetitions)
    {
      	return GetAdTrackUrl ("displayed", provider, adType, promotedApp, variant, creative, repetitions);
    }

    string GetClickUrl(string provider, PMAdType adType, string promotedApp, string variant, string creative, int repetitions)
    {
		// Built inline rather than through GetAdTrackUrl, so the promoted app goes under From
		// instead of Ads.
		return serverUrl+"/trackcp/clicked" + "?r=" + magicSecret + "&User=" + userId + "&App=" + appId + "&Platform=" + platform + "&Geo=" + geoLocalisation.ToLower() + "&Provider=" + provider + "&Type=" + AdTypeToString(adType) + "&From=" + promotedApp + "&Placement=" + variant + "&Variant=" + creative + "&Repetition=" + repetitions;
    }

	string GetBaseUrl(string urlType)
	{
		return serverUrl + "/trackcp/" + urlType +
			"?r=" 			+ magicSecret + 
			"&User=" 		+ userId + 
			"&App=" 		+ appId + 
			"&Platform=" 	+ platform + 
			"&Geo=" 		+ geoLocalisation.ToLower();
	}
	string GetAdTrackUrl (string urlType, string provider, PMAdType adType, string promotedApp, string variant, string creative, int repetitions)
	{
		return GetBaseUrl(urlType) +
			"&Provider=" 	+ provider +
			"&Ads=" 		+ promotedApp + 
			"&Type=" 		+ AdTypeToString (adType) + 
			"&Placement=" 	+ variant + 
			"&Variant=" 	+ creative + 
			"&Repetition=" 	+ repetitions;
	}

    /// <summary>
    /// The PlayerPrefs flag is set before the request is sent, so the install is sent at most once
    /// per stored preferences even if that request fails.
    /// </summary>
    void TrackInstall()
    {
		if (PMLogger.DEBUG)	
			PMLogger.Log ("PMAdTracker :: TrackInstall 1");

        if (!adTrackerOn)
        {
            if (PMLogger.DEBUG) 
					PMLogger.Log ("PMAdTracker :: TrackRequest :: tracking is off");
            return;
         }

		OnInstallWasTracked();
        if (PlayerPrefs.GetInt("PM_AT_FIRST_START", 0) == 0)
        {
            PlayerPrefs.SetInt("PM_AT_FIRST_START", 1);

            string url = GetTrackInstallUrl();
			if (PMLogger.DEBUG)	
				PMLogger.Log ("PMAdTracker :: TrackInstall 2 :: " + url);
			StartCoroutine(MakeRequestCoroutine(url));
        }
    }
	
	/// <summary>
	/// For AA, matched case-insensitively, and for interactive icons, Repetition comes from
	/// PMActivityTracker for the promoted app; otherwise it is this provider's local request count,
	/// so a third call for "x" sends Repetition=3.
	/// </summary>
	public void TrackRequest(string provider, PMAdType adType, string promotedApp, string variant, string creative)
    {
		if(!providerRequestsCounter.ContainsKey(provider))
			providerRequestsCounter.Add(provider, 0);
		providerRequestsCounter[provider]++;
		
		if (!adTrackerOn)
        {
			if (PMLogger.DEBUG)	PMLogger.Log ("PMAdTracker :: TrackRequest :: tracking is off");
            return;
         }

        OnRequestWasTracked (provider, adType);
		string providerStr = provider.ToUpper();
		string url;
		if (providerStr == "AA" || adType == PMAdType.interactive_icon)
		{
			PMImpressionType imp = TranslatePMAdType(adType);
			url = GetRequestUrl(providerStr, adType, promotedApp, variant, creative, PMActivityTracker.CheckRequestCount(promotedApp, imp));	
		}
		else
		{
			url = GetRequestUrl(providerStr, adType, promotedApp, variant, creative, providerRequestsCounter[provider]);	
		}
		
		StartCoroutine(MakeRequestCoroutine(url));

     }

	/// <summary>
	/// Same scheme as TrackRequest but with impression counts; because OnDisplayWasTracked runs
	/// only when tracking is on, the per-type counters skip displays made while it is off.
	/// </summary>
	public void TrackDisplay(string provider, PMAdType adType, string promotedApp, string variant, string creative)
	{
		if(!providerImpressionCounter.ContainsKey(provider))
			providerImpressionCounter.Add(provider, 0);
		providerImpressionCounter[provider]++;

		if (!adTrackerOn)
        {
            if (PMLogger.DEBUG)
					PMLogger.Log ("PMAdTracker :: TrackRequest :: tracking is off");
            return;
        }

        OnDisplayWasTracked (provider, adType);

		string providerStr = provider.ToUpper();
		string url;
		if (providerStr == "AA" || adType == PMAdType.interactive_icon)
		{
			PMImpressionType imp = TranslatePMAdType(adType);
			url = GetDisplayUrl(providerStr, adType, promotedApp, variant, creative, PMActivityTracker.CheckImpressionCount(promotedApp, imp));
		}
		else
		{
			url = GetDisplayUrl(providerStr, adType, promotedApp, variant, creative, providerImpressionCounter[provider]);
		}
        StartCoroutine(MakeRequestCoroutine(url));
     }
	
	/// <summary>
	/// Adds the provider key so the lookup at the end cannot throw, but does not increment it, so
	/// Repetition equals the number of displays tracked for that provider.
	/// </summary>
	public void TrackClick(string provider, PMAdType adType, string promotedApp, string variant, string creative)
	{
		if(!providerImpressionCounter.ContainsKey(provider))
			providerImpressionCounter.Add(provider, 0);
		
		if (!adTrackerOn)
        {
			if (PMLogger.DEBUG)	PMLogger.Log ("PMAdTracker :: TrackRequest :: tracking is off");
            return;
        }

        OnClickedWasTracked (provider, adType);
			
		string providerStr = provider.ToUpper();
		string url;
		if (providerStr == "AA" || adType == PMAdType.interactive_icon)
		{
			PMImpressionType imp = TranslatePMAdType(adType);
			url = GetClickUrl(providerStr, adType, promotedApp, variant, creative, PMActivityTracker.CheckImpressionCount(
			                                       promotedApp, imp));
		}
		else
		{
			url = GetClickUrl(providerStr, adType, promotedApp, variant, creative, providerImpressionCounter[provider]);
		}
		
        StartCoroutine(MakeRequestCoroutine(url));
    }
	
	/// <summary>
	/// Video and any other type map to PMImpressionType.all.
	/// </summary>
	PMImpressionType TranslatePMAdType(PMAdType adType)
	{
		PMImpressionType imp;
		if(adType == PMAdType.banner)
			imp = PMImpressionType.cross_promo_banner;
		else if(adType == PMAdType.interstitial)
			imp = PMImpressionType.cross_promo_interstitial;
		else if(adType == PMAdType.interactive_icon)
			imp = PMImpressionType.interactive_icon;
		else
			imp = PMImpressionType.all;
		return imp;
	}
	
    /// <summary>
    /// The WWW is created in a separate try/catch because C# forbids yield return inside a try
    /// block that has a catch; a failed construction ends the coroutine without a request.
    /// </summary>
    IEnumerator MakeRequestCoroutine(string url)
    {
		WWW www;
		try
		{
			if (PMLogger.DEBUG)	
				PMLogger.Log ("PMAdTracker :: MakeRequestCoroutine :: " + url);
			www = new WWW(url);
		}
		catch
		{
			if (PMLogger.DEBUG)	
				PMLogger.Log ("PMAdTracker :: MakeRequestCoroutine :: catch error");
			
			www = null;
		}

		if (www != null)
		{
			if (PMLogger.DEBUG)
				PMLogger.Log ("PMAdTracker :: MakeRequestCoroutine :: yield www");
			yield return www;

			// Success and failure lead to no further action; errors are only logged in debug mode
			// and never retried.
			if (www.isDone && www.error == null)
            {
               // error to request is not a big deal. We can forget about it.
            }
            else if (PMLogger.DEBUG)
			{
                PMLogger.Log("PMAdTracker :: MakeRequestCoroutine :: error to send install to server :: " + www.error);
            }
		}
	}

	/// <summary>
	/// Unknown types give an empty string, leaving the URL with an empty Type value.
	/// </summary>
	string AdTypeToString(PMAdType adType)
	{
		if(adType == PMAdType.interstitial)
			return "in";
		if(adType == PMAdType.banner)
			return "bn";
		if(adType == PMAdType.interactive_icon)
			return "ii";
		if(adType == PMAdType.video)
			return "vi";
		return string.Empty;
	}
	#endregion
}
