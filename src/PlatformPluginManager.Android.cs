/*
 * Sets up the plugin manager and runs its interstitial, cached-ad, more-games, screen-ad and
 * in-app checks. Initialize creates the child components in a fixed order, updates launch markers
 * in PlayerPrefs, wires component events to this class and starts the XML config load. The manager
 * becomes ready only after both IsInitialized and IsXMLReaded have run, in either order.
 * OnPluginManagerIsReady may then wait until the cross-promo mechanism finishes its own init. The
 * show methods walk an ad sequence until one ad starts or the walk runs out, then log the show and
 * record lastAd, which BlockAllAds later uses. Many virtual members are defaults that only log in
 * debug builds and return fixed values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using PM.Utils;
using PM.MoreGames;
using PM.FreePoints;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager{
		#region Events
		
		/// <summary>
		/// Adds a handler without a lock. It snapshots the field, builds the combined delegate and
		/// lets CompareExchange store it only if the field still holds the snapshot. If another
		/// thread changed the field first, the loop retries with the newer value, so neither
		/// subscription is lost.
		/// </summary>
		public event AdActionString FailToGetRewardEvent{
			add {
		        AdActionString handler = failToGetRewardEvent;
		        AdActionString handlerOld = null;
		        do {
		            handlerOld = handler;
		            // CompareExchange returns the value the field held before the call, which
		            // equals handlerOld only when the swap took place.
		            handler = System.Threading.Interlocked.CompareExchange<AdActionString>(ref failToGetRewardEvent, (AdActionString)System.Delegate.Combine(handlerOld, value), handler);
		        } while ((object)handler != (object)handlerOld);
			}
			// Same retry loop with Delegate.Remove. Removing a handler that was never added leaves
			// the list as it was, and the loop ends after one pass.
			remove {
			    AdActionString handler = failToGetRewardEvent;
			    AdActionString handlerOld = null;
			    do {
			        handlerOld = handler;
			        handler = System.Threading.Interlocked.CompareExchange<AdActionString>(ref failToGetRewardEvent, (AdActionString)System.Delegate.Remove(handlerOld, value), handler);
			    } while ((object)handler != (object)handlerOld);
			}
		}
		
		/// <summary>
		/// Same lock-free add and remove pattern, for the success event that carries a string and
		/// an int.
		/// </summary>
		public event AdAction<string, int> GetRewardSuccessEvent{
			add {
			    AdAction<string, int> handler = getRewardSuccessEvent;
			    AdAction<string, int> handlerOld = null;
			    do {
			        handlerOld = handler;
			        handler = System.Threading.Interlocked.CompareExchange<AdAction<string, int>>(ref getRewardSuccessEvent, (AdAction<string, int>)System.Delegate.Combine(handlerOld, value), handler);
			    } while ((object)handler != (object)handlerOld);
			}
			remove {
			    AdAction<string, int> handler = getRewardSuccessEvent;
			    AdAction<string, int> handlerOld = null;
			    do {
			        handlerOld = handler;
			        handler = System.Threading.Interlocked.CompareExchange<AdAction<string, int>>(ref getRewardSuccessEvent, (AdAction<string, int>)System.Delegate.Remove(handlerOld, value), handler);
			    } while ((object)handler != (object)handlerOld);
			}
		}
		#endregion
		
		/// <summary>
		/// Both flags are set by IsXMLReaded and IsInitialized, so this is true only once both have
		/// been called.
		/// </summary>
		public bool IsPluginManagerReady{
			get{ return isXMLReaded && isInitialized; }
		}
		
		public bool IsFirstSession{
			get{ return firstSession;}
		}
		
		/// <summary>
		/// Default that does nothing but log in debug builds.
		/// </summary>
		public virtual void RegisterPush(){
			if (PMLogger.DEBUG) {
				PMLogger.Log("RegisterPush NOT IMPLEMENTED ON THIS PLATFORM");
			}
		}

		/// <summary>
		/// Order matters here: banners come before providers because providers.Initialize takes
		/// bannersMechanism, and free points come after providers because they receive it. The
		/// XmlLoader handlers are attached before InitXmlConfig, so a load that finishes during
		/// that call still reaches GetNewConfig or ConfigXmlReadFail.
		/// </summary>
		public virtual void Initialize()
		{
			if (PMLogger.DEBUG) {
				Debug.Log("PM for android version" + GetFormatedVersionString());
			}
			if (PMLogger.DEBUG)
			{
				Debug.Log("Start PPM init");
			}
			
			//set the instace
			instance = this;
			// Launch counter: the first run reads the default 0 and stores 1, and each later
			// Initialize adds one.
			PlayerPrefs.SetInt("PM_NUMBER_OF_STARTS", PlayerPrefs.GetInt("PM_NUMBER_OF_STARTS", 0) + 1);
			
			//clear loaded campaign
			PlayerPrefs.SetString("PMLoadedCampaign", string.Empty);
			
			// A new interstitial semaphore is made on every Initialize. CacheAdWithVariant bans
			// and unbans ad names on it.
			interstitialSemafor = new PMAdSemafor("INTERSTITIAL", 3);
			
			appstoreLang = string.Empty;
			androidLang = string.Empty;

			GameObject _gObj;
			// The GameObject constructor that takes component types adds the component, and
			// GetComponent fetches it back. The object is parented under this manager's transform.
			_gObj = new GameObject("PMLocalizationManager", new Type[] {typeof(PMLocalizationManager)} );
	        _gObj.transform.parent  = this.transform;
			PMLocalizationManager _manager = (PMLocalizationManager) _gObj.GetComponent(typeof(PMLocalizationManager));
			_manager.Initialize();

			_gObj = new GameObject("PMAdTracker", new Type[] {typeof(PMAdTracker)} );
	        _gObj.transform.parent  = this.transform;
			adTracker = (PMAdTracker) _gObj.GetComponent(typeof(PMAdTracker));
			adTracker.Initialize();

			//test for first first
			if (PlayerPrefs.GetInt("PM_FIRST_FIRST", 0) == 0) {
				// This key is written only here, so firstFirstLaunch is true only when the stored
				// prefs lack the marker. Every later run reads 1.
				PlayerPrefs.SetInt ("PM_FIRST_FIRST", 1);
				firstFirstLaunch = true;
			}
			else{
				firstFirstLaunch = false;
			}
			
			//test for first session
			if (PlayerPrefs.GetInt("PM_FIRST_SESSION", 0) == 0) {
				// Same one-time pattern under its own key, setting firstSession.
				PlayerPrefs.SetInt ("PM_FIRST_SESSION", 1);
				firstSession = true;
			}
			else{
				firstSession = false;
			}
			
			// If the stored version differs from actualVersion, the first-in-version flag becomes
			// 1 and the stored version is updated; if they match, the flag becomes 0. For example,
			// stored "1.2" and actual "1.3" give 1, and the next launch gives 0. On the very first
			// run only the version is stored, and the flag is left untouched.
			if(PlayerPrefs.HasKey("APP_VERSION")){
				if(PlayerPrefs.GetString("APP_VERSION") != actualVersion){
					PlayerPrefs.SetInt(FIRST_IN_VERSION_KEY, 1);
					PlayerPrefs.SetString("APP_VERSION", actualVersion);
				}
				else{
					PlayerPrefs.SetInt(FIRST_IN_VERSION_KEY, 0);
				}
			}
			else{
				PlayerPrefs.SetString("APP_VERSION", actualVersion);
			}
			// The session clock starts now, while sessionTime resumes from the total saved in
			// prefs.
			sessionStartTime = Time.realtimeSinceStartup;
			sessionTime = PlayerPrefs.GetFloat("PM_SESSION_TIME", 0);
			
            pushesQueue = new List<PMPush>();

			// The banners object is not parented here; its Initialize receives this transform
			// instead.
			GameObject bannerSequenceGO = new GameObject("PMBannersMechanism", new Type[] {typeof(PMBannersMechanism)} );
			this.bannersMechanism = (PMBannersMechanism) bannerSequenceGO.GetComponent(typeof(PMBannersMechanism));
			bannersMechanism.Initialize(this.transform, this);

			GameObject consentMaanger = new GameObject("ConsentMaanger", new Type[] {typeof(ConsentManager)} );
			consentManager = (ConsentManager) consentMaanger.GetComponent(typeof(ConsentManager));
			consentManager.Initialize(this.transform);

			GameObject _go = new GameObject("PMProvidersManager", new Type[] { typeof(PMProvidersManager) });
			this.providers = (PMProvidersManager) _go.GetComponent(typeof(PMProvidersManager));
			// Providers get both the banners mechanism and this manager, so both must already
			// exist.
			providers.Initialize(this.transform, bannersMechanism, this);
			
			//MoreGames Particular
			int maxElementIndex = Enum.GetNames(typeof(PMFunctionality)).Length;
			for( int i = 0; i != maxElementIndex ; i++ ){
				functionalityMatrix[i] = false;
			}
			functionalityMatrix[(int)PMFunctionality.interestitials] = true;
			functionalityMatrix[(int)PMFunctionality.banner_impressions] = true;
			functionalityMatrix[(int)PMFunctionality.undefined_functionality] = false;
			functionalityMatrix[(int)PMFunctionality.more_games] = false;
		
			InitUtilityProviders();
			
			// The reward-for-code component is created only if absent, but each Initialize call
			// adds one more subscription to its static events.
			PMRewardForCode.InitIfDoesntExist(this.transform);
			PMRewardForCode.FailToGetRewardEvent += OnFailToGetReward;
			PMRewardForCode.GetRewardSuccessEvent += OnGetRewardSuccess;

			ClearLocalNotifications();
			
			// Free points are built on the providers manager, and all eight of its events are
			// forwarded to this class's handlers.
			_go = new GameObject("PMFreePointsEarning", new Type[] { typeof(PMFreePointsEarning) });
			_go.transform.parent = this.transform;
			freePoints = (PMFreePointsEarning) _go.GetComponent(typeof(PMFreePointsEarning));
			freePoints.Initialize(providers);
			freePoints.EarnPointsByOfferWallEvent += OnEarnPointsByOfferWall;
			freePoints.VideoWatchedWithSuccessEvent += OnVideoWatchedSuccess;
			freePoints.VideoWatchingCaneceledEvent += OnVideoWatchingCancelled;
			freePoints.FailWhileShowingOfferWallEvent += OnFailWhileShowingOfferWall;
			freePoints.FailWhileWathchingVideoEvent += OnFailWhileWathchingVideo;
			freePoints.FailToGetOfferWallPointsEvent += OnFailToGetOfferWallPoints;
			freePoints.GetOfferWallPointsEvent += OnGetOfferWallPoints;
			freePoints.GetAllOfferWallPointsEvent += OnGetAllOfferWallPoints;

			GameObject interactiveIconGO = new GameObject("InteractiveIconsManager", new Type[] {typeof(PMInteractiveIconsManager) } );
			interactiveIcons = (PMInteractiveIconsManager) interactiveIconGO.GetComponent(typeof(PMInteractiveIconsManager));
			interactiveIcons.Initialize(this.transform);
			interactiveIcons.InteractiveIconWasHiddenEvent += OnInteractiveIconWasHidden;
			interactiveIcons.InteractiveIconWasShownEvent += OnInteractiveIconWasShown;
			// adShowed is the flag BlockAllAds checks through IsBlocked to tell whether an ad is
			// still on screen.
			adShowed = new PMSemafor();
			
			XmlLoader.instance.XmlLoadEvent += GetNewConfig;
			XmlLoader.instance.XmlLoadFailEvent += ConfigXmlReadFail;
			
			InitXmlConfig();
			
			// The static Console.isInstance flag is set before the console object is made, so a
			// second Initialize in debug skips making another.
			if (PMLogger.DEBUG) {
				if(!Console.isInstance){
					Console.isInstance = true;
					GameObject _go_console = new GameObject("PluginManagerConsole", new Type[] { typeof(Console) });
					_go_console.transform.parent = this.transform;
				}				
			}
			
			// The first-start date and the last date are both written only once, when the
			// PM_FirstStart marker is still 0.
			if (PlayerPrefs.GetInt("PM_FirstStart", 0) == 0) {
				PlayerPrefs.SetInt ("PM_FirstStart", 1);
				PMUtils.PlayerPrefsSetDate("PM_FirstStartDate", System.DateTime.Now);
				PMUtils.PlayerPrefsSetDate("PM_LastRTADate", System.DateTime.Now);
			}
			
			PrepareTesterGUI();
			
			if (PMLogger.DEBUG) {
				PMLogger.Log("End PPM init");
			}
		}
		
		/// <summary>
		/// One-shot handler. It removes itself from ConsentsReadyEvent before telling providers to
		/// watch for consent changes, so it runs once per subscription.
		/// </summary>
		private void WaitForFirstConsent(){
			consentManager.ConsentsReadyEvent -= WaitForFirstConsent;
			providers.StartListenForConsentsChange();
		}
		
		/// <summary>
		/// Coroutine that waits one frame, then checks the provider stored under that key. If that
		/// provider supports interstitials but reports it is not initialized, the next ad is tried.
		/// When failCounter has reached the sequence count, the sequence is rebuilt, and the fail
		/// callback runs if even its first ad fails. If the provider is initialized, it only logs.
		/// In every path OnFailWhileWathchingVideo runs last.
		/// </summary>
		private IEnumerator WaitForVideoFail(){
			yield return null;
			if (PMLogger.DEBUG) {
				PMLogger.Log("WaitForVideoFail()");
			}
			IProvider vungleProvider = providers["VUNGLE"];
			if (vungleProvider is IPluginInterstitial) {
				IPluginInterstitial altVungleProvider = vungleProvider as IPluginInterstitial;
				if(altVungleProvider.IsInitialized() == false){
					// failCounter is reset to 0 by the show methods, so this compares the failures
					// of the current show attempt.
					if (failCounter < adSequence.Count) {
						if(PMLogger.DEBUG){
							PMLogger.Log("Ad fail during WaitForVungleShow - TryInvokeAd");
						}
						TryInvokeAd(adSequence.GetNextAd());
					}
					else{
						// After a full walk with no success, a fresh sequence is built and one
						// more ad is tried before the fail callback runs.
						adSequence.ConstructNewSequence();
						if(TryInvokeAd(adSequence.GetNextAd()) == false){
							if (interstitialFailCallback != null) {
								interstitialFailCallback.Invoke();
							}
						}
					}
				}
				else{
					if(PMLogger.DEBUG){
						PMLogger.Log("Ad fail on Vungle's start during WaitForVideoFail - Accepted");
					}
				}
			}
			OnFailWhileWathchingVideo();
		}
		
		#region ConfigLoader Events
		/// <summary>
		/// Uppercases the input first, so "usa" and "USA" both give "US". It then compares against
		/// each pair in turn. Unmatched codes fall back to "US", and a null argument throws at
		/// ToUpper.
		/// </summary>
		private string ConvertISO3ToISO2(string iso3)
		{
			iso3 = iso3.ToUpper(); 
			if (iso3 == "AFG") return "AF"; if (iso3 == "ALB") return "AL"; 
			if (iso3 == "ARE") return "AE"; if (iso3 == "ARG") return "AR"; 
			if (iso3 == "ARM") return "AM"; if (iso3 == "AUS") return "AU"; 
			if (iso3 == "AUT") return "AT"; if (iso3 == "AZE") return "AZ"; 
			if (iso3 == "BEL") return "BE"; if (iso3 == "BGD") return "BD"; 
			if (iso3 == "BGR") return "BG"; if (iso3 == "BHR") return "BH"; 
			if (iso3 == "BIH") return "BA"; if (iso3 == "BLR") return "BY"; 
			if (iso3 == "BLZ") return "BZ"; if (iso3 == "BOL") return "BO"; 
			if (iso3 == "BRA") return "BR"; if (iso3 == "BRN") return "BN"; 
			if (iso3 == "CAN") return "CA"; if (iso3 == "CHE") return "CH"; 
			if (iso3 == "CHL") return "CL"; if (iso3 == "CHN") return "CN"; 
			if (iso3 == "COL") return "CO"; if (iso3 == "CRI") return "CR"; 
			if (iso3 == "CZE") return "CZ"; if (iso3 == "DEU") return "DE"; 
			if (iso3 == "DNK") return "DK"; if (iso3 == "DOM") return "DO"; 
			if (iso3 == "DZA") return "DZ"; if (iso3 == "ECU") return "EC"; 
			if (iso3 == "EGY") return "EG"; if (iso3 == "ESP") return "ES"; 
			if (iso3 == "EST") return "EE"; if (iso3 == "ETH") return "ET"; 
			if (iso3 == "FIN") return "FI"; if (iso3 == "FRA") return "FR"; 
			if (iso3 == "FRO") return "FO"; if (iso3 == "GBR") return "GB"; 
			if (iso3 == "GEO") return "GE"; if (iso3 == "GRC") return "GR"; 
			if (iso3 == "GRL") return "GL"; if (iso3 == "GTM") return "GT"; 
			if (iso3 == "HKG") return "HK"; if (iso3 == "HND") return "HN"; 
			if (iso3 == "HRV") return "HR"; if (iso3 == "HUN") return "HU"; 
			if (iso3 == "IDN") return "ID"; if (iso3 == "IND") return "IN"; 
			if (iso3 == "IRL") return "IE"; if (iso3 == "IRN") return "IR"; 
			if (iso3 == "IRQ") return "IQ"; if (iso3 == "ISL") return "IS"; 
			if (iso3 == "ISR") return "IL"; if (iso3 == "ITA") return "IT"; 
			if (iso3 == "JAM") return "JM"; if (iso3 == "JOR") return "JO"; 
			if (iso3 == "JPN") return "JP"; if (iso3 == "KAZ") return "KZ"; 
			if (iso3 == "KEN") return "KE"; if (iso3 == "KGZ") return "KG"; 
			if (iso3 == "KHM") return "KH"; if (iso3 == "KOR") return "KR"; 
			if (iso3 == "KWT") return "KW"; if (iso3 == "LAO") return "LA"; 
			if (iso3 == "LBN") return "LB"; if (iso3 == "LBY") return "LY"; 
			if (iso3 == "LIE") return "LI"; if (iso3 == "LKA") return "LK"; 
			if (iso3 == "LTU") return "LT"; if (iso3 == "LUX") return "LU"; 
			if (iso3 == "LVA") return "LV"; if (iso3 == "MAC") return "MO"; 
			if (iso3 == "MAR") return "MA"; if (iso3 == "MCO") return "MC"; 
			if (iso3 == "MDV") return "MV"; if (iso3 == "MEX") return "MX"; 
			if (iso3 == "MKD") return "MK"; if (iso3 == "MLT") return "MT"; 
			if (iso3 == "MNE") return "ME"; if (iso3 == "MNG") return "MN"; 
			if (iso3 == "MYS") return "MY"; if (iso3 == "NGA") return "NG"; 
			if (iso3 == "NIC") return "NI"; if (iso3 == "NLD") return "NL"; 
			if (iso3 == "NOR") return "NO"; if (iso3 == "NPL") return "NP"; 
			if (iso3 == "NZL") return "NZ"; if (iso3 == "OMN") return "OM"; 
			if (iso3 == "PAK") return "PK"; if (iso3 == "PAN") return "PA"; 
			if (iso3 == "PER") return "PE"; if (iso3 == "PHL") return "PH"; 
			if (iso3 == "POL") return "PL"; if (iso3 == "PRI") return "PR"; 
			if (iso3 == "PRT") return "PT"; if (iso3 == "PRY") return "PY"; 
			if (iso3 == "QAT") return "QA"; if (iso3 == "ROU") return "RO"; 
			if (iso3 == "RUS") return "RU"; if (iso3 == "RWA") return "RW"; 
			if (iso3 == "SAU") return "SA"; if (iso3 == "SCG") return "CS"; 
			if (iso3 == "SEN") return "SN"; if (iso3 == "SGP") return "SG"; 
			if (iso3 == "SLV") return "SV"; if (iso3 == "SRB") return "RS"; 
			if (iso3 == "SVK") return "SK"; if (iso3 == "SVN") return "SI"; 
			if (iso3 == "SWE") return "SE"; if (iso3 == "SYR") return "SY"; 
			if (iso3 == "TAJ") return "TJ"; if (iso3 == "THA") return "TH"; 
			if (iso3 == "TKM") return "TM"; if (iso3 == "TTO") return "TT"; 
			if (iso3 == "TUN") return "TN"; if (iso3 == "TUR") return "TR"; 
			if (iso3 == "TWN") return "TW"; if (iso3 == "UKR") return "UA"; 
			if (iso3 == "URY") return "UY"; if (iso3 == "USA") return "US"; 
			if (iso3 == "UZB") return "UZ"; if (iso3 == "VEN") return "VE"; 
			if (iso3 == "VNM") return "VN"; if (iso3 == "YEM") return "YE"; 
			if (iso3 == "ZAF") return "ZA"; if (iso3 == "ZWE") return "ZW"; 
			
			return "US";
		}
		
		/// <summary>
		/// Matching is exact and case-sensitive on English language names: "German" gives "de", but
		/// "german" falls through to "en".
		/// </summary>
		private string ConvertCountryToISOCode(string countryName){
			if(PMLogger.DEBUG){
				PMLogger.Log("ConvertCountryToISOCode: countryName: "+countryName);
			}
			if( countryName == "Afrikaans" ) return "af";
			else if( countryName == "Arabic" ) return "ar";
			else if( countryName == "Basque" ) return "eu";
			else if( countryName == "Belarusian" ) return "en";
			else if( countryName == "Bulgarian" ) return "bg";
			else if( countryName == "Catalan" ) return "ca";
			else if( countryName == "Chinese" ) return "zh";
			else if( countryName == "Czech" ) return "cs";
			else if( countryName == "Danish" ) return "da";
			else if( countryName == "Dutch" ) return "nl";
			else if( countryName == "English" ) return "en";
			else if( countryName == "Estonian" ) return "et";
			else if( countryName == "Faroese" ) return "fo";
			else if( countryName == "Finnish" ) return "fi";
			else if( countryName == "French" ) return "fr";
			else if( countryName == "German" ) return "de";
			else if( countryName == "Greek" ) return "el";
			else if( countryName == "Hebrew" ) return "he";
			else if( countryName == "Icelandic" ) return "is";
			else if( countryName == "Indonesian" ) return "id";
			else if( countryName == "Italian" ) return "it";
			else if( countryName == "Japanese" ) return "ja";
			else if( countryName == "Korean" ) return "ko";
			else if( countryName == "Latvian" ) return "lv";
			else if( countryName == "Lithuanian" ) return "lt";
			else if( countryName == "Norwegian" ) return "no";
			else if( countryName == "Polish" ) return "pl";
			else if( countryName == "Portuguese" ) return "pt";
			else if( countryName == "Romanian" ) return "ro";
			else if( countryName == "Russian" ) return "ru";
			else if( countryName == "SerboCroatian" ) return "sh";
			else if( countryName == "Slovak" ) return "sk";
			else if( countryName == "Slovenian" ) return "sl";
			else if( countryName == "Spanish" ) return "es";
			else if( countryName == "Swedish" ) return "sv";
			else if( countryName == "Thai" ) return "th";
			else if( countryName == "Turkish" ) return "tr";
			else if( countryName == "Ukrainian" ) return "uk";
			else if( countryName == "Vietnamese" ) return "vi";
			else if( countryName == "Unknown" ) return "en";
			else if( countryName == "Hungarian" ) return "hu";
			
			// Every name not listed above maps to "en".
			return "en";
		}

		/// <summary>
		/// Pairs with IsXMLReaded: whichever of the two runs second finds the other flag already
		/// set and starts readiness. For example, if this runs first, the branch is skipped and
		/// only the flag is set; the later IsXMLReaded then fires readiness. If the cross-promo
		/// mechanism exists but has not finished init, OnPluginManagerIsReady waits for it through
		/// WaitBeforeCPInit.
		/// </summary>
		public void IsInitialized(){
			if (isXMLReaded && !isInitialized) {
				isInitialized = true;
				if(PMCrossPromoMechanism.ExistsInstance){
					if(PMCrossPromoMechanism.IsAfterInitialization){
						OnPluginManagerIsReady();
					}
					else{
						PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += WaitBeforeCPInit;
					}
					
				}
				else{
					OnPluginManagerIsReady();
				}
			}
			// Set even when the branch above is skipped, so an early call is still recorded for
			// IsXMLReaded to see.
			isInitialized = true;
		}

		/// <summary>
		/// Shows the consent dialog again, so the user can change earlier choices.
		/// </summary>
		public void ChangeConsents() {
			consentManager.ShowConsent();
		}
		
		/// <summary>
		/// Mirror of IsInitialized that keys on isInitialized already being set. It also clears
		/// readingXML, in the branch and again after it.
		/// </summary>
		public void IsXMLReaded(){
			if ( !isXMLReaded && isInitialized ) {
				isXMLReaded = true;
				readingXML = false;
				if(PMCrossPromoMechanism.ExistsInstance){
					if(PMCrossPromoMechanism.IsAfterInitialization){
						OnPluginManagerIsReady();
					}
					else{
						PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += WaitBeforeCPInit;
					}
					
				}
				else{
					OnPluginManagerIsReady();
				}
			}
			isXMLReaded = true;
			readingXML = false;
		}
		
		/// <summary>
		/// Unsubscribes itself before signalling readiness, so each subscription fires
		/// OnPluginManagerIsReady once.
		/// </summary>
		private void WaitBeforeCPInit(){
			PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent -= WaitBeforeCPInit;
			OnPluginManagerIsReady();
		}
		#endregion
		
		#region ExternalMethods
		
		/// <summary>
		/// OnInterstitialWillShow runs before the gate, so it fires even when the ad is then
		/// refused and the fail callback is invoked. The loop stops only when counter exceeds Count
		/// after a failure. With a Count of 3, up to five TryInvokeAd attempts are made before
		/// giving up.
		/// </summary>
		public void ShowAdIfPossible(bool rateIsAppAvailable)
		{
			OnInterstitialWillShow();
			if( !IsShowingAdsPossible(PMFunctionality.interestitials, false) ){
				if(interstitialFailCallback != null){
					interstitialFailCallback();
				}
				return;
			}
			
			Ad nextAd = adSequence.GetNextAd();
			int counter = 0;
			failCounter = 0;
			while(TryInvokeAd(nextAd) == false){
				if(counter > adSequence.Count){
					if(interstitialFailCallback != null){
						interstitialFailCallback();
					}
					return;
				}
				nextAd = adSequence.GetNextAd();
				counter++;
			}
			
			// Only a successful show reaches this point: it is logged with the fixed variant
			// AD_SEQUENCE, and the ad is kept in lastAd for BlockAllAds.
			string eventKey = "SHOW_INTERSTITIAL";
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("variant", "AD_SEQUENCE");
			eventParams.Add("AD", nextAd.Name);
			
			PluginManager.LogEvent(eventKey, eventParams);
			isCachedAd = false;
			lastAd = nextAd;
		}
		
		/// <summary>
		/// Same walk as ShowAdIfPossible, but on the named variant's sequence and with alwaysShow
		/// passed to the gate. An unknown variant goes straight to the fail callback.
		/// </summary>
		public void ShowAdWithVariant(string adVariant, bool alwaysShow)
		{
			OnInterstitialWillShow();
			if( !IsShowingAdsPossible(PMFunctionality.interestitials, false, true, alwaysShow) ){
				if(interstitialFailCallback != null){
					interstitialFailCallback();
				}
				return;
			}
			
			AdSequenceReader nextAdSequence = GetVariant(adVariant);
			if(nextAdSequence == null){
				if(interstitialFailCallback != null){
					interstitialFailCallback();
				}
				return;
			}
			Ad nextAd = nextAdSequence.GetNextAd();
			int counter = 0;
			failCounter = 0;
			while(TryInvokeAd(nextAd) == false){
				if(counter > nextAdSequence.Count){
					//FALLBACK
					if(interstitialFailCallback != null){
						interstitialFailCallback();
					}
					return;
				}
				nextAd = nextAdSequence.GetNextAd();
				counter++;
			}
			
			isCachedAd = false;
			string eventKey = "SHOW_INTERSTITIAL";
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("variant", adVariant);
			eventParams.Add("AD", nextAd.Name);
			PluginManager.LogEvent(eventKey, eventParams);
			lastAd = nextAd;
		}
		
		/// <summary>
		/// Caching is skipped when the after-purchase block flag is 1. Otherwise the sorted
		/// sequence is walked once and stops after two ads are counted. An already cached ad is
		/// unbanned; an ad that can be cached is requested and banned. An ad that is neither is
		/// skipped without counting.
		/// </summary>
		public void CacheAdWithVariant(string adVariant)
		{
			if(PlayerPrefs.GetInt("PM_BLOCK_ADS_AFTER_INAPP", 0) == 1){
				if(PMLogger.DEBUG){
					PMLogger.Log("After Buying Inapp cache is disabled");
				}
				return;
			}
			
			AdSequenceReader nextAdSequence = GetVariant(adVariant);
			if(nextAdSequence == null){
				return;
			}
			
			
			nextAdSequence.SortByPriorities();
			int counter = 0; 
			for(int i = 0; i != nextAdSequence.Count; i++){
				Ad nextAd = nextAdSequence.GetNextAd();
				// The check comes before each ad is examined. For example, with A cached, B not
				// cacheable, C cacheable and D, A counts 1, B is skipped, C counts 2, and D's
				// iteration breaks.
				if(counter >= 2){
					break;	
				}
				if(IsAdCached(nextAd)){
					interstitialSemafor.UnBanAd(nextAd.Name);
					counter += 1;
				}
				else if(IsCacheAvaileable(nextAd)){
					CacheAd(nextAd);
					interstitialSemafor.BanAd(nextAd.Name);
					counter += 1;
				}
			}
		}
		
		/// <summary>
		/// True if any entry's provider implements ICachedInterstitial and reports a cached ad, and
		/// false for an unknown variant. Entries are read by index rather than through GetNextAd.
		/// </summary>
		public bool IsAdCached(string adVariant)
		{
			AdSequenceReader nextAdSequence = GetVariant(adVariant);
			if(nextAdSequence == null){
				return false;
			}
			
			for(int i = 0; i != nextAdSequence.Count; i++){
				if(providers[nextAdSequence[i].Name] is ICachedInterstitial && (providers[nextAdSequence[i].Name] as ICachedInterstitial).IsInterstitialCached()){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Unlike ShowAdWithVariant, an unknown variant or an exhausted walk falls back to
		/// TryShowCachedSaveAA instead of the fail callback.
		/// </summary>
		public void ShowCachedAdWithVariant(string adVariant)
		{
			OnInterstitialWillShow();
			if( !IsShowingAdsPossible(PMFunctionality.interestitials, false, true) ){
				if(interstitialFailCallback != null){
					interstitialFailCallback();
				}
				return;
			}
			
			AdSequenceReader nextAdSequence = GetVariant(adVariant);
			if(nextAdSequence == null){
				TryShowCachedSaveAA();
				return;
			}
			// Sorting first means the walk starts from the sorted order rather than wherever the
			// sequence last stopped.
			nextAdSequence.SortByPriorities();
			Ad nextAd = nextAdSequence.GetNextAd();
			int counter = 0;
			failCounter = 0;
			while(TryInvokeCachedAd(nextAd) == false){
				if(counter > nextAdSequence.Count){
					TryShowCachedSaveAA();
					return;
				}
				nextAd = nextAdSequence.GetNextAd();
				counter++;
			}
			
			// Marks this show as coming from the cache, unlike the other show paths, which set
			// false.
			isCachedAd = true;
			string eventKey = "SHOW_INTERSTITIAL";
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("variant", adVariant);
			eventParams.Add("AD", nextAd.Name);
			
			PluginManager.LogEvent(eventKey, eventParams);
			lastAd = nextAd;
		}
		
		/// <summary>
		/// Here the gate runs before OnInterstitialWillShow, the reverse of the interstitial
		/// methods. An exhausted walk just breaks, and nothing is logged or stored in lastAd.
		/// </summary>
		public void ShowMoreGames(){
			if( !IsShowingAdsPossible(PMFunctionality.more_games, true) ){
				return;
			}
			
			OnInterstitialWillShow();
			Ad nextAd = moreGamesSequence.GetNextAd();
			int counter = 0;
			while(TryInvokeMoreGames(nextAd) == false){
				if(counter > moreGamesSequence.Count){ break;}
				nextAd = moreGamesSequence.GetNextAd();
				counter++;
			}
			
			isCachedAd = false;
		}
		
		/// <summary>
		/// Returns 0 when the more-games gate refuses, without asking the window manager.
		/// </summary>
		public int CountMoreGames(){
			if( !IsShowingAdsPossible(PMFunctionality.more_games, true) ){ return 0; }
			return ValvitixMoreGamesWindowManager.Instance.CountMoreGamesAppsToShow();
		}
		
		/// <summary>
		/// Empty default; banner display is left to overriding classes.
		/// </summary>
		public virtual void ShowBanner(BannerPosition bannerPosition)
		{
		}
		
		public virtual void ShowBannerWithVariant(string bannerVariant, BannerPosition bannerPosition)
		{
		}
		
		public virtual void HideBanner()
		{
		}
		
		/// <summary>
		/// Removes itself from the init event before anything else, so repeated calls while
		/// cross-promo is still starting leave one pending subscription, not several. Once init is
		/// done it shows the DEFAULT screen ad. Nothing happens when no cross-promo instance
		/// exists.
		/// </summary>
		public virtual void ShowScreenAd()
		{
			if(PMCrossPromoMechanism.ExistsInstance){
				PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent -= ShowScreenAd;
				if(PMCrossPromoMechanism.IsAfterInitialization){
					PMCrossPromoMechanism.Instance.ShowScreenAd("DEFAULT");
				}
				else{
					PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += ShowScreenAd;
				}
			}
		}
		
		/// <summary>
		/// Same deferral pattern as ShowScreenAd, for hiding.
		/// </summary>
		public virtual void HideScreenAd()
		{
			if(PMCrossPromoMechanism.ExistsInstance){
				PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent -= HideScreenAd;
				if(PMCrossPromoMechanism.IsAfterInitialization){
					PMCrossPromoMechanism.Instance.HideScreenAd();
				}
				else{
					PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += HideScreenAd;
				}
			}
		}
		
		/// <summary>
		/// Sets the block flag and, if an ad is still marked as shown, asks the provider of lastAd
		/// to close it when that provider implements IKillShowedAd.
		/// </summary>
		public virtual void BlockAllAds()
		{
			blockAllAds = true;
			if(adShowed.IsBlocked){
				if (PMLogger.DEBUG) {
					PMLogger.Log("You still display ad "+lastAd.Name+" if possible PluginManager will kill this");
				}
				if(providers[lastAd.Name] is IKillShowedAd){
				   (providers[lastAd.Name] as IKillShowedAd).KillShowedAd();
				}
			}
		}
		
		/// <summary>
		/// Clears the flag only; it does not reopen anything closed by BlockAllAds.
		/// </summary>
		public virtual void UnlockAllAds()
		{
			blockAllAds = false;
		}
		
		/// <summary>
		/// Default stub that only warns in debug builds.
		/// </summary>
		public virtual void ReportAchievementStep(string achievementId, int step)
		{
			if (PMLogger.DEBUG) {
				PMLogger.LogWarning("ReportAchievementStep is not implemented for this platform");
			}
		}
		
		public virtual void GetLeaderboardBestScore(string leaderboardId, LeaderboardTimeScope timeScope)
		{
			if (PMLogger.DEBUG) {
				PMLogger.Log("GetLeaderboardBestScore is not implemented for thisplatform");
			}
		}
		
		/// <summary>
		/// The remote value is compared after ToUpper, so "true" in any case hides the icon and any
		/// other value shows it.
		/// </summary>
		public virtual bool displayGameCenterIcon{
			get{
				return !(PluginManager.GetRemoteParameter("HIDE_GAMECENTER_ICON").ToUpper() == "TRUE");
			}
		}
		
		public virtual void GameCenterLogIn()
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("GameCenterLogIn Not implemented on current platform");
			}
		}
		
		public virtual void GameCenterLogOut()
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("GameCenterLogOut Not implemented on current platform");
			}
		}
		
		/// <summary>
		/// Default reports signed in, so callers on this platform never see a signed-out state.
		/// </summary>
		public virtual bool GameCenterIsSignedIn()
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("GameCenterIsSignedIn Not implemented on current platform");
			}
			return true;
		}
		
		/// <summary>
		/// Extra purchase details are dropped, and the single-key BuyInapp is used.
		/// </summary>
		public virtual void BuyInapp(string key, string type, string offerName)
		{
			BuyInapp(key);
		}
		
		/// <summary>
		/// The consumable flag is ignored here as well.
		/// </summary>
		public virtual void BuyInapp(string key, bool isConsumable)
		{
			BuyInapp(key);
		}
		
		public virtual void ConsumeInapp(string key)
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("Consuming IAP is not implemented for this platform");
			}
		}
		
		/// <summary>
		/// Default treats every in-app item as ready.
		/// </summary>
		public virtual bool IsInappInited(string key)
		{
			return true;
		}
		
		/// <summary>
		/// A purchase flagged under the hashed FAKE_BOUGHT_INAPP_ key counts as bought but not as
		/// paid, so this returns false for it. Otherwise the plain purchase state is returned.
		/// </summary>
		public virtual bool InappBoughtForRealMoney(string key){
			if(IsInappBought(key) && PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 0) == 1){
				return false;
			}
			return IsInappBought(key);
		}
		
		public virtual bool IsInappLock(string key)
		{
			// When the running version is newer than the store version (CompareVersion above 0),
			// the lock follows the purchase state alone and the remote switch is ignored.
			if(CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) > 0){
				return !IsInappBought(key);
			}
			
			// In older or equal versions, a remote LOCK_INAPPS of "false" in any case unlocks
			// every item, bought or not.
			if(PluginManager.GetRemoteParameter("LOCK_INAPPS").ToUpper() == "FALSE"){
				return false;
			}
			
			return !IsInappBought(key);
		}
		
		/// <summary>
		/// Falls back to showing the store page without the banner.
		/// </summary>
		public virtual void DisplayAppInStore(string appId, string banner)
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("Displaying Store with banner is not implemented for this platformPluginManager will show Dtore without banner");
			}
			DisplayAppInStore(appId);
		}
		
		public virtual void OpenWebView(string url)
		{
			// Passes the URL to Application.OpenURL rather than an in-app view.
			Application.OpenURL(url);
		}
		
		public virtual void OpenSupport(){
			string url = "https://support.example";
			// The built-in address is used only while the remote parameter is empty.
			if(PluginManager.GetRemoteParameter("PM_SUPPORT_URL") != string.Empty){
				url = PluginManager.GetRemoteParameter("PM_SUPPORT_URL");
			}
			OpenWebView(url);
		}
		
		public virtual void DisplayAppReviewPage(string appId)
		{
			if(PMLogger.DEBUG){
				PMLogger.Log("DisplayAppReviewPage", this);
			}
			// The review page falls back to the plain store page.
			DisplayAppInStore(appId);
		}

		public virtual void RequestReview()
        {
			if(PMLogger.DEBUG){
				PMLogger.Log("RequestReview not implemented on that platform");
			}
        }
		
		/// <summary>
		/// Defaults in this block report the feature as unavailable by returning false.
		/// </summary>
		public virtual bool ShowMailComposer(string toAddress, string subject, string text, string imageUrl)
        {
          	if(PMLogger.DEBUG){
				PMLogger.Log("ShowMailComposer not implemented on that platform");
	        }
            return false;
        }

        public virtual bool ShowSMSComposer(string body) 
		{
          	if(PMLogger.DEBUG){
				PMLogger.Log("ShowSMSComposer not implemented on that platform");
	        }
            return false;
        }

        public virtual bool ShowSMSComposer(string[] recipients, string body) 
		{
          	if(PMLogger.DEBUG){
				PMLogger.Log("ShowSMSComposer not implemented on that platform");
	        }
            return false;
        }

        public virtual bool IsSMSAvailable() 
		{
          	if(PMLogger.DEBUG){
				PMLogger.Log("IsSMSAvailable not implemented on that platform");
	        }
            return false;
        }

        public virtual bool IsEmailAvaileable() 
		{
          	if(PMLogger.DEBUG){
				PMLogger.Log("IsEmailAvailable not implemented on that platform");
	        }
            return false;
        }
		#endregion
}
