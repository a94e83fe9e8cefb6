/*
 * Turns flat string-keyed configuration into ad sequence readers, merges remote parameters, and
 * falls back to a bundled plist config when the server config cannot be read. LoadSequences builds
 * the fixed sequences from known keys. It then filters every *_VARIANT_ key by locale through
 * TryParseSequenceName and routes it to the interstitial table, the banner mechanism or the
 * free-points mechanism. ConfigXmlReadFail leads to TryGetLoaclXml, which either reinterprets the
 * local config or calls LoadSequences with an empty map. Coroutines and helpers below handle
 * delays, downloads and typed reads from the same dictionaries.
 */
using UnityEngine;
using System.Collections;
using PM.Utils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PM.iOS;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	//--------------------------------------------------------------------------------------//
	//                                METHODS BLOCK                                         //
	//--------------------------------------------------------------------------------------//
	
	//-----------------------------------
	void LoadSequences(Dictionary<string, string> config)
	{
		// The variant table is created once and never cleared here, so variants from an earlier
		// config stay unless a later one replaces them.
		if (adSequences == null)
		{
			adSequences = new Dictionary<string, AdSequenceReader>();
		}
		
		string rawSequence = null;
		// Each fixed sequence is rebuilt on every call, and a missing key loads the ";Empty;"
		// literal instead, so none of these readers is left unset.
		if (TryGetString(config, "AD_SEQUENCE", out rawSequence))
		{
			adSequence = new AdSequenceReader();
			adSequence.LoadAdSequence(rawSequence, "default", PMSequenceType.interstitial);
		}
		else
		{
			adSequence = new AdSequenceReader();
			adSequence.LoadAdSequence(";Empty;", "default", PMSequenceType.interstitial);
		}
		
		if (TryGetString(config, "SAVE_ADS_SEQUENCE", out rawSequence))
		{
			saveAdsSequence = new AdSequenceReader();
			saveAdsSequence.LoadAdSequence(rawSequence, "save", PMSequenceType.interstitial);
		}
		else
		{
			saveAdsSequence = new AdSequenceReader();
			saveAdsSequence.LoadAdSequence(";Empty;", "save", PMSequenceType.interstitial);
		}
		
		if (TryGetString(config, "SAVE_BANNERS_SEQUENCE", out rawSequence))
		{
			saveBannersSequence = new AdSequenceReader();
			saveBannersSequence.LoadAdSequence(rawSequence, "save", PMSequenceType.banner);
		}
		else
		{
			saveBannersSequence = new AdSequenceReader();
			saveBannersSequence.LoadAdSequence(";Empty;", "save", PMSequenceType.banner);
		}
		
		// The default banner sequence is registered with the banner mechanism under "DEFAULT"
		// rather than kept in a field.
		if (TryGetString(config, "BANNER_SEQUENCE", out rawSequence))
		{
			AdSequenceReader bannerSequence = new AdSequenceReader();
			bannerSequence.LoadAdSequence(rawSequence, "default", PMSequenceType.banner);
			bannersMechanism.AddSequence("DEFAULT", bannerSequence);
		}
		else
		{
			AdSequenceReader bannerSequence = new AdSequenceReader();
			bannerSequence.LoadAdSequence(";Empty;", "default", PMSequenceType.banner);
			bannersMechanism.AddSequence("DEFAULT", bannerSequence);
		}
		
		if (TryGetString(config, "MORE_GAMES_SEQUENCE", out rawSequence))
		{
			moreGamesSequence = new AdSequenceReader();
			moreGamesSequence.LoadAdSequence(rawSequence, "default", PMSequenceType.more_games);
		}
		else
		{
			moreGamesSequence = new AdSequenceReader();
			moreGamesSequence.LoadAdSequence(";Empty;", "default", PMSequenceType.more_games);
		}
		
		// These patterns are unanchored and "_*" means zero or more underscores, so IsMatch is
		// true for any key containing the prefix text. The else-if chain gives each key at most
		// one handler: ad, then banner, video and offer wall.
		Regex ad_regexp = new Regex("AD_VARIANT_*");
		Regex banner_regexp = new Regex("BANNER_VARIANT_*");
		Regex video_autoreward_regexp = new Regex("VIDEO_VARIANT_*");
		Regex offer_wall_regexp = new Regex("OFFER_WALL_VARIANT_*");
		// Shared by all four kinds in this call. It records base names that had a matching
		// locale-suffixed key, so a later plain key with that name is skipped.
		HashSet<string> localizedSequenceNames = new HashSet<string>();
		foreach (KeyValuePair<string, string> pair in config)
		{
			if (ad_regexp.IsMatch(pair.Key))
			{
				// Requires at least one character after the prefix, so a bare "AD_VARIANT_" key is
				// ignored.
				if ("AD_VARIANT_".Length < pair.Key.Length)
				{
					string parsedSequenceName;
					if (TryParseSequenceName(pair.Key, out parsedSequenceName, localizedSequenceNames))
					{					
						// Example with device localization "en": "AD_VARIANT_LEVEL___EN" parses to
						// "AD_VARIANT_LEVEL", and cutting the 11-character prefix gives variant
						// "LEVEL".
						string variantName = parsedSequenceName.Substring("AD_VARIANT_".Length);
						if (PMLogger.DEBUG) {
							PMLogger.Log("Ad Sequence " + variantName + "=" + pair.Value.ToString());
						}
						// Overwriting lets a localized key iterated after its plain key replace
						// the plain sequence. It also replaces a variant kept from a previous
						// load.
						if (adSequences.ContainsKey(variantName))
						{
							adSequences[variantName] = new AdSequenceReader();
							adSequences[variantName].LoadAdSequence(pair.Value.ToString(), variantName, PMSequenceType.interstitial);
						}
						else
						{
							AdSequenceReader currentAd = new AdSequenceReader();
							currentAd.LoadAdSequence(pair.Value.ToString(), variantName, PMSequenceType.interstitial);
							adSequences.Add(variantName, currentAd);
						}
					}
				}
			}
			else if (banner_regexp.IsMatch(pair.Key))
			{
				if ("BANNER_VARIANT_".Length < pair.Key.Length)
				{
					string parsedSequenceName;
					if (TryParseSequenceName(pair.Key, out parsedSequenceName, localizedSequenceNames))
					{					
						string variantName = parsedSequenceName.Substring("BANNER_VARIANT_".Length);
						if (PMLogger.DEBUG)
						{
							PMLogger.Log("Banner Sequence " + variantName + "=" + pair.Value.ToString());
						}
						
						AdSequenceReader currentAd = new AdSequenceReader();
						currentAd.LoadAdSequence(pair.Value.ToString(), variantName, PMSequenceType.banner);
						bannersMechanism.AddSequence(variantName, currentAd);
					}
				}
			}
			else if (video_autoreward_regexp.IsMatch(pair.Key))
			{
				if ("VIDEO_VARIANT_".Length < pair.Key.Length)
				{
					string parsedSequenceName;
					if (TryParseSequenceName(pair.Key, out parsedSequenceName, localizedSequenceNames))
					{					
						string variantName = parsedSequenceName.Substring("VIDEO_VARIANT_".Length);
						// Video and offer-wall variants are handed over as raw strings, not as
						// AdSequenceReader instances.
						freePoints.AddVideoAdsSequence(variantName, pair.Value.ToString());
					}
				}
			}
			else if (offer_wall_regexp.IsMatch(pair.Key))
			{
				if ("OFFER_WALL_VARIANT_".Length < pair.Key.Length)
				{
					string parsedSequenceName;
					if (TryParseSequenceName(pair.Key, out parsedSequenceName, localizedSequenceNames))
					{					
						string variantName = parsedSequenceName.Substring("OFFER_WALL_VARIANT_".Length);
						freePoints.AddOfferWallsSequence(variantName, pair.Value.ToString());
					}
				}
			}
		}
	}
	//--------------------------------------------------------------------------------------//
	private bool TryParseSequenceName(string unparsedSequenceName, out string parsedSequenceName, HashSet<string> localizedSequenceNames)
	{
		// A key containing "___" is accepted only if it ends with "___" plus the upper-cased
		// device localization. Its suffix is removed and the base name is recorded. A key without
		// "___" is accepted unchanged unless that name was already recorded. Keys for other
		// locales return false with an empty out value.
		parsedSequenceName = string.Empty;
		//from syntax ___[deviceLocalization] we need remove last part
		if (unparsedSequenceName.IndexOf("___") != -1)
		{
			if (unparsedSequenceName.EndsWith("___" + PluginManager.GetDeviceLocalization().ToUpper()))
			{
				// For example, with localization "fr", "BANNER_VARIANT_TOP___FR" becomes
				// "BANNER_VARIANT_TOP".
				parsedSequenceName = unparsedSequenceName.Replace("___" + PluginManager.GetDeviceLocalization().ToUpper(), string.Empty);
				if (!localizedSequenceNames.Contains(parsedSequenceName))
				{
					localizedSequenceNames.Add(parsedSequenceName);
				}
				return true;
			}
		}
		//from syntax AD_VARIANT_[sequenceName]
		else
		{
			// Order-dependent: a plain key is blocked only if its localized form was iterated
			// earlier. Otherwise both are accepted, and the later one is applied last.
			if (!localizedSequenceNames.Contains(unparsedSequenceName))
			{
				parsedSequenceName = unparsedSequenceName;				
				return true;
			}
		}
		return false;
	}
	//--------------------------------------------------------------------------------------//
	private void ShowFirstCrossPromoWhenApplicationInfoIsReady()
	{
		// Unsubscribing first makes this handler run once, even if the event fires again.
		PMIOSApplicationInfo.RegisteredAppsUpdatedEvent -= ShowFirstCrossPromoWhenApplicationInfoIsReady;
		TryShowFirstCrossPromo();
	}
	//--------------------------------------------------------------------------------------//
	private void TryShowFirstCrossPromo()
	{
		// Before cross-promo initialization finishes, the first ad is deferred to its after-init
		// event instead of being shown now.
		if (PMCrossPromoMechanism.IsAfterInitialization)
		{
			PMCrossPromoMechanism.Instance.InitFirstAd(blockAllAds);
		}
		else
		{
			PMCrossPromoMechanism.Instance.CrossPromoAfterInitEvent += AfterInitCrossPromo;
		}
	}
	//--------------------------------------------------------------------------------------//
	private void TryShowFirstAd()
	{
		// The flag is cleared on both branches, so the start ad is considered once per setting of
		// the flag. It is shown only when local PM_CP_START_ON is not "TRUE" and remote
		// PM_AD_ON_START is exactly "TRUE".
		if (tryToShowFirstAd)
		{
			if (PluginManager.GetParameter("PM_CP_START_ON") != "TRUE" && 
				PluginManager.GetRemoteParameter("PM_AD_ON_START") == "TRUE")
			{
				tryToShowFirstAd = false;
				if (PMLogger.DEBUG) {
					PMLogger.Log("PlatformPluginManager :: TryShowFirstAd :: Showing New AD");
				}
				ShowAdWithVariant("GAME_START", false);
			}
			else
			{
				tryToShowFirstAd = false;
			}
		}
	}
	//---------------------------------
	void LoadPublicConfig(Dictionary<string, string> config)
	{
		// Alloc for good allocation
		if (remoteParameters == null)
		{
			remoteParameters = new Dictionary<string, string>();
		}
		
		// Check for different params
		foreach (KeyValuePair<string, string> pair in config)
		{
			// Merges rather than replaces: new values overwrite equal keys, and keys absent from
			// this config keep their earlier values.
			if (remoteParameters.ContainsKey(pair.Key))
			{
				remoteParameters[pair.Key] = pair.Value;
			}
			else
			{
				remoteParameters.Add(pair.Key, pair.Value);
			}
		}
	}
	
	//---------------------------------
	void ConfigXmlInterpretation(Dictionary<string, string> config)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("Get XML from server");
		}
		
		LoadPublicConfig(config);
	}
	
	//---------------------------------
	void TryGetLoaclXml()
	{
		// The plist is read once; later calls reuse the cached localXML.
		if (localXML == null)
		{
			try
			{
				//HACK Загрузка конфигов из Plist файла.
				Dictionary<string,string> dict = PMNativeUtils.GetPlistDict("LocalConfig");
				localXML = new Dictionary<string, string>();
				foreach (KeyValuePair<string,string> pair in dict)
				{
					localXML.Add(pair.Key, pair.Value);
				}
			}
			catch (Exception e)
			{
				// Any failure leaves localXML null, so the next call retries and the fallback
				// branch below runs.
				localXML = null;
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("Exception while parsing local XML: Local version of XML don't exist " + e.Message);
				}
			}
		}
			
		
		// The config stack is cut down to the local config alone, dropping any earlier entries
		// before interpretation.
		if (localXML != null)
		{
			if (xmlConfigs == null)
			{
				xmlConfigs = new Stack<Dictionary<string, string>>();
			}
			else
			{
				xmlConfigs.Clear();
			}
			xmlConfigs.Push(localXML);
			StartConsents(localXML);
			AllConfigXmlsInterpretation();
		}
		else
		{
			// Without a local config, an empty map makes every fixed sequence take the ";Empty;"
			// fallback.
			LoadSequences(new Dictionary<string, string>());
		}
	}
	
	//---------------------------------
	void ConfigXmlReadFail(string xmlUrl)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("Fail to load XML from server: " + xmlUrl);
		}
		
		// Fallbacks apply only if no config was read yet, so a failed refresh keeps current
		// values. IsXMLReaded and OnRefreshConfigFail run either way.
		if (isXMLReaded == false)
		{
			InitDefaultXmlParams();
			TryGetLoaclXml();
			PlayerPrefs.SetInt("HAVE_XML_FROM_SERVER", 0);
		}
		
		IsXMLReaded();
		
		OnRefreshConfigFail();
	}
	
	//---------------------------------
	
	/* COROUTINE ACTIONS */
	
	//---------------------------------
	
	IEnumerator OnFullyWatchedVideo()
	{
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator DelayedClose(int activityId)
	{
		// Real time since startup keeps the 1.5 second delay independent of Time.timeScale. It is
		// checked at each frame end, so it can overshoot by a frame.
		float timer = Time.realtimeSinceStartup;
		float deltaSec = 1.50f;
		while (Time.realtimeSinceStartup - timer < deltaSec)
		{
			yield return new WaitForEndOfFrame();
		}		
		PMActivityTracker.StopTrackPluginActivity(activityId);
	}
	
	IEnumerator DelayedManyClose(int activityId)
	{
		float timer = Time.realtimeSinceStartup;
		float deltaSec = 1.50f;
		
		while (Time.realtimeSinceStartup - timer < deltaSec)
		{
			yield return new WaitForEndOfFrame();
		}
		PMActivityTracker.StopTrackPluginActivity(activityId);
	}
	
	IEnumerator CachingVideoAd(string variant)
	{
		// autoCacheDelay is re-read each pass, so a value of zero or below ends the polling. The
		// coroutine only waits and does not request caching itself.
		while (!IsAnyVideoAdAvaileable(variant) && autoCacheDelay > 0)
		{
			yield return new WaitForSecondsRealtime(autoCacheDelay);
		}
	}
	
	// MORE_GAMES action
	IEnumerator DelayedVwallShow(float delayTime, string param)
	{
		// Unlike the other delays this uses scaled time, so it does not elapse while
		// Time.timeScale is zero.
		yield return new WaitForSeconds(delayTime);
		PluginManager.ShowAdWithVariant(param);
	}
	
	//-----------------------
	/// <summary>
	/// Local notification texts download
	/// </summary>
	IEnumerator downloadQuotes(string path)
	{
		WWW www = new WWW(path);
		
		if(PMLogger.DEBUG) PMLogger.Log("ACHTUNG " + path);
		
		yield return www;
		
		// Only a successful download writes the text and the "TRUE" flag to PlayerPrefs; errors
		// leave stored values unchanged.
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			
			if(PMLogger.DEBUG) PMLogger.Log("ACHTUNG " + path);
			
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_TEXTS", www.text);
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DIFFERENT_TEXTS", "TRUE");
		}
		
		else
		{
			if (PMLogger.DEBUG) PMLogger.LogWarning("WARNING problem with connections to get quotes file");
		}
	}
	
	//--------------------------------------------------
	void PrepareTesterGUI()
	{
		// TESTER INSTANTIATE
		GameObject go = GameObject.Find("PMTesterGUI");
		// An existing PMTesterGUI object is reused, and the prefab is loaded only when none is
		// found; either way it is parented under this manager.
		if (go == null)
		{
			go = Instantiate(Resources.Load("PluginManager/PMTesterGUI")) as GameObject;
			go.name = "PMTesterGUI";
		}
		
		go.transform.parent = transform;
	}
	
	#region HELPER METHODS
	
	//---------------------
	protected int[] ParseVersion(string version)
	{
		// Splits on '.' and ',' and turns non-numeric parts into 0, so "1.2b,3" gives [1, 0, 3]
		// and "" gives [0].
		string[] parts = version.Split(new char[]{'.', ','});
		
		int[] vCode = new int[parts.Length];
		for (int i = 0; i != parts.Length; i++)
		{
			if (!int.TryParse(parts[i], out vCode[i]))
			{
				vCode[i] = 0;
				
				if (PMLogger.DEBUG)
				{
					PMLogger.Log("VERSION PARSING, error while parsing version string=" + version);
				}
			}
		}
		
		return vCode;
	}
	
	//---------------------
	protected int CompareVersion(int[] x, int[] y)
	{
		// Compares component by component, treating missing trailing components as zero, so [1, 2]
		// equals [1, 2, 0] and is below [1, 2, 1]. A null argument also returns -1.
		int result = 0;
		
		// If one of versions is null, then error
		if (x == null || y == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("Error while comparing error");
			}
			return -1;
		}
		
		int maxLength = x.Length > y.Length ? x.Length : y.Length;
		
		for (int i = 0; i != maxLength; i++)
		{
			if (x.Length > i && y.Length > i)
			{
				if (x[i] > y[i])
				{
					return 1;
				}
				if (x[i] < y[i])
				{
					return -1;
				}
			}
			else
			{
				// Who is bigger and not equal for zero they are different
				if (x.Length > i)
				{
					if (x[i] > 0)
					{
						return 1;
					}
				}
				else
				{
					if (y[i] > 0)
					{
						return -1;
					}
				}
			}
		}
		
		return result;
	}
	
	//------------------------
	protected bool TryParseBool(Dictionary<string, string> dict, string key, out bool value)
	{
		// False for a missing key or non-boolean text; Boolean.TryParse ignores case, so "TRUE"
		// parses.
		value = false;
		return dict.ContainsKey(key) && System.Boolean.TryParse(dict[key], out value);
	}
	protected bool TryParseFloat(Dictionary<string, string> dict, string key, out float value)
	{
		value = 0.0f;
		// Single.TryParse uses the current culture here, so the decimal separator follows the
		// device locale.
		return dict.ContainsKey(key) && System.Single.TryParse(dict[key], out value);
	}
	
	//------------------------
	protected string TryGetString(Dictionary<string, string> dict, string key)
	{
		// A missing key and a null value both give an empty string.
		if (!dict.ContainsKey(key))
		{
			return string.Empty;
		}
		if (dict[key] == null)
		{
			return string.Empty;
		}
		return dict[key];
	}
	protected bool TryGetString(Dictionary<string, string> dict, string key, out string value)
	{
		// Unlike the overload above, a present key with a null value returns true and null.
		value = string.Empty;
		if (!dict.ContainsKey(key))
		{
			return false;
		}
		value = dict[key];
		return true;
	}
	
	//------------------------
	protected bool TryParseEnum<T>(Dictionary<string, string> dict, string key, out T value)
	{
		value = default(T);
		string strValue;
		return TryGetString(dict, key, out strValue) && TryGetEnum<T>(strValue, out value);
	}
	
	//------------------------
	private bool TryGetEnum<T>(string enumValueString, out T value)
	{
		value = default(T);
		try
		{
			// Parsing ignores case. Failures, including a T that is not an enum, are caught and
			// logged.
			value = (T)Enum.Parse(typeof(T), enumValueString, true);
		}
		catch (Exception e)
		{
			if (PMLogger.DEBUG) 
			{
				PMLogger.LogWarning("TryGetEnum ERROR: " + e.ToString(), this);
			}
			return false;
		}
		// Enum.Parse also accepts numeric text such as "7"; IsDefined then rejects numbers that
		// match no member.
		return Enum.IsDefined(typeof(T), value);
	}
	
	//------------------------
	#endregion
}
