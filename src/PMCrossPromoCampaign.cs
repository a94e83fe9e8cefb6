/*
 * Builds a cross-promotion campaign from a nested-list config. Each entry becomes a
 * PMCrossPromoApplication with creatives picked to fit the current Screen size, and each one is
 * handed to a standard logic module. The constructor does all parsing once. After that, the public
 * query methods only delegate to the logic module, apart from the installed-app check in
 * CanShowApp. Playable-ad segments are written to static fields of
 * PMCrossPromoPlayableDataCollection, so they are shared outside this instance.
 * PMCrossPromoCreative holds one chosen image link together with its chance and type.
 */
using UnityEngine;
using ValvitixExtension;
using System;
using System.Collections.Generic;
using PM.Utils;

/**
 * Klasa glówna kampani
 * rejestruje obslugiwane zdarzenia
 * przetwarza plik konfigurajcny od PMCrossPromo
 * rozdziela zdarzenia
 * */

public class PMCrossPromoCampaign {
	/// <summary>
	/// Set once in the constructor and only read back through Name.
	/// </summary>
	private string name;
	/// <summary>
	/// Created before ParseApplicationsConfig runs, because parsing calls AddApplication on it for
	/// each accepted entry; swapping the two constructor steps would throw inside parsing.
	/// </summary>
	private IPMCrossPromoLogic logicModule;
	
	/// <summary>
	/// Construction does not fail on bad config, because ParseApplicationsConfig catches every
	/// exception. Apps added before the failing entry stay in the logic module, and that entry and
	/// all later ones are dropped.
	/// </summary>
	public PMCrossPromoCampaign( string name, List<object> applicationsConfig, string domainName, string trackerDomain ){
		this.name = name;

		// dostarcza implementację logiki rozdzielania i wyboru aplikacji do prezentacji
		logicModule = new PMCrossPromoStandardLogic();
		// parsujemy i przypisujemy cele nraz z ich linkami
		ParseApplicationsConfig( applicationsConfig, domainName, trackerDomain );
	}

	#region events
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Policy", "CA1009:DeclareEventHandlersCorrectly")]
	public event AdAction<string> InterstitialFinnishedEvent;
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Policy", "CA1009:DeclareEventHandlersCorrectly")]
	public event AdAction<string> InterstitialFailEvent;
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Policy", "CA1009:DeclareEventHandlersCorrectly")]
	public event AdAction<string> InterstitialCacheFinnishedEvent;
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Policy", "CA1009:DeclareEventHandlersCorrectly")]
	public event AdAction<string> InterstitialCacheFailEvent;
	#endregion
	
	#region event triggers
	/// <summary>
	/// Each trigger checks for null subscribers, so raising an event nobody listens to does
	/// nothing.
	/// </summary>
	private void OnInterstitialFinnished( string location ){
		if(InterstitialFinnishedEvent != null)
			InterstitialFinnishedEvent(location);
	}
	
	private void OnInterstitialFail( string location ){
		if(InterstitialFailEvent != null)
			InterstitialFailEvent(location);
	}
	
	private void OnInterstitialCacheFinnished( string location ){
		if(InterstitialCacheFinnishedEvent != null)
			InterstitialCacheFinnishedEvent(location);
	}
	
	private void OnInterstitialCacheFail( string location ){
		if(InterstitialCacheFailEvent != null)
			InterstitialCacheFailEvent(location);
	}
	#endregion
	
	// publiczne gettery
	public string Name{
		get{ return name; }
	}
	
	// publiczne metody delegowane do odpowiednich klas
	public void CrossPromoWasClicked( PMCrossPromoApplication app ){
		// Any click bookkeeping lives in the logic module; this class keeps no state about clicks.
		logicModule.CrossPromoWasClicked( app );
	}

	public bool CanShowApp( PMCrossPromoApplication app ) {
		// The installed check runs first, and && short-circuits, so the logic module is never
		// asked about an app that is already installed.
		return !app.AppIsInstalled() && logicModule.CanShowApp(app);
	}
	
	public PMCrossPromoApplication GetNextCrossPromo(){
		return logicModule.GetNextApp();
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithVideo(){
		return logicModule.GetNextAppWithVideoAd();
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithInterstitialVideo(){
		return logicModule.GetNextAppWithInterstitialVideoAd();
	}
	
	/// <summary>
	/// lastApp defaults to null and is passed to the logic module unchanged.
	/// </summary>
	public PMCrossPromoApplication GetNextCrossPromoWithBanner( PMCrossPromoApplication lastApp = null ){
		return logicModule.GetNextAppWithBanner( lastApp );
	}
	
	public PMCrossPromoApplication GetNextCrossPromoWithScreenAd(){
		return logicModule.GetNextAppWithScreenAd();
	}
	
	#region parse
	/**
	 * Parsuje plik konfiguracyjny i przypisuje aplikacje do zdarzen
	 * Przetwarzane dane:
	 *	- lista wszystkich docelowych aplikacji
	 */
	
	private void ParseApplicationsConfig( List<object> applicationsConfig, string domainName, string trackerDomain ){
		// One try covers the whole loop, so the first malformed entry stops parsing of every entry
		// after it.
		try {
			if(PMLogger.DEBUG)
				PMLogger.Log("applicationsConfig.Count=" + applicationsConfig.Count);
			// A null applicationsConfig throws NullReferenceException on Count here, which the
			// catch below swallows.
			for (int i = 0; i != applicationsConfig.Count; i++) {
				// The as cast yields null for an entry that is not a List<object>; the Count check
				// then throws and parsing ends.
				var appDictionary = applicationsConfig[i] as List<object>;
				
				// backward compatibility
				if ( appDictionary.Count >= 6 ) {					// FORMAT CHANGE #2
					// Entries with fewer than six elements are skipped without a log message.
					PMCrossPromoApplication app = new PMCrossPromoApplication();

					// parametry statyczne
					app.appId = appDictionary[0].ToString();
					// The stored last display time is loaded under the app's key; the Priority
					// setter loads it again if a priority changes that key.
					app.RefreshLastDisplayTime();
					
					// Besides returning the general creatives, this call also resets and fills
					// app.banners and app.screenAds.
					app.creatives = ParseApplicationCreatives( app, appDictionary[1] as List<object>, domainName );
					
					// rodzaj reklamy w progresie
					if(!Int32.TryParse( appDictionary[2].ToString(), out app.type ))
						app.type = 0;
					
					// parametry  zdefiniowane przez rodzaj reklamy
					if(app.type == 0){		// pierwsze wydanie - reklamy w trakcie dzialo aplikacji
						// priorytet
						int priority = 0;
						// An unparsable priority becomes 0. Both branches go through the Priority
						// setter rather than the field.
						if(!Int32.TryParse(appDictionary[3].ToString(), out priority))
							app.Priority = 0;
						else
							app.Priority = priority;
						
						// kiedy zaczac wyswietlac
						if(!DateTime.TryParse(appDictionary[4].ToString(), out app.startTime))
							app.startTime = DateTime.Now;
						
						// co ile
						int frequencyNumeric = 1;
						// An unparsable frequency becomes 1. TryParse writes 0 on failure, so the
						// explicit reset to 1 is what keeps that default.
						if(!Int32.TryParse(appDictionary[5].ToString(), out frequencyNumeric))
							frequencyNumeric = 1;
						// Values 1 to 3 are cast straight to the enum. A negative value n means
						// once per specified time with period -n, for example -24 gives
						// specifiedFrequenctionTime 24. Zero or anything above 3 becomes
						// everytime.
						if(frequencyNumeric >= 1 && frequencyNumeric <= 3)
							app.frequency = (PMCrossPromoFrequention) frequencyNumeric;
						else if(frequencyNumeric < 0){
							app.frequency = PMCrossPromoFrequention.once_per_specified_time;
							app.specifiedFrequenctionTime = frequencyNumeric*-1;
						}else
							app.frequency = PMCrossPromoFrequention.everytime;
							
						// link do rejestracji (opcjonalny)
						if ( appDictionary.Count > 6 )
							app.trackingLink = trackerDomain + appDictionary[6].ToString();
						else
							app.trackingLink = string.Empty;
						
						// link do applications
						if ( appDictionary.Count > 7 ) {
							// The app link, like the tracking link, is prefixed with
							// trackerDomain, not domainName. A null or missing element 7 leaves
							// link null.
							if ( null != appDictionary[7] ) {
								app.link = trackerDomain + appDictionary[7].ToString();
							} else {
								app.link = null;
							}
						} else {
							app.link = null;
						}

						// lista slów kluczowych
						if ( appDictionary.Count > 8 && appDictionary[8] != null ) {
							// Splits on commas and drops empty pieces; the HashSet plus the
							// Contains check store each trimmed word once, so "a, b,,a" yields {a,
							// b}. If element 8 is missing or null, keywords is left untouched.
							string[] words = StringExtensions.SplitWithoutEmpty( appDictionary[8].ToString(), ',' );
							app.keywords = new HashSet<string>();
							for(int j= 0; j != words.Length; j++) {
								if(!app.keywords.Contains( words[j].Trim() ))
									app.keywords.Add( words[j].Trim() );
							}
						}

						// video
						if(appDictionary.Count > 9)
						{
							// This is a hard cast. A non-dictionary element 9 throws
							// InvalidCastException and a null one throws on foreach; either way
							// this app is never added and parsing stops.
							Dictionary<string, object> adSegments = (Dictionary<string, object>) appDictionary[9];
							foreach (KeyValuePair<string, object> item in adSegments)
							{
								
								// Keys are compared exactly; unknown keys are ignored, and a
								// repeated key would overwrite the earlier result.
								if(item.Key == "videoAds")
								{
									app.videoAds = ParseVideoSegment(app, (Dictionary<string, object>)item.Value);
								}
								
								if(item.Key == "interstitialVideoAds")
								{
									app.interstitialVideoAds = ParseInterstitialVideoSegment(app, (Dictionary<string, object>)item.Value);
								}

								if(item.Key == "playableAds_inter")
								{
									// Both playable segments go to static fields, so each app that
									// carries them replaces what an earlier app or campaign
									// stored.
									PMCrossPromoPlayableDataCollection.playableAds_inter = ParsePlayableSegment( (Dictionary<string, object>)item.Value);
								}

								if(item.Key == "playableAds_video")
								{
									PMCrossPromoPlayableDataCollection.playableAds_video = ParsePlayableSegment( (Dictionary<string, object>)item.Value);
								}
							}
						}

						// przekazujemy do logiki aplikacji
						logicModule.AddApplication( app );
					}
				}
			}
		} catch(Exception e) {
			// The exception is logged only in debug builds; otherwise it disappears silently.
			if(PMLogger.DEBUG)
				PMLogger.Log("Exception while parsing campaign: "+e.Message);
		}
	}

	/// <summary>
	/// Expects a dictionary whose value is the list of video entries. Malformed numbers throw up to
	/// the caller's catch.
	/// </summary>
	private List<PMCrossPromoVideoData> ParseInterstitialVideoSegment(PMCrossPromoApplication app, Dictionary<string, object> interstitialVideoAds){
		List<PMCrossPromoVideoData> data = new List<PMCrossPromoVideoData>();
		List<object> interstitialVideoAdsList = null;
		if(interstitialVideoAds != null){
			foreach (KeyValuePair<string, object> item in interstitialVideoAds)
			{
				// Every value is assigned in turn, so only the last key's list is used.
				interstitialVideoAdsList = (List<object>)item.Value;
			}
		}
		
		
		if (interstitialVideoAdsList != null)
		{
			for (int i = 0; i < interstitialVideoAdsList.Count; i++)
			{
				var videoData = new PMCrossPromoVideoData();

				// Each list item must be a Dictionary<string, object>, or the cast throws.
				Dictionary<string, object> videoEntry = (Dictionary<string, object>) interstitialVideoAdsList[i];
				foreach (KeyValuePair<string, object> item in videoEntry)
				{
					if(item.Key == "chance")
					{	
						// Config gives chance as a percentage, so 25 becomes 0.25.
						videoData.chance = float.Parse(item.Value.ToString()) / 100;
					}
					
					if(item.Key == "videoURL")
					{
						videoData.videoURL = item.Value.ToString();
					}
					
					if(item.Key == "videoDuration")
					{
						// int.Parse throws on non-integer text such as "12.5".
						videoData.videoDuration = int.Parse( item.Value.ToString() );
					}
					
					if(item.Key == "videoExitTime")
					{
						videoData.videoExitTime = int.Parse(item.Value.ToString());
					}
					
					if(item.Key == "loop")
					{
						videoData.loop = item.Value.ToString();
					}
				}
				
				// An entry is added even if none of its keys matched, with every field left at its
				// default.
				data.Add(videoData);
			}
		}
		
		return data;
	}

	/// <summary>
	/// Parses the videoAds segment with the same rules and layout as the interstitial segment.
	/// </summary>
	private List<PMCrossPromoVideoData> ParseVideoSegment(PMCrossPromoApplication app, Dictionary<string, object> videoAds){
		List<PMCrossPromoVideoData> data = new List<PMCrossPromoVideoData>();
		List<object> videoAdsList = null;
		if(videoAds != null){
			foreach (KeyValuePair<string, object> item in videoAds)
			{
				// Only the last key's value survives this loop.
				videoAdsList = (List<object>)item.Value;
			}
		}
		
		
		if (videoAdsList != null)
		{
			for (int i = 0; i < videoAdsList.Count; i++)
			{
				var videoData = new PMCrossPromoVideoData();

				Dictionary<string, object> videoEntry = (Dictionary<string, object>) videoAdsList[i];
				foreach (KeyValuePair<string, object> item in videoEntry)
				{
					if(item.Key == "chance")
					{	
						// Percentage to fraction, 50 becomes 0.5.
						videoData.chance = float.Parse(item.Value.ToString()) / 100;
					}
					
					if(item.Key == "videoURL")
					{
						videoData.videoURL = item.Value.ToString();
					}
					
					if(item.Key == "videoDuration")
					{
						videoData.videoDuration = int.Parse( item.Value.ToString() );
					}
					
					if(item.Key == "videoExitTime")
					{
						videoData.videoExitTime = int.Parse(item.Value.ToString());
					}
					
					if(item.Key == "loop")
					{
						videoData.loop = item.Value.ToString();
					}
				}
				
				// Added even when the entry had no recognised keys.
				data.Add(videoData);
			}
		}
		
		return data;
	}

	/// <summary>
	/// Same layout as the video segments, but entries carry only chance and playableURL.
	/// </summary>
	private List<PMCrossPromoPlayableData> ParsePlayableSegment(Dictionary<string, object> playableAds){
		List<PMCrossPromoPlayableData> data = new List<PMCrossPromoPlayableData>();
		List<object> playableIdsList = null;
		if(playableAds != null){
			foreach (KeyValuePair<string, object> item in playableAds)
			{
				playableIdsList = (List<object>)item.Value;
			}
		}

		
		if (playableIdsList != null)
		{
			for (int i = 0; i < playableIdsList.Count; i++)
			{
				var playableData = new PMCrossPromoPlayableData();
				
				Dictionary<string, object> playableEntry = (Dictionary<string, object>) playableIdsList[i];
				foreach (KeyValuePair<string, object> item in playableEntry)
				{
					if(item.Key == "chance")
					{	
						// Unlike the video parsers, chance is kept as given and not divided by
						// 100.
						playableData.chance = float.Parse(item.Value.ToString());
					}
					
					if(item.Key == "playableURL")
					{
						playableData.playableURL = item.Value.ToString();
					}					
				}
				data.Add(playableData);
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Each config item is a list: [0] chance percent, [1] image variants, [2] creative type. Type
	/// 3 goes to banners and type 4 to screenAds, with [3] x%, [4] y%, [5] height% and [6]
	/// alignment. Every other type goes through ParseCreative into the returned list.
	/// </summary>
	private List<PMCrossPromoCreative> ParseApplicationCreatives( PMCrossPromoApplication app, List<object> linksConfig, string domainName ){
		float chance = 0f;
		// Screen aspect is height over width, taken once per call; a 1080x1920 portrait screen
		// gives about 1.78.
		float ratio = (float) Screen.height / (float) Screen.width;
		var creatives = new List<PMCrossPromoCreative>();
		app.banners = new List<PMCrossPromoCreative>();
		app.screenAds = new List<PMCrossPromoScreenAd>();
		for (int i=0; i != linksConfig.Count; i++){
			// An unparsable chance defaults to 100, which the division below turns into 1.0.
			if(!Single.TryParse((linksConfig[i] as List<object>)[0].ToString(), out chance))
				chance = 100;
			//                             first element refers to chance item
			chance /= 100;
			var images = (linksConfig[i] as List<object>)[1] as List<object>;

			int typeInt = -1;

			// An unparsable type becomes -1 and reaches ParseCreative, which returns null for
			// anything other than fullscreen or rect.
			if (!Int32.TryParse((linksConfig[i] as List<object>)[2].ToString(), out typeInt))
				typeInt = -1;
			if(typeInt == 3){			
				PMCrossPromoCreative banner = ParseBanner( app, (PMCrossPromoCreativeType)typeInt, chance, images, domainName );
				if ( null != banner ){
					// Ids are the 1-based config position, so an item that produced no creative
					// leaves a gap instead of shifting later ids.
					banner.Id = ( i + 1 ).ToString();
					app.banners.Add( banner );
				}
			}else if(typeInt == 4){
				Vector2 screenAdPosition;			// the position of the screenAd
				// Position is given in percent, so 50 becomes 0.5 of the screen.
				screenAdPosition.x = (float.Parse ( (linksConfig[i] as List<object>)[3].ToString() ))/100;
				screenAdPosition.y = (float.Parse ( (linksConfig[i] as List<object>)[4].ToString() ))/100;
				
				float screenAdHeightPercentage = (float.Parse ( (linksConfig[i] as List<object>)[5].ToString() ))/100;			// the size of the screenAd
				
				// Int32.Parse throws if the alignment is missing or non-numeric, and that ends
				// parsing via the outer catch.
				PMCrossPromoCreativeAligment aligment = (PMCrossPromoCreativeAligment ) Int32.Parse( (linksConfig[i] as List<object>)[6].ToString() );
				
				PMCrossPromoCreative screenAd = ParseScreenAd( app, (PMCrossPromoCreativeType)typeInt, chance, images, domainName,
				                                   screenAdPosition, screenAdHeightPercentage, aligment );
				if ( null != screenAd ){
					screenAd.Id = ( i + 1 ).ToString();
					// ParseScreenAd returns a PMCrossPromoScreenAd, so this cast keeps the object
					// rather than yielding null.
					app.screenAds.Add( screenAd as PMCrossPromoScreenAd);
				}
			}else{
				PMCrossPromoCreative creative = ParseCreative( app, (PMCrossPromoCreativeType)typeInt, chance, images, domainName, ratio );
				if ( null != creative ){
					creative.Id = ( i + 1 ).ToString();
					creatives.Add( creative );
				}
			}
		}
		return creatives;
	}
	
	/// <summary>
	/// Target height in pixels is the height fraction times Screen.height, for example 0.2 * 1920 =
	/// 384. Image items are [1] width, [2] a value compared against that height, [3] path. A match
	/// within 0.01 that fits the screen width wins and stops the loop. Otherwise the first image
	/// whose scaled width fits is kept until such a match appears.
	/// </summary>
	private PMCrossPromoScreenAd ParseScreenAd( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, Vector2 position, float screenAdHeightPercentage, PMCrossPromoCreativeAligment aligment ){
		String link = null;
		float height = screenAdHeightPercentage * Screen.height;
		for ( int i=0; i != images.Count; i++ ){
			var width = float.Parse((images[i] as List<object>)[1].ToString());
			
			var imgRatio = float.Parse((images[i] as List<object>)[2].ToString());
			
			if(Mathf.Abs(height - imgRatio) <= 0.01f) {	// exclude floativ point arithmetic errors
				if(Screen.width >= width) {
					link = domainName + (images[i] as List<object>)[3].ToString();
					break;
				}
			} else if ( null == link ){
				// Scaled width, for example 600 * 384 / 300 = 768, which fits only if Screen.width
				// is at least 768.
				var imgWidth = width * height / imgRatio;
				if(Screen.width >= imgWidth) {
					link = domainName + (images[i] as List<object>)[3].ToString();
				}
			}
		}
		if ( null != link ) {
			return new PMCrossPromoScreenAd( app, chance, link, type, position, screenAdHeightPercentage, aligment );
		} else {
			return null;
		}
		
		
	}
		
	
	// IWYJATEK - baner; przyjmuje wszystkie wysokosci i najblizsza dopasowuje do ekranu.
	private PMCrossPromoCreative ParseBanner( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName ){
		// znajdz najlepszy wariant dla danej wysokosci -->images[i] as List<object>)[0]
		String link = null;
		// The banner target is a strip 10 percent of screen height across the full width;
		// 1080x1920 gives 108 / 1920 = 0.05625. Items are [0] ratio, [1] integer width, [3] path.
		float currentRatio = -1, requestedRatio = Screen.height * 0.1f / Screen.width;
		int currentWidth = -1; 
		for ( int i=0; i != images.Count; i++ ){
			var imgWidth = int.Parse((images[i] as List<object>)[1].ToString());
			// Once a ratio within 0.01 of the target has been taken, currentRatio equals the
			// target. From then on, a later image replaces it only if it also matches and its
			// width is closer to Screen.width.
			if(Mathf.Abs(requestedRatio - currentRatio) <= 0.01f){
				 // matching ratio, take the one closer with the width on the screen
				if(Mathf.Abs(requestedRatio - float.Parse((images[i] as List<object>)[0].ToString())) <= 0.01f &&
				   Mathf.Abs(Screen.width - imgWidth) < Mathf.Abs(Screen.width - currentWidth)){
					currentRatio = requestedRatio;
					currentWidth = imgWidth;
					link = domainName + (images[i] as List<object>)[3].ToString();
				}
			}else{
				var imgRatio = float.Parse((images[i] as List<object>)[0].ToString());
				if( Mathf.Abs(requestedRatio - imgRatio) <= 0.01f){ // exclude floativ point arithmetic errors
					link = domainName + (images[i] as List<object>)[3].ToString();
					currentRatio = requestedRatio;
					currentWidth = imgWidth;
				}else if(Mathf.Abs(requestedRatio - imgRatio) < Mathf.Abs(requestedRatio - currentRatio)){
					currentRatio = imgRatio;
					currentWidth = imgWidth;
					link = domainName + (images[i] as List<object>)[3].ToString();
				}
			}
		}
		if ( null != link ) {
			return new PMCrossPromoCreative( app, chance, link, type );
		} else {
			return null;
		}
	}
	
	private PMCrossPromoCreative ParseCreative ( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio ){
		// Only fullscreen and rect creatives are produced here; other types yield null and are
		// skipped by the caller.
		if ( PMCrossPromoCreativeType.fullscreen == type ) {
			return ParseCreativeType1( app, type, chance, images, domainName, ratio );
		} else if ( PMCrossPromoCreativeType.rect == type ) {
			return ParseCreativeType2( app, type, chance, images, domainName, ratio );
		}	
		return null;
	}
	
	/// <summary>
	/// Performs the same dispatch as ParseCreative.
	/// </summary>
	private PMCrossPromoCreative ParseCreativeType ( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio ){
		if ( PMCrossPromoCreativeType.fullscreen == type ) {
			return ParseCreativeType1( app, type, chance, images, domainName, ratio );
		} else if ( PMCrossPromoCreativeType.rect == type ) {
			return ParseCreativeType2( app, type, chance, images, domainName, ratio );
		}	
		return null;
	}
	
	// TYP real screen - dokladnie pasujacy ekran, w przeciwnym razie pasujace proporcje
	private PMCrossPromoCreative ParseCreativeType1( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio ){
		String link = null;
		for ( int i=0; i != images.Count; i++ ){
			if ( Screen.width == Int32.Parse((images[i] as List<object>)[1].ToString()) &&
			    	Screen.height == Int32.Parse((images[i] as List<object>)[2].ToString()) ) {
				return new PMCrossPromoCreative( app, chance, domainName + (images[i] as List<object>)[3].ToString(), type );
			} else if ( Mathf.Abs( ratio - Single.Parse((images[i] as List<object>)[0].ToString())) <= 0.01f ) {
				// Each ratio match overwrites the previous one, so the last matching image in the
				// list wins unless an exact-size image is found.
				link = domainName + (images[i] as List<object>)[3].ToString();
			}
		}
		if ( null != link ) {
			return new PMCrossPromoCreative( app, chance, link, type );
		} else {
			return null;
		}
	}

	// TYP format x, a nie ogladajac czy jest matchujacy ekran dla pewnosci rowniez sprawdzamy
	private PMCrossPromoCreative ParseCreativeType2( PMCrossPromoApplication app, PMCrossPromoCreativeType type, float chance, List<object> images, string domainName, float ratio ){
		String link = null;
		float currentRatio = -1;
		int currentWidth = -1;
		for ( int i=0; i != images.Count; i++ ){
			var imgWidth = int.Parse((images[i] as List<object>)[1].ToString());
			if(Mathf.Abs(ratio - currentRatio) <= 0.01f){
				 // matching ratio, take the one closer with the width on the screen
				if(Mathf.Abs(ratio - float.Parse((images[i] as List<object>)[0].ToString())) <= 0.01f &&
				   Mathf.Abs(Screen.width - imgWidth) < Mathf.Abs(Screen.width - currentWidth)){
					currentRatio = ratio;
					currentWidth = imgWidth;
					link = domainName + (images[i] as List<object>)[3].ToString();
				}
			}else{
				var imgRatio = float.Parse((images[i] as List<object>)[0].ToString());
				if( Mathf.Abs(ratio - imgRatio) <= 0.01f){ // exclude floativ point arithmetic errors
					link = domainName + (images[i] as List<object>)[3].ToString();
					currentRatio = ratio;
					currentWidth = imgWidth;
				}else if((ratio >= 1 && imgRatio >= 1) || (ratio <= 1 && imgRatio <= 1)){
					if(Mathf.Abs(ratio - imgRatio) < Mathf.Abs(ratio - currentRatio)){
						currentRatio = imgRatio;
						currentWidth = imgWidth;
						link = domainName + (images[i] as List<object>)[3].ToString();
					}
				}
			}
		}
		if ( null != link ) {
			return new PMCrossPromoCreative( app, chance, link, type );
		} else {
			return null;
		}
	}
	#endregion
}

/// <summary>
/// Holds one selected creative: its owning app, chance, resolved link and type; Id is set after
/// construction by the campaign parser.
/// </summary>
public class PMCrossPromoCreative {

	// Variables
	protected string id;
	protected PMCrossPromoApplication app;
	/// <summary>
	/// Creatives built in this file already get chance divided by 100, so a config value of 100
	/// arrives as 1.0.
	/// </summary>
	protected float percentageChance;
	protected string link;
	protected PMCrossPromoCreativeType type;

	// Constructors
	public PMCrossPromoCreative( PMCrossPromoApplication app, float percentageChance, string link, int type ) : this( app, percentageChance, link, (PMCrossPromoCreativeType) type, null ) {}

	public PMCrossPromoCreative( PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type ) : this( app, percentageChance, link, type, null ) {}

	public PMCrossPromoCreative( PMCrossPromoApplication app, float percentageChance, string link, int type, object additionalData ) : this( app, percentageChance, link, (PMCrossPromoCreativeType) type, additionalData ) {}


	/// <summary>
	/// All the other constructors chain into this one; the int overloads cast their type to
	/// PMCrossPromoCreativeType first.
	/// </summary>
	public PMCrossPromoCreative( PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type, object additionalData ){
		this.app = app;
		this.percentageChance = percentageChance;
		this.link = link;
		this.type = type;
	}

	// Accessors
	public string Id {
		get { return id; }
		set { id = value; }
	}
	
	public PMCrossPromoApplication App {
		get { return app; }
		set { app = value; }
	}
	
	public float PercentageChance {
		get { return percentageChance; }
		set { percentageChance = value; }
	}
	
	public string Link {
		get { return link; }
		set { link = value; }
	}
	
	public PMCrossPromoCreativeType Type {
		get { return type; }
		set { type = value; }
	}

}
