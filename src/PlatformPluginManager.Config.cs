/*
 * Turns downloaded configuration dictionaries into manager state, PlayerPrefs entries and
 * local-notification data. Each dictionary the XmlLoader delivers is pushed onto xmlConfigs, and
 * GetNewConfig either redirects to another campaign XML or, when no redirect key applies, calls
 * AllConfigXmlsInterpretation. That method pops the stack, applies the result through
 * SetConfiguration and raises the success events. UpdateConfiguration merges a partial diff into
 * remoteParameters and runs the same SetConfiguration path. Pause, resume and quit handlers track
 * session time, schedule or clear local notifications and settle a pending RTA wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager {

	#region LocalLocation
	/// <summary>
	/// Copies notification settings into PlayerPrefs. For each key the local parameter is written
	/// first and the remote one second, so a non-empty remote value replaces the local one.
	/// </summary>
	private void LoadNotificationsFromServer() {
		if(PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_BODY") != string.Empty)
		{
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY", PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_BODY"));
		}
		if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY") != string.Empty)
		{
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY", PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY"));
		}

		// A remote "FALSE" vetoes differing texts; otherwise either side saying "TRUE" enables
		// them. Example: local TRUE and remote empty enables them, while local TRUE and remote
		// FALSE disables them.
		if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS").ToUpper() != "FALSE" 
			&& (PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS").ToUpper() == "TRUE"
				|| PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS").ToUpper() == "TRUE"))
		{
			if(PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_TEXTS") != string.Empty)
			{
				// The local parameter is a Resources path to a TextAsset, and its whole text is
				// stored as the notification texts.
				string sourceString = (Resources.Load(PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_TEXTS")) as TextAsset).text;
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_TEXTS", sourceString);
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS", "TRUE");
			}
			else
			{
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS", "FALSE");
			}
			// The remote texts URL is fetched in a coroutine, so its result overwrites the
			// Resources text stored above only after the download finishes.
			if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TEXTS") != string.Empty)
			{
				StartCoroutine(DownloadQueotes(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TEXTS")));
			}
		}
		else
		{
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS", "FALSE");
		}

		// The count starts at 0, so without a remote count the loop never runs and any previously
		// stored count stays as it was.
		int remoteNotificationsCount = 0;
		if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATIONS_COUNT") != string.Empty)
		{
			// An unparseable count leaves the method here, so LoadDefaultNotification at the end
			// is not called on this path.
			if(!int.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATIONS_COUNT"), out remoteNotificationsCount))
				return;
			PlayerPrefs.SetInt("PM_LOCAL_NOTIFICATIONS_COUNT", remoteNotificationsCount);
		}
		// Keys are 1-based: pass i = 0 reads and writes the suffix "_1".
		for(int i=0;i!=remoteNotificationsCount;i++)
		{
			string localizedText = PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_"+(i+1));
			// A language-specific body overrides the generic one. Example: with
			// SystemLanguage.German the key checked is "PM_LOCAL_NOTIFICATION_BODY_1_GERMAN".
			if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_"+(i+1)+"_"+Application.systemLanguage.ToString().ToUpper()) != string.Empty)
			{
				localizedText = PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_"+(i+1)+"_"+Application.systemLanguage.ToString().ToUpper());
			}

			if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("LoadNotificationsFromServer "+(i+1));

			float fireDateHours;
			// An entry is written only when its fire date parses as a float and it has non-empty
			// text; otherwise every key for that index keeps its earlier stored value.
			if(float.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_FIREDATE_"+(i+1)), out fireDateHours) && localizedText != string.Empty)
			{		
				if(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DAYS_"+(i+1) )!= string.Empty)
				{
					PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DAYS_"+(i+1), PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DAYS_"+(i+1)));
				}
				if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TIME_"+(i+1))!=string.Empty)
				{
					PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_TIME_"+(i+1), PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TIME_"+(i+1)));
				}
				int period;
				if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_PERIOD_"+(i+1))!=string.Empty && int.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_PERIOD_"+(i+1)), out period))
				{
					PlayerPrefs.SetInt("PM_LOCAL_NOTIFICATION_PERIOD_"+(i+1), period);
				}

				if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("LoadNotificationsFromServer "+(i+1)+" with firedate="+fireDateHours);

				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY_"+(i+1), localizedText);
				PlayerPrefs.SetFloat("PM_LOCAL_NOTIFICATION_FIREDATE_"+(i+1), fireDateHours);
				// The unlock-inapp value is stored even when it is empty, so a missing remote key
				// overwrites any earlier stored value with an empty string.
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_"+(i+1), PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_"+(i+1)));

				if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("LoadNotificationsFromServer "+(i+1)+" with unlock inapp="+PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_"+(i+1)));
			}
		}

		LoadDefaultNotification();
	}

	/// <summary>
	/// Yields until the WWW request completes, then stores the response text under the same key
	/// that LoadNotificationsFromServer fills from Resources.
	/// </summary>
	IEnumerator DownloadQueotes(string path)
	{
		WWW pathWWW = new WWW(path);
		yield return pathWWW;
		PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_TEXTS", pathWWW.text);
	}
	#endregion

	protected void CheckLaunchAfterNotification()
	{

	}

	protected void CheckLaunchAfterLocalNotification()
	{

	}

	protected void CheckLaunchAfterRemoteNotification()
	{

	}



	/// <summary>
	/// Raises the event only when it has subscribers; invoking a null delegate would throw.
	/// </summary>
	protected void OnRefreshConfigSuccess()
	{
		if (RefreshConfigSuccessEvent != null)
			RefreshConfigSuccessEvent();
	}

	protected void OnRefreshConfigFail()
	{
		if (RefreshConfigFailEvent != null)
			RefreshConfigFailEvent();
	}

	/// <summary>
	/// On pause, session time is accumulated only when the first-session or first-ad gating is
	/// active and PM is ready. Example: foreground stretches of 10 s and then 6 s give 16 s, which
	/// is at least 15 and ends the first session.
	/// </summary>
	public virtual void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (noAdsInFirstSession || delayBeforeFirstAd > 0.0f)
			{
				if (isPMReady)
				{
					sessionTime += Time.realtimeSinceStartup - sessionStartTime;
					PlayerPrefs.SetFloat("PM_SESSION_TIME", sessionTime);
					if (firstSession && sessionTime >= 15.0f)
					{
						firstSession = false;
					}
				}
			}
			// Pausing records when the app went to the background and schedules local
			// notifications.
			backgroundBeginTime = DateTime.Now;
			SetLocalNotifications();
		}
		else
		{
			// Resume restarts the foreground clock, so the next pause adds only the time spent in
			// foreground from now on.
			sessionStartTime = Time.realtimeSinceStartup;
			ClearLocalNotifications();
			if (waitForRTA)
			{
				waitForRTA = false;
				// More than 10 seconds since tryRTATime counts as success. Example: tryRTATime =
				// 100 with resume at 112 gives OnRTASuccess, while resume at 105 gives OnRTAFail.
				if (Time.realtimeSinceStartup - tryRTATime > 10.0f)
				{
					if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("PlatformPluginManager :: OnApplicationPause :: OnRTASuccess");
					OnRTASuccess();
				}
				else
				{
					if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("PlatformPluginManager :: OnApplicationPause :: OnRTAFail");
					OnRTAFail();
				}
			}
		}
	}

	/// <summary>
	/// Quitting also schedules local notifications, just as pausing does.
	/// </summary>
	private void OnApplicationQuit()
	{
		SetLocalNotifications();
	}

	/// <summary>
	/// Seeds the ad-timing and update fields from PlayerPrefs with fallback values (5 s between
	/// ads, no first-ad delay, first-session ads allowed). The timestamp is written with
	/// DateTime.Now.ToString and read back with DateTime.Parse, so both use the current culture.
	/// </summary>
	private void InitDefaultXmlParams()
	{
		timeOfChangeVersion = DateTime.Parse(PlayerPrefs.GetString("timeOfChangeVersion",DateTime.Now.ToString()));
		delayBetweenAds  = PlayerPrefs.GetFloat("delayBetweenAds",5.0f);
		delayBeforeFirstAdInFirstSession = PlayerPrefs.GetFloat("delayBeforeFirstAdInFirstSession",0.0f);
		delayBeforeFirstAd = PlayerPrefs.GetFloat("delayBeforeFirstAd",0.0f);
		if(PlayerPrefs.GetInt("noAdsInFirstSession",0) == 1)
			noAdsInFirstSession = true;
		else
			noAdsInFirstSession = false;
		updateString = PlayerPrefs.GetString("updateString","Bug fix");
		//Double ads on?
		if(PlayerPrefs.GetInt("doubleAdsOn",0) == 1)
			doubleAdsOn = true;
		else
			doubleAdsOn = false;

		LoadDefaultNotification();
	}

	private void InitXmlConfig(string configUrl)
	{
		// Records the refresh time and raises readingXML before the asynchronous load starts.
		lastConfigRefresh = System.DateTime.Now;
		readingXML = true;
		XmlLoader.instance.LoadXml(configUrl);
	}


	private void InitXmlConfig()
	{
		lastConfigRefresh = System.DateTime.Now;
		readingXML = true;
		// The single-start override wins over the persistent one and is deleted at once, so it
		// affects only this launch.
		xmlUrl = PlayerPrefs.GetString("PM_NEW_START_CNF_FOR_TEST", xmlUrl);
		xmlUrl = PlayerPrefs.GetString("PM_NEW_SINGLE_START_CNF_FOR_TEST", xmlUrl);
		PlayerPrefs.DeleteKey("PM_NEW_SINGLE_START_CNF_FOR_TEST");
		XmlLoader.instance.LoadXml(xmlUrl);
	}

	private void GetNewConfig(Dictionary<string, string> config)
	{
		// xmlConfigs.Count == 1 below marks the first dictionary of a chain; any campaign XML
		// loaded afterwards is stacked on top of it.
		if (xmlConfigs == null)
			xmlConfigs = new Stack<Dictionary<string, string>>();

		PMCrossPromoMechanism.AfterFirstConfig = true;

		xmlConfigs.Push(config);
		string tStr;

		// Only "FALSE" is written here; SetMainParameters later writes TRUE or FALSE for this key.
		if (TryGetString(config, "PM_CP_START_ON", out tStr) && tStr == "FALSE") {
			PlayerPrefs.SetString ("PM_CP_START_ON", "FALSE");
		}
		if (TryGetString(config, "PM_CP_START_IS_VIDEO", out tStr)) {
			if (tStr == "TRUE") 
			{
				PlayerPrefs.SetString("PM_CP_START_IS_VIDEO", "TRUE");
			}
			else
			{
				PlayerPrefs.SetString("PM_CP_START_IS_VIDEO", "FALSE");
			}
		}
		if (TryGetString(config, "PM_CP_AFTER_WHICH_START", out tStr)) {
			int count = 0;
			if(int.TryParse(tStr, out count))
			{
				PlayerPrefs.SetInt("PM_CP_AFTER_WHICH_START", count);
			}
		}

		if (TryGetString(config, "ACTUAL_VERSION_ON_APPSTORE", out tStr))
		{
			// The store version parts come only from the first config, so a campaign XML cannot
			// replace them here.
			if(!string.IsNullOrEmpty(tStr) && xmlConfigs.Count == 1)
			{
				actualVersionOnAppstoreParts = ParseVersion(tStr);
			}

			// When CompareVersion returns a negative value for the store version against
			// actualVersion and REVIEW_CAMPAIGN is set, that campaign is loaded. The return then
			// skips consents and campaign selection for this dictionary.
			if(CompareVersion(ParseVersion(tStr), ParseVersion(actualVersion)) < 0 
				&& TryGetString(config, "REVIEW_CAMPAIGN", out tStr))
			{
				LoadXmlWithName(tStr);
				return;
			}
		}

		// Cross-promo setup also runs only for the first config. A value that differs from the
		// cached PM_CP_CONF triggers a refresh; otherwise a cached config shows the first cross
		// promo.
		if (xmlConfigs.Count == 1 && TryGetString(config, "PM_CROSS_PROMO_CONFIG", out tStr)) 
		{
			if(PlayerPrefs.GetString("PM_CP_CONF", null) != tStr)
			{
				PMCrossPromoMechanism.Instance.RefreshConfig(tStr);
			}
			else if(PlayerPrefs.GetString("PM_CP_CONF", null) != null)
			{
				TryShowFirstCrossPromo();
			}
		}

		// Called for every dictionary that reaches this point, but StartConsents acts only while
		// consents have not started.
		StartConsents(config);


		var systemMemo = SystemInfo.systemMemorySize;
		var memoLimits = new int[] {512, 1024, 2048, 4096};
		var chosenCampaign = string.Empty;
		// Limits are scanned in ascending order and each match overwrites the choice, so the
		// largest matching limit wins. Example: 1500 MB matches 2048 and 4096, and
		// ADS_CAMP_MEMORY_4096 is used if both keys exist.
		for (int i = 0; i != memoLimits.Length; ++i) 
		{
			string parsedCampaign;
			if(systemMemo <= memoLimits[i] && TryGetString(config, "ADS_CAMP_MEMORY_" + memoLimits[i], out parsedCampaign))
			{
				chosenCampaign = parsedCampaign;
			}
		}

		
		// Priority order is tier and device class, then memory, then device type, then
		// ADS_CAMPAIGN, then ADS_CAMPAIGN_URL, then OVERRIDED_URL. Only when none applies are the
		// stacked configs interpreted here.
		if (TryGetCampaignByTierAndDeviceClass(config, out tStr))
		{
			LoadXmlWithName(tStr);
		}
		else if(chosenCampaign != string.Empty)
		{
			LoadXmlWithName(chosenCampaign);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN_" + PluginManager.GetDeviceTypeString().Replace(",", "_"), out tStr))
		{
			LoadXmlWithName(tStr);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN", out tStr))
		{
			tStr = ChangeCampaignForLocation(tStr, config);
			LoadXmlWithName(tStr);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN_URL", out tStr))
		{
			// A location rule that changes the URL value turns it into a campaign name; otherwise
			// the URL itself is loaded directly.
			var tChangedCampaign = ChangeCampaignForLocation(tStr, config);
			if (tChangedCampaign != tStr)
			{
				LoadXmlWithName(tChangedCampaign);
			}
			else 
			{
				if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("Load XML Campaign from url");
				XmlLoader.instance.LoadXml(tStr);
			}
		}
		else if(TryGetString(config, "OVERRIDED_URL", out tStr)) 
		{
			LoadXmlWithName(tStr);
		}
		else
		{
			AllConfigXmlsInterpretation();
		}
	}

	// The first config read, from the server, its cached copy or the local plist, starts the consents.
	private void StartConsents(Dictionary<string, string> config)
	{
		if(!consentManager.ConsentsStart)
		{
			// Consents can be switched off entirely by config. Otherwise WaitForFirstConsent is
			// subscribed before ConsentStart, so it catches the ready event.
			if(TryGetString(config, "PM_CONSENT_OFF") == "TRUE")
			{
				consentManager.TurnConsentOff();
			}
			else
			{
				consentManager.ConsentsReadyEvent += WaitForFirstConsent;

				consentManager.ConsentStart(TryGetString(config, "PM_CONSENT_ENDPOINT"), 
				                            TryGetString(config, "PM_CONSENT_TIMOEUT"), 
				                            TryGetString(config, "PM_CONSENT_COUNTRIES"),
				                            TryGetString(config, "PM_CONSENT_STYLE"));
			}
		}
	}

	void AfterInitCrossPromo()
	{
		// Unsubscribes before initialising, so the handler runs once per subscription.
		PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent -= AfterInitCrossPromo;
		PMCrossPromoMechanism.Instance.InitFirstAd(blockAllAds);
	}

	/// <summary>
	/// PM_TIERS holds a JSON object that maps tier names to arrays of localizations, and the first
	/// tier whose array contains the device localization is chosen. Example:
	/// {"T1":["US"],"T2":["PL"]} with "PL" selects T2, then ADS_CAMPAIGN_T2_&lt;class&gt; is tried,
	/// then ADS_CAMPAIGN_T2.
	/// </summary>
	bool TryGetCampaignByTierAndDeviceClass(Dictionary<string, string> config, out string campaign)
	{
		campaign = string.Empty;
		
		if (config.ContainsKey ("PM_TIERS")) 
        {
			// Malformed JSON, a non-object root or a non-array tier value throws or yields null
			// and lands in the catch, which gives false.
			try 
            {
				Dictionary<string, object>	tArrayData = MiniJSON.Json.Deserialize(config["PM_TIERS"].ToString()) as Dictionary<string, object>;

                string selectedTier = null;

                foreach (string tName in tArrayData.Keys)
                {
                    List<object> tArr = tArrayData[tName] as List<object>;
                    if (tArr.IndexOf(PluginManager.GetDeviceLocalization())!=-1)
                    {
						selectedTier = tName;
						break;
                    }
                }

				if(selectedTier != null)
				{
		            // Checking for Device Class
		            var tDeviceClass = GetDeviceClass();

		            if (config.ContainsKey("ADS_CAMPAIGN_" + selectedTier + "_"+tDeviceClass))
		            {
		                campaign = config["ADS_CAMPAIGN_" + selectedTier + "_" + tDeviceClass];
		                return true;
		            }
		            else if (config.ContainsKey("ADS_CAMPAIGN_" + selectedTier))
		            {
		                campaign = config["ADS_CAMPAIGN_" + selectedTier];
		                return true;
		            }
				}
			} 
			catch(Exception e) 
			{
				if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.LogWarning("Cannot parse PM_TIERS: " + e);
			}

			return false;
		}
		else 
		{
			return false;
		}
	}

	string GetDeviceClass()
	{
		// The device class is always empty, so the class-specific key checked is
		// "ADS_CAMPAIGN_<tier>_".
		return string.Empty;
	}

	string ChangeCampaignForLocation(string campaign, Dictionary<string, string> config)
	{
		var lang = androidLang;
		string sharedLocationCampaign, locationsText;
		// The shared location campaign applies when androidLang appears, case-insensitively, in
		// the semicolon-separated list. Example: lang "de" with "DE;FR" picks LOCATION_CAMPAIGN.
		if (TryGetString(config, "LOCATION_CAMPAIGN", out sharedLocationCampaign) && TryGetString(config, "LOCATIONS_FOR_CHANGE_CAMPAIGN", out locationsText))
		{
			var locations = locationsText.Split(';');
			for (int i = 0; i != locations.Length; ++i) 
			{
				if (locations[i].ToUpper() == lang.ToUpper())
				{
					campaign = sharedLocationCampaign;
				}
			}
		}

		string locationCampaign;
		// A per-language LOCATION_CAMPAIGN_<LANG> key overrides both the incoming campaign and the
		// shared one.
		if (TryGetString(config, ("LOCATION_CAMPAIGN_" + lang.ToUpper()),  out locationCampaign))
		{
			campaign = locationCampaign;
		}

		return campaign;
	}

	void LoadXmlWithName(string xmlName)
	{
		string campaigPath = PluginManager.GetLocalParameter("ftp_url");
		if (campaigPath == string.Empty || campaigPath == null)
		{
			campaigPath = "http://config.example/configs/";
		}
		// The name is appended with plain concatenation, so ftp_url must end with a separator.
		var campaignUrl = campaigPath + string.Empty + xmlName;
		// The full campaign URL is kept in PMLoadedCampaign and removed again if the load fails.
		PlayerPrefs.SetString ("PMLoadedCampaign", campaignUrl);
		// Both handlers are subscribed before LoadXml, and whichever one fires removes both, so a
		// single load leaves no handler behind.
		XmlLoader.instance.XmlLoadFailEvent += CampaignXmlLoadFail;
		XmlLoader.instance.XmlLoadEvent += CampaignXmlLoaded;
		XmlLoader.instance.LoadXml(campaignUrl);
	}

	void CampaignXmlLoadFail(string path)
	{
		PlayerPrefs.DeleteKey ("PMLoadedCampaign");
		XmlLoader.instance.XmlLoadFailEvent -= CampaignXmlLoadFail;
		XmlLoader.instance.XmlLoadEvent -= CampaignXmlLoaded;
	}

	void CampaignXmlLoaded(Dictionary<string, string> dict)
	{
		XmlLoader.instance.XmlLoadFailEvent -= CampaignXmlLoadFail;
		XmlLoader.instance.XmlLoadEvent -= CampaignXmlLoaded;
	}

	void AllConfigXmlsInterpretation()
	{
		// remoteParameters is cleared before the stacked dictionaries are reapplied, so keys
		// dropped from the server do not survive.
		if (remoteParameters != null)
			remoteParameters.Clear ();

		// The stack pops the most recently pushed dictionary first and the root config last, and
		// leaves xmlConfigs empty for the next chain.
		while(xmlConfigs.Count > 0)
			ConfigXmlInterpretation(xmlConfigs.Pop());

		PrepareUpdatePopup(actualVersionOnAppstore);
		
		// The update popup is shown when the running version compares below the store version.
		if (CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) < 0)
		{
			etceteraDisplayed = true;
			ShowUpdatePopup();
		}

		PlayerPrefs.SetInt ("HAVE_XML_FROM_SERVER", 1);

		// isXMLReaded is read before IsXMLReaded() runs, so providers are initialised only when
		// the flag was already set.
		if (isXMLReaded)
		{
			freePoints.InitProviders(providers);
		}

		SetConfiguration ();
		IsXMLReaded ();
		OnRefreshConfigSuccess ();
		OnConfigurationWasChanged ();
	}

	private void SetConfiguration()
	{
		// Main parameters are applied before sequences, providers and notifications, which read
		// the values set here.
		SetMainParameters ();
		LoadSequences (remoteParameters);
		providers.PluginManagerIsStarted();

		LoadNotificationsFromServer();
	}

	/// <summary>
	/// Diff values are stored through ToString. Existing keys are overwritten and new ones added,
	/// and nothing is removed; the refresh success event is not raised on this path.
	/// </summary>
	private void UpdateConfiguration(Dictionary<string, object> diff)
	{
		if (remoteParameters == null)
			remoteParameters = new Dictionary<string, string>();
		
		var iterator1 = diff.Keys.GetEnumerator();
		while (iterator1.MoveNext())
		{
			if(remoteParameters.ContainsKey(iterator1.Current))
			{
				remoteParameters[iterator1.Current] = diff[iterator1.Current].ToString();
			}
			else
			{
				remoteParameters.Add(iterator1.Current, diff[iterator1.Current].ToString());
			}
		}
		
		SetConfiguration ();
		OnConfigurationWasChanged ();
	}
	
	/// <summary>
	/// Most settings change only when their key is present. A delay key that fails to parse falls
	/// back to a fixed default; for example, PM_BACKGROUND_AD_DELAY "abc" gives 30.
	/// </summary>
	private void SetMainParameters()
	{
		string tempString = string.Empty;
		float tempFloat = 0;
		bool tempBool = false;

		if(PluginManager.GetRemoteParameter("PM_APP_appId") != string.Empty && PluginManager.GetRemoteParameter("PM_APP_appId") != appId)
		{
			appId = PluginManager.GetRemoteParameter("PM_APP_appId");
		}

		// Any value other than "FALSE", including an empty one, stores TRUE.
		if(PluginManager.GetParameter("PM_CP_START_ON") == "FALSE")
		{
			PlayerPrefs.SetString("PM_CP_START_ON", "FALSE");
		}
		else 
		{
			PlayerPrefs.SetString("PM_CP_START_ON", "TRUE");
		}

		if(PluginManager.GetRemoteParameter("PM_CP_START_IS_VIDEO") == "TRUE")
		{
			PlayerPrefs.SetString("PM_CP_START_IS_VIDEO", "TRUE");
		}
		else
		{
			PlayerPrefs.SetString("PM_CP_START_IS_VIDEO", "FALSE");
		}

		if(PluginManager.GetRemoteParameter("PM_CROSS_PROMO_CONFIG") != string.Empty)
		{
			if(PlayerPrefs.GetString("PM_CP_CONF", null) != PluginManager.GetRemoteParameter("PM_CROSS_PROMO_CONFIG"))
			{
				PMCrossPromoMechanism.Instance.RefreshConfig(PluginManager.GetRemoteParameter("PM_CROSS_PROMO_CONFIG"));
			}
			else if(PlayerPrefs.GetString("PM_CP_CONF", null) != null)
			{
				TryShowFirstCrossPromo();
			}
		}

		if (PluginManager.GetRemoteParameter("PM_REFRESH_ICONS_TIME") != string.Empty)
		{
			float tTimer;
			if(float.TryParse(PluginManager.GetRemoteParameter("PM_REFRESH_ICONS_TIME"), out tTimer) && interactiveIcons != null) 
			{
				interactiveIcons.SetRefreshTime(tTimer);
			}
		}
		//Interactive Icons
		if (PluginManager.GetRemoteParameter("PM_II_LAUNCH_DELAY") != string.Empty)
		{
			int n;
			if (int.TryParse(PluginManager.GetRemoteParameter("PM_II_LAUNCH_DELAY"), out n))
				timeOfLaunch = n;
		}
		
		//Ads cooldown delay
		if (PluginManager.GetRemoteParameter("PM_BACKGROUND_AD_DELAY") != string.Empty)
		{
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_BACKGROUND_AD_DELAY"), out pmBackgroundDelayAd))
				pmBackgroundDelayAd = 30.0f;
		}

		//Cross promo refresh delay
		if (PluginManager.GetRemoteParameter("PM_CP_REFRESH_DELAY") != string.Empty)
		{
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_CP_REFRESH_DELAY"), out CPRefreshTime))
				CPRefreshTime = 60.0f;
		}

		//Video refresh delay
		if (PluginManager.GetRemoteParameter("PM_VIDEO_DELAY") != string.Empty)
		{
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_VIDEO_DELAY"), out autoCacheDelay))
				autoCacheDelay = 1.5f;
		}

		//Background rate delay
		if (PluginManager.GetRemoteParameter("PM_BCKG_RATE_DELAY") != string.Empty)
		{
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_BCKG_RATE_DELAY"), out backgroundRateTime))
				backgroundRateTime = 1.0f;
		}
		


		//Config refresh delay
		if (PluginManager.GetRemoteParameter("PM_CONFIG_REFRESH_DELAY") != string.Empty)
		{
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_CONFIG_REFRESH_DELAY"), out configRefreshDelay))
				configRefreshDelay = 10.0f;
		}

		// Slot 5 is also set by ENABLE_INTERACTIVE_ICONS below, so when both keys are present that
		// later one decides.
		if (PluginManager.GetRemoteParameter("ENABLE_ICONS").ToUpper() == "TRUE")
		{
			functionalityMatrix[5] = true;
		}
		else if (PluginManager.GetRemoteParameter("ENABLE_ICONS").ToUpper() == "FALSE")
		{
			functionalityMatrix[5] = false;
		}

		if(PluginManager.GetRemoteParameter("PM_DEBUG_ON").ToUpper() == "TRUE")
		{
			PM.Utils.PMLogger.DEBUG = false;
			// A console GameObject is created under this manager only when none exists yet.
			if(!Console.isInstance)
			{
				GameObject consoleObject = new GameObject("PluginManagerConsole", typeof(Console));
				consoleObject.transform.parent = transform;
			}
			PM.Utils.PMLogger.Log("Config enabling DEBUG log, remote parameter is TRUE", this);
		}
		else if(PluginManager.GetRemoteParameter("PM_DEBUG_ON").ToUpper() == "FALSE")
		{
			if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.LogWarning("Config disabling DEBUG log", this);
			PM.Utils.PMLogger.DEBUG = false;
		}

		var tLogLevelNew = PluginManager.GetParameter("PM_LOG_LEVEL");
		PM.Utils.PMLogLevel logLevel;
		// The log level changes only when PM_LOG_LEVEL is non-empty and TryGetEnum accepts it as a
		// PMLogLevel.
		if (!string.IsNullOrEmpty(tLogLevelNew) && TryGetEnum(tLogLevelNew, out logLevel))
		{
			if (PM.Utils.PMLogger.DEBUG)
			{
				PM.Utils.PMLogger.Log("LogLevel [PM_LOG_LEVEL] is : " + logLevel, PM.Utils.PMLogLevel.HIGHEST, this);
			}
			PM.Utils.PMLogger.LogLevel = logLevel;
		}

		if (TryGetString(remoteParameters, "UPDATE_DESCRIPTION", out tempString))
		{
			updateString = tempString;
		}

		if (TryParseBool(remoteParameters, "DOUBLE_ADS", out tempBool))
		{
			doubleAdsOn = tempBool;
		}

		if (TryParseFloat(remoteParameters, "DELAY_BETWEEN_ADS", out tempFloat))
		{
			delayBetweenAds = tempFloat;
		}

		if (TryParseFloat(remoteParameters, "DELAY_BEFORE_FIRST_AD_IN_FIRST_SESSION", out tempFloat))
		{
			delayBeforeFirstAdInFirstSession = tempFloat;
		}

		if (TryParseBool(remoteParameters, "PM_NO_ADS_IN_FIRST_RUN", out tempBool))
		{
			noAdsInFirstSession = tempBool;
		}

		if (TryParseFloat(remoteParameters, "PM_DELAY_BEFORE_FIRST_AD", out tempFloat))
		{
			delayBeforeFirstAd = tempFloat;
		}

		if (TryGetString(remoteParameters, "ACTUAL_VERSION_ON_APPSTORE", out tempString))
		{
			// The stored version defaults to the running app version. A different store version
			// restarts timeOfChangeVersion and resets updatePopupCounter to 0.
			var storedVersion = PlayerPrefs.GetString("actualVersionOnAppstore",PM.Utils.PMNativeUtils.GetAppVersion() + "");
			if(tempString != storedVersion)
			{		
				timeOfChangeVersion = DateTime.Now;
				PlayerPrefs.SetInt("updatePopupCounter",0);
			}

			if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log("ACTUAL_VERSION_ON_APPSTORE with tempString="+tempString);

			actualVersionOnAppstore = tempString;
			actualVersionOnAppstoreParts = ParseVersion(actualVersionOnAppstore);
		}
		
		// Slot map: 0 banners, 1 interstitials, 2 video, 3 more games, 4 offer walls, 5 icons, 6
		// game center. Values other than TRUE or FALSE leave the slot unchanged.
		if (TryGetString(remoteParameters, "ENABLE_VIDEO", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[2] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[2] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_INTERACTIVE_ICONS", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[5] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[5] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_OFFER_WALLS", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[4] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[4] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_INTERESTITIALS", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[1] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[1] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_MORE_GAMES", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[3] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[3] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_BANNERS", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[0] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[0] = false;
			}
		}
		if (TryGetString(remoteParameters, "ENABLE_GAME_CENTER", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[6] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[6] = false;
			}
		}
	}
}
