#define DEBUG_ON

#if UNITY_EDITOR || UNITY_STANDALONE
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;

public class EditorPluginManager : PlatformPluginManager 
{
	protected Ad actualAd;
	protected Ad actualBanner;
	
	private bool promptActive = false;
	private bool alertActive = false;
	
	private string title;
	private string message;
	private string[] buttons;
	private string[] placeholders;
	
	public EditorPluginManager() 
	{
		
	}
	
	public override bool IsSocialGamingSignedIn() 
	{
		return true;
	}
	
	public override void Initialize() 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("initialize editor");
		}
		InitParams();
		PluginManager.PluginManagerIsReadyEvent += delegate 	{
			
			doubleAdsOn = false;

		};
		base.Initialize();
	
	}
	
	public override void BlockAllAds()
	{
		base.BlockAllAds();
	}
	
	public override void UnlockAllAds()
	{
		base.UnlockAllAds();
	}
	
	protected override void PrepareUpdatePopup(string actualVersionOnAppstore)
	{
		
	}
	
	protected override bool TryShowAd(Ad ad) 
	{
		HideBannerIfShowed();
		if(providers[ad.Name] is IAdsProvider) 
		{ 
			bool result = (providers[ad.Name] as IAdsProvider).ShowAd(ad.Variant);
			if(result) 
			{ 
				ad.AdShowed();
				actualAd = ad;
			}
			return result;
		}
		else return (false);
	}
	
	public override void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope) 
	{
		Debug.LogWarning("NOT IMPLEMENTED FOR EDITOR");
	}
	
	public override void ShowLeaderboards(LeaderboardTimeScope timeScope) 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ShowLeaderboards NOT IMPLEMENTED FOR EDITOR");
		}
	}
	
	public override bool IsAchievementReached(string achievementId) 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("IsAchievementReached NOT IMPLEMENTED FOR EDITOR");
		}
		return false;
	}
	
	public override void ReportAchievement(string achevemenetId, float percent) 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ShowLeaderboards NOT IMPLEMENTED FOR ANDROID");
		}
	}
	
	public override void ResetAchievements() 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ResetAchievements NOT IMPLEMENTED FOR ANDROID");
		}
	}
	
	public override void ShowAchievements() 
	{
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ShowAchievements NOT IMPLEMENTED FOR ANDROID");
		}
	}
	
	protected override bool TryShowMoreGames(Ad ad)
	{
		HideBannerIfShowed();
		if(!(providers[ad.Name] is IAdsProvider)) 
		{
			return false;
		}
		bool result = (providers[ad.Name] as IAdsProvider).ShowMoreGames(ad.Variant);
		if(result) 
		{ 
			ad.AdShowed();
			actualAd = ad;
		}
		return result;
	}
	
	public override void OnApplicationPause(bool pause)
	{
		PM.Utils.PMLogger.Log("OVERRIDED ON APPLICATION PAUSE");
		if(!pause)
		{
			OnBackFromBackground();
		}
		base.OnApplicationPause(pause);
	}
	public override void ReportScore(int score, string leaderboardId) 
	{
		Debug.LogWarning("NOT IMPLEMENTED FOR EDITOR");
	}
	
	public override void GetWorldRank(string leaderboard) 
	{
		Debug.LogWarning("GetWorldRank NOT IMPLEMENTED FOR EDITOR");
		OnGetWorldRankSucesfull("100");
	}
	
	public override string GetGameCenterPlayerName() 
	{
		Debug.LogWarning("GetGameCenterPlayerName NOT IMPLEMENTED FOR ANDROID");
		return string.Empty;
	}
	
	
	
	public override void InitInapps(string[] keys) 
	{
		StartCoroutine(WaitBeforeInitInapps());
	}
	
	private System.Collections.IEnumerator WaitBeforeInitInapps() 
	{
		float time = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - time < 0.5f) 
		{
			yield return new WaitForEndOfFrame();
		}
		OnInitInappsSuccessfull();
		yield break;
	}
	
	public override void BuyInapp(string key) 
	{
		PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(key), 1);
		OnPurchaseSucesfull(key, false);
	}
	
	public override void UnlockInapp(string key) 
	{
		PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash(key), 1);
		OnPurchaseSucesfull(key, false);
		base.UnlockInapp(key);
	}
	
	public override bool IsInappBought(string key) 
	{
		return PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash(key), 0) > 0;
	}
	
	public override void DisplayAppInStore(string appId) 
	{
		DisplayAppInStore(appId, null, null);
	}
	
	public override void DisplayAppInStore(string appId, string campaignId, string affiliateId) 
	{
		Application.OpenURL("market://details?id=" + appId);
	}
	
	public override void RestoreInapps() 
	{	
		Debug.LogWarning("NOT IMPLEMENTED FOR EDITOR");
		OnRestoreInappsSuccesssfull();
	}
	
	public override void ShowPopup(string title, string message, string[] buttons) 
	{
		alertActive = true;
		this.title = title;
		this.message = message;
		this.buttons = buttons;
	}
	
	public override void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete) 
	{
		promptActive = true;
		this.title = title;
		this.message = message;
		placeholders = placeHolders;
	}
	
	public override void ShowUpdatePopup() 
	{
		OnUpdatePopupFinnished();
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("UPDATE POPUP FOR EDITOR IS NOT IMPLEMENTED");
		}
	}
	
	public override bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.LogWarning("ShowMailComposer IS NOT IMPLEMENTED FOR EDITOR");
		return false;
	}

	public override bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML)
	{
		Debug.LogWarning("ShowMailComposerWithAttachment IS NOT IMPLEMENTED FOR EDITOR");
		return false;
	}
	
	public override string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol) 
	{
		priceSymbol = string.Empty;
		Debug.LogWarning("GetInappPrice IS NOT IMPLEMENTED FOR EDITOR");
		return "0";
	}
	public override string GetAppLink()
	{
		Debug.LogWarning("GetAppLink IS NOT IMPLEMENTED FOR EDITOR");
		return string.Empty;
	}
	
	public override void BlockBackFromBackground()
	{
		Debug.Log("BlockBackFromBackground IS NOT IMPLEMENTED FOR EDITOR");
	}
	
	
	
	#region init
	protected override void InitUtilityProviders()
	{
		GameObject admProvidergo = new GameObject("ValvitixAdsProvider", typeof(ValvitixAdsProvider)); 
		providers.Add("AM", admProvidergo.GetComponent<ValvitixAdsProvider>());
		providers["AM"].Initialize(transform, null);
		(providers["AM"] as IAdsProvider).EndOfAdEvent += EndOfAd;
		
		//----- cross promo: its start runs the cross-promo mechanism, whose config handlers expect it
		GameObject cpProvidergo = new GameObject("PMCrossPromoProvider", typeof(PMCrossPromoProvider)); 
		PMCrossPromoProvider crossPromoProvider = cpProvidergo.GetComponent<PMCrossPromoProvider>();
		crossPromoProvider.InitializeOnStart(transform);
		providers.Add("AA", crossPromoProvider);
		crossPromoProvider.EndOfAdEvent += EndOfAd;
		crossPromoProvider.AdFailEvent += AdFail;
		crossPromoProvider.TouchesEnableEvent += OnEnableAllTouches;
		crossPromoProvider.TouchesDisableEvent += OnDisableAllTouches;
	}
	
	protected override void InitAdProviders()
	{
		//----- valvitix interstitials
		InitProvider("RM", ValvitixBanner.InterestitialProvider.RM, providers);
		InitProvider("CB", ValvitixBanner.InterestitialProvider.CB, providers);
		InitProvider("PH", ValvitixBanner.InterestitialProvider.PH, providers);
		InitProvider("IA", ValvitixBanner.InterestitialProvider.IA, providers);
		InitProvider("MP", ValvitixBanner.InterestitialProvider.MP, providers);
		InitProvider("MM", ValvitixBanner.InterestitialProvider.MM, providers);
		InitProvider("BP", ValvitixBanner.InterestitialProvider.BP, providers);
		InitProvider("AL", ValvitixBanner.InterestitialProvider.AL, providers);
		
		//----- cross promo
		if(!providers.ContainsKey("CP") && AdSequenceReader.usedTags.Contains("CP")) 
		{
			GameObject cpgo = new GameObject("PMCrossPromoProvider", typeof(PMCrossPromoProvider)); 
			providers.Add("CP", cpgo.GetComponent<PMCrossPromoProvider>());
			providers["CP"].Initialize(transform, null);
			(providers["CP"] as IAdsProvider).EndOfAdEvent += EndOfAd;
			(providers["CP"] as IAdsProvider).AdFailEvent += AdFail;
			(providers["CP"] as IAdsProvider).EndOfMoreGamesEvent += EndOfMoreGames;
			(providers["CP"] as ITouchesDisablingPossible).TouchesEnableEvent += OnEnableAllTouches;
			(providers["CP"] as ITouchesDisablingPossible).TouchesDisableEvent += OnDisableAllTouches;
		}
		
		//---- interactive
		if(!providers.ContainsKey("II")) 
		{
			GameObject iigo = new GameObject("InteractiveIconsProvider", typeof(InteractiveIconsProvider)); 
			providers.Add("II", iigo.GetComponent<InteractiveIconsProvider>());
			providers["II"].Initialize(transform, null);
		}
		
		//--- more games
		if(providers.ContainsKey("MG")) 
		{
			providers["MG"].Initialize(transform, null);
			(providers["MG"] as IAdsProvider).EndOfAdEvent += EndOfAd;
			(providers["MG"] as IAdsProvider).AdFailEvent += AdFail;
			providers["MG"].FalseBackFromBackgroundEvent += delegate 
			{
			};
			(providers["MG"] as ITouchesDisablingPossible).TouchesEnableEvent += OnEnableAllTouches;
			(providers["MG"] as ITouchesDisablingPossible).TouchesDisableEvent += OnDisableAllTouches;
			
		}
		
		//--- video rewarded ad
		if(!providers.ContainsKey("RTA") && AdSequenceReader.usedTags.Contains("RTA")) 
		{
			GameObject rtago = new GameObject("RTAProvider", typeof(RTAProvider)); 
			providers.Add("RTA", rtago.GetComponent<RTAProvider>());
			providers["RTA"].Initialize(transform, null);
			(providers["RTA"] as IAdsProvider).EndOfAdEvent += EndOfAd;
		}
	}
	
	private void InitProvider(string tag, ValvitixBanner.InterestitialProvider providerName, PMProvidersManager providers)
	{
		if(providers != null && !providers.ContainsKey(tag))
		{
			GameObject go = new GameObject(tag + "Provider", typeof(ValvitixAdsProvider)); 
			providers.Add(tag, go.GetComponent<ValvitixAdsProvider>());
			go.GetComponent<ValvitixAdsProvider>().ProviderName = providerName;
			providers[tag].Initialize(transform, null);
			(providers[tag] as IAdsProvider).EndOfAdEvent += EndOfAd;
		}	
	}
	
	private void InitParams()
	{
		/*--- loads config for editor simulation*/
		string path = "PluginManager/Editor/editorConfig";
		TextAsset editorPlist = Resources.Load(path) as TextAsset;
		if(editorPlist == null) 
		{
			Debug.LogWarning("WARNING!!! editorConfig not found! Place it under: " + path);
			return;
		}
		Dictionary<string, string> localParams = PlistSimpleReader.LoadPlist(editorPlist.text);
		
		if(!ParsePlist(localParams)) 
		{
			Debug.LogError("ERROR WHILE PARSING PLIST : " + PM.Utils.PMNativeUtils.GetBundleIdentifier() + ".plist , check this plist, you must add this to xcode manualy, but this is in xcode catalog");
			Application.Quit();
		}
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("Initialization params from plist");
		}
		localParameters = localParams;
		if(!localParameters.ContainsKey("TEST_INAPP")) 
		{ 
			localParameters.Add("TEST_INAPP", "RAZ_DWA_TRZY_JESTEM_INAPPEM_JAK TY"); 
		}
	}
	#endregion
	
	private void OnGUI() 
	{
		try
		{
		if(promptActive || alertActive) 
		{
			GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, 
			                 Screen.width * 0.5f, Screen.height * 0.5f), title);
			
			GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.35f, 
			                 Screen.width * 0.4f, Screen.height * 0.1f), message);
			
			if(alertActive)
			{
				float width = 0.4f / buttons.Length;
			
				for(int i = 0; i < buttons.Length; i++)
				{
					if(GUI.Button(new Rect(Screen.width * (0.3f + i * width), Screen.height * 0.6f, 
					                       Screen.width * width, Screen.height * 0.1f), buttons[i]))
					{
						alertActive = false;
						OnPopupClick(buttons[i]);
					}
				}
			}
			else if(promptActive) 
			{
				float width = 0.4f / placeholders.Length;
			
				for(int i = 0; i != placeholders.Length; i++) 
				{
					placeholders[i] = GUI.TextField(new Rect(Screen.width * (0.3f + i * width), Screen.height * 0.5f, 
			                                   Screen.width * width, Screen.height * 0.1f), placeholders[i]);
				}
			
				if(GUI.Button(new Rect(Screen.width * (0.3f), Screen.height * 0.6f, 
			                                   Screen.width * 0.18f, Screen.height * 0.1f), "OK")) 
				{
					promptActive = false;
					if(placeholders.Length == 1) { OnPomptFinished(placeholders[0]); }
					else if(placeholders.Length == 2) { OnPomptFinished(placeholders[0], placeholders[1]); }
				}

				if(GUI.Button(new Rect(Screen.width * (0.52f), Screen.height * 0.6f, 
			                                   Screen.width * 0.18f, Screen.height * 0.1f), "CANCEL")) 
				{
					promptActive = false;
					OnPomptCancelled();
				}
			}
		}
		}
		catch(Exception ex)
		{
			PM.Utils.PMLogger.LogWarning(ex.ToString());
		}
	}
	
	private bool ParsePlist(Dictionary<string, string> plist) 
	{
		PM.Utils.PMLogger.Log("PARSE PLIST PARSE PLIST", PM.Utils.PMLogLevel.HIGHEST, this);
		PM.Utils.PMLogLevel logLevel;
		if(TryParseEnum<PM.Utils.PMLogLevel>(plist, "PM_LOG_LEVEL", out logLevel))
		{
			PM.Utils.PMLogger.LogLevel = logLevel;
		}
		PM.Utils.PMLogger.Log("LogLevel is: " + PM.Utils.PMLogger.LogLevel, PM.Utils.PMLogLevel.HIGHEST, this);

		actualVersion = string.Empty + PM.Utils.PMNativeUtils.GetAppVersion();
		actualVersionParts = ParseVersion(actualVersion);
				  
		if(PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ACTUAL VERSION IS " + actualVersion);
		}
		
		if(!TryParseBool(plist, "PM_DEBUG_ON", out PM.Utils.PMLogger.DEBUG)) 
		{
			Debug.LogWarning("Missing key in plist: PM_DEBUG_ON");
			PM.Utils.PMLogger.DEBUG = false;
		}

		if(!TryParseBool(plist, "isLandscape", out isLandscape)) { return false; }
		if(!TryParseFloat(plist, "xmlUpdateInterval_hours", out xmlUpdateIntervalHours)) { return false; }
		string URLkey;
		TryGetString(plist, "xmlUrl", out URLkey);
		if(!TryGetString(plist, "xmlUrl", out xmlUrl)) { return false; }
		return true;
	}
}
#endif
