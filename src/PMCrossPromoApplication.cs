/*
 * Holds one cross-promoted app's ad lists and its display-frequency rule. Each Get method picks
 * one item by weighted random: it draws r in [0,1], sums the items' weights in order and returns
 * the first whose running sum reaches r, or the first item if none does. CanBeDisplayed compares
 * the current time with the last display time, which is saved in PlayerPrefs under "PMCP_" + appId
 * + "_" + priority. WasDisplayed writes that time, and setting Priority reloads it because the key
 * depends on it.
 */
using System.Collections.Generic;
using System;
using PM.Utils;

public class PMCrossPromoApplication
{
	public string appId;

	public int id = -1;
	public List<PMCrossPromoCreative> creatives;
	public List<PMCrossPromoCreative> banners;
	public List<PMCrossPromoScreenAd> screenAds;
	public List<PMCrossPromoVideoData> interstitialVideoAds;
	public List<PMCrossPromoVideoData> videoAds;
	public int type = 0;
	public DateTime startTime;
	public PMCrossPromoFrequention frequency;

	public string trackingLink;

	public HashSet<string> keywords;
	public Ad lastKeyword;

	private int priority;
	public string link;
	
	private DateTime lastDisplayTime;

	public int specifiedFrequenctionTime = 1;

	public PMCrossPromoApplication()
	{
		// Field initializers run first, so here appId is still null and priority 0; after appId is
		// set, RefreshLastDisplayTime has to be called to load the right key.
		lastDisplayTime = PMUtils.PlayerPrefsGetDate("PMCP_" + appId + "_" + priority, DateTime.MinValue);
	}
	
	public int Priority
	{
		get
		{
			return priority;
		}
		set
		{
			// Only a changed value reloads, so assigning 0 while priority is already 0 keeps the
			// time read under the current key.
			if(priority != value)
			{
				priority = value;
				RefreshLastDisplayTime();
			}
		}
	}

	public void RefreshLastDisplayTime()
	{
		lastDisplayTime = PMUtils.PlayerPrefsGetDate("PMCP_" + appId + "_" + priority, DateTime.MinValue);
	}
	
	public PMCrossPromoVideoData GetVideo()
	{
		// An empty list gives null; IsAnyVideoAd also covers a null list and can be checked first.
		if(videoAds.Count <= 0)
		{
			return null;
		}
		
		float actualRandomChance = 0, randomChance = UnityEngine.Random.Range(0, 1.0f);

		if (PMLogger.DEBUG)
		{
			UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetVideo :: random=" + randomChance);
		}

		// With weights 0.3 and 0.7 and r = 0.5, the sum is 0.3 then 1.0, so the second item is
		// returned; if the weights add up to only 0.4 and r = 0.9, the loop ends and the first
		// item is returned.
		for(int i = 0; i != videoAds.Count; ++i)
		{
			actualRandomChance += videoAds[i].chance;

			if (PMLogger.DEBUG)
			{
				UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetVideo :: random vs actualRand <" + randomChance + ", " + actualRandomChance + ">");
			}

			if(actualRandomChance >= randomChance)
			{
				return videoAds[i];
			}
		}

		return videoAds[0];
	}

	public PMCrossPromoVideoData GetInterstitialVideo()
	{
		if(interstitialVideoAds.Count <= 0)
		{
			return null;
		}
		
		float actualRandomChance = 0, randomChance = UnityEngine.Random.Range(0, 1.0f);

		if (PMLogger.DEBUG)
		{
			UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetInterstitialVideo :: random=" + randomChance);
		}

		for(int i = 0; i != interstitialVideoAds.Count; ++i)
		{
			actualRandomChance += interstitialVideoAds[i].chance;

			if (PMLogger.DEBUG)
			{
				UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetInterstitialVideo :: random vs actualRand <" + randomChance + ", " + actualRandomChance + ">");
			}
			
			if(actualRandomChance >= randomChance)
			{
				return interstitialVideoAds[i];
			}
		}
		
		return interstitialVideoAds[0];
	}
	
	public PMCrossPromoCreative GetCreative()
	{
		if(creatives.Count <= 0)
		{
			return null;
		}
		
		float actualRandomChance = 0, randomChance = UnityEngine.Random.Range(0, 1.0f);

		if (PMLogger.DEBUG)
		{
			UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetCreative :: random=" + randomChance);
		}

		for(int i = 0; i != creatives.Count; ++i)
		{
			// Same pick as GetVideo, but with PercentageChance as the weight; it is compared with
			// r in [0,1], so larger-scale weights almost always pick the first item.
			actualRandomChance += creatives[i].PercentageChance;

			if (PMLogger.DEBUG)
			{
				UnityEngine.Debug.Log ("PMCrossPromoApplication :: GetCreative :: random vs actualRand <" + randomChance + ", " + actualRandomChance + ">");
			}
			
			if(actualRandomChance >= randomChance)
			{
				if (PMLogger.DEBUG)
				{
					UnityEngine.Debug.Log ("PMCrossPromoApplication :: SHOWING :: creatives=" + creatives[i].Id);
				}

				return creatives[i];
			}
		}

		return creatives[0];
	}
	
	public PMCrossPromoCreative GetBanner()
	{
		if(banners.Count <= 0)
		{
			return null;
		}
		
		float actualRandomChance = 0, randomChance = UnityEngine.Random.Range(0, 1.0f);
		for(int i = 0; i != banners.Count; ++i)
		{
			actualRandomChance += banners[i].PercentageChance;
			if(actualRandomChance >= randomChance)
			{
				return banners[i];
			}
		}
		
		return banners[0];
	}

	public PMCrossPromoScreenAd GetScreenAd()
	{
		if(screenAds.Count <= 0)
		{
			return null;
		}
		
		float actualRandomChance = 0, randomChance = UnityEngine.Random.Range(0, 1.0f);
		for(int i = 0; i != screenAds.Count; ++i)
		{
			actualRandomChance += screenAds[i].PercentageChance;
			if(actualRandomChance >= randomChance)
			{
				return screenAds[i];
			}
		}
		
		return screenAds[0];
	}
	
	public bool CanBeDisplayed()
	{
		// With no saved time the value is DateTime.MinValue, so the gap is huge and display is
		// allowed; frequencies not checked here are never limited.
		if(this.frequency == PMCrossPromoFrequention.once_per_day)
		{
			TimeSpan timeDifference = DateTime.Now - lastDisplayTime;
			if(timeDifference.TotalDays < 1)
			{
				return false;
			}
		}
		else if(this.frequency == PMCrossPromoFrequention.once_per_hour)
		{
			TimeSpan timeDifference = DateTime.Now - lastDisplayTime;
			// A display 30 minutes ago gives 0.5 hours, so it is refused.
			if(timeDifference.TotalHours < 1)
			{
				return false;
			}
		}
		else if (this.frequency == PMCrossPromoFrequention.once_per_specified_time)
		{
			TimeSpan timeDifference = DateTime.Now - lastDisplayTime;
			// Counts in seconds, so the default of 1 blocks only a repeat within one second.
			if(timeDifference.TotalSeconds < specifiedFrequenctionTime)
			{
				return false;
			}
		}

		return true;
	}

	public bool IsAnyBanner()
	{
		return banners != null && banners.Count > 0;
	}

	public bool IsAnyInterstitial()
	{
		// Looks only at creatives, the list GetCreative draws from.
		return creatives != null && creatives.Count > 0;
	}
	
	public bool IsAnyScreenAd()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyScreenAd");
		}

		if (screenAds == null)
		{
			return false;
		}

		if (screenAds.Count <= 0)
		{
			return false;
		}

		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyScreenAd YES");
		}

		return true;
	}

	public bool IsAnyVideoAd()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyVideoAd");
		}

		if (videoAds == null)
		{
			return false;
		}

		if (videoAds.Count == 0)
		{
			return false;
		}

		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyVideoAd YES");
		}

		return true;
	}

	public bool IsAnyInterstitialVideo()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyInterstitialVideoAd");
		}
		
		if (interstitialVideoAds == null)
		{
			return false;
		}
		
		if (interstitialVideoAds.Count == 0)
		{
			return false;
		}

		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMCrossPromoApplication :: IsAnyInterstitialVideoAd YES");
		}

		return true;
	}
	
	public void WasDisplayed()
	{
		if(lastKeyword != null) {
			lastKeyword.AdShowed();
		}
		
		// Local time, stored under the same priority-dependent key that CanBeDisplayed reads.
		lastDisplayTime = DateTime.Now;
		PMUtils.PlayerPrefsSetDate("PMCP_" + appId + "_" + priority, lastDisplayTime);
	}

	public bool AppIsInstalled()
	{
		return PluginManager.AppIsInstalled(this.appId);
	}
}
