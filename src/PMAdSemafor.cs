/*
 * Counts failed ad attempts per tag and decides whether a tag is temporarily blocked. BanAd raises
 * a tag's fail count and records the time. IsAdBanned lets the tag through, still counting, until
 * the count reaches the retry limit. After that it blocks the tag until the ban time has passed
 * since the last recorded time, then forgets the tag. Both limits come from remote parameters
 * named after the ad type and are read again on every configuration change.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PM.Utils;

public class PMAdSemafor 
{	
	/// <summary>
	/// Key is the fail count; Value is the Time.realtimeSinceStartup of the last failure or
	/// pass-through, in seconds.
	/// </summary>
	protected Dictionary<string,PMPair<int,float>> adFailCounter;
	string adType = "";
	int  adBanMaxTry = 2;
	float adBanMaxTime = 15f;
	
	public   PMAdSemafor	(string adType, int adMaxTry) : this(adType)
	{
		this.adBanMaxTry = adMaxTry;
	}

	public  PMAdSemafor	(string adType)
	{
		this.adType = adType;
		this.adFailCounter = new Dictionary<string, PMPair<int, float>>();
		if(PluginManager.IsPluginManagerReady)
			SetConfiguration();
		PlatformPluginManager.ConfigurationWasChangedEvent += SetConfiguration;
		
	}

	void SetConfiguration()
	{	
		// An empty parameter keeps the current value, while an unparsable one resets to the
		// default; the reset is needed because a failed TryParse has already written 0 into the
		// field.
		if  (PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TRY") != string.Empty
		     && !int.TryParse			(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TRY"), out adBanMaxTry))
		     adBanMaxTry = 2;

		if  (PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TIME") != string.Empty
		     && !float.TryParse			(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TIME"), NumberStyles.Float, CultureInfo.InvariantCulture, out adBanMaxTime))
		     adBanMaxTime = 15f;	
	}

	public void UnBanAd(string adTag)
	{
		if(adFailCounter.ContainsKey(adTag))
			adFailCounter.Remove(adTag);
	}

	public  void BanAd(string adTag)
	{
		if(adFailCounter.ContainsKey(adTag))
		{
			adFailCounter[adTag].Key++;
			adFailCounter[adTag].Value = Time.realtimeSinceStartup;
		}
		else
		{
			adFailCounter.Add(adTag, new PMPair<int, float>(1, Time.realtimeSinceStartup));
		}
	}
	
	public bool IsAdBanned(string adTag)
	{
		if (adFailCounter.ContainsKey(adTag))
		{
			// With adBanMaxTry 2, one BanAd gives Key 1, so the next check raises Key to 2 and
			// returns false; later checks return true until adBanMaxTime seconds pass.
			if(adFailCounter[adTag].Key < adBanMaxTry)
			{
				adFailCounter[adTag].Key++;
				adFailCounter[adTag].Value = Time.realtimeSinceStartup;
				return false;
			}
			
			if(Time.realtimeSinceStartup - adFailCounter[adTag].Value > adBanMaxTime )
			{
				adFailCounter.Remove(adTag);
				return false;
			}	
			return true;
		}
		return false;
	}
}
