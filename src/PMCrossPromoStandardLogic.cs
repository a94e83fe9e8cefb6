/*
 * Chooses which registered cross-promo application to show for a requested creative type.
 * AddApplication gives each app a running id, stores it in a dictionary and inserts the id into a
 * queue sorted by ascending Priority. Each public GetNext variant calls the private GetNextApp,
 * which filters the queue through IsAppPossibleToDisplay and picks at random among the eligible
 * apps with the smallest Priority value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PM.Utils;

public class PMCrossPromoStandardLogic : IPMCrossPromoLogic
{
	/// <summary>
	/// The next id to hand out. It starts at zero and only grows, so ids never repeat within one
	/// instance.
	/// </summary>
	private int appCounter;
	private Dictionary<int,PMCrossPromoApplication> applications;
	/// <summary>
	/// Ids sorted by ascending Priority. Apps with equal priority keep the order in which they were
	/// added.
	/// </summary>
	private List<int> queue;
	
	public PMCrossPromoStandardLogic()
	{
		applications = new Dictionary<int, PMCrossPromoApplication>();
		queue = new List<int>();
	}
	
	#region IPMCrossPromoLogic implementation
	public void AddApplication (PMCrossPromoApplication app)
	{
		// Overwrites any id the app already carries, so adding the same object twice creates two
		// entries.
		app.id = appCounter;
		applications.Add(appCounter, app);
		PutToQueue(appCounter,app.Priority);
		appCounter++;
	}
	
	public PMCrossPromoApplication GetNextApp ()
	{
		return GetNextApp(PMCrossPromoCreativeType.rect, null);
	}
	
	/// <summary>
	/// Only in the banner case does lastApp matter: an app with the same appId as lastApp is
	/// skipped.
	/// </summary>
	public PMCrossPromoApplication GetNextAppWithBanner(PMCrossPromoApplication lastApp = null)
	{
		return GetNextApp(PMCrossPromoCreativeType.banner, lastApp);
	}
	
	public PMCrossPromoApplication GetNextAppWithScreenAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.screen_ad, null);
	}
	
	public PMCrossPromoApplication GetNextAppWithVideoAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.video, null);
	}
	
	public PMCrossPromoApplication GetNextAppWithInterstitialVideoAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.interstitialVideo, null);
	}
	
	
	PMCrossPromoApplication GetNextApp(PMCrossPromoCreativeType type, PMCrossPromoApplication lastApp = null)
	{
		if(PMLogger.DEBUG)
			PMLogger.Log("PMCrossPromoMechanism :: GetNextApp");
		
		if (queue.Count <= 0)
			return null;
		
		int wantedId = -1;
		int maxPriority = -1;
		List<int> topGroup = new List<int>();

		// One keyword is drawn from the type's sequence on every call, even when no app ends up
		// chosen. Rect has no sequence, and both video types draw from VideoKeywordsSequence.
		Ad keyword = null;
		if(type == PMCrossPromoCreativeType.banner)
		{
			if(PMCrossPromoMechanism.BannerKeywordsSequence != null)
			{
				keyword = PMCrossPromoMechanism.BannerKeywordsSequence.GetNextAd();
			}
		}
		else if(type == PMCrossPromoCreativeType.screen_ad)
		{
			if(PMCrossPromoMechanism.InterstitialKeywordsSequence != null)
			{
				keyword = PMCrossPromoMechanism.InterstitialKeywordsSequence.GetNextAd();
			}
		}
		else if(type == PMCrossPromoCreativeType.video)
		{
			if(PMCrossPromoMechanism.VideoKeywordsSequence != null)
			{
				keyword = PMCrossPromoMechanism.VideoKeywordsSequence.GetNextAd();
			}
		}
		else if(type == PMCrossPromoCreativeType.interstitialVideo)
		{
			if(PMCrossPromoMechanism.VideoKeywordsSequence != null)
			{
				keyword = PMCrossPromoMechanism.VideoKeywordsSequence.GetNextAd();
			}
		}

		// Because the queue is sorted, the first rise in priority ends the smallest-priority
		// group. For example, with priorities [1, 1, 2] and all three eligible, both priority-1
		// ids are collected, and reaching the 2 returns one of them at random.
		for (int i = 0; i != queue.Count; i++) 
		{
			if(IsAppPossibleToDisplay(queue[i],type,lastApp,keyword))
			{
				if(maxPriority < applications[queue[i]].Priority )
				{
					wantedId = GetAppidFromGroup(topGroup);
					if(wantedId!=-1)
					{
						break;
					}
					else
					{
						topGroup.Clear();
						maxPriority = applications[queue[i]].Priority;
						topGroup.Add(queue[i]);
					}
				}
				else
				{
					topGroup.Add(queue[i]);
				}
			}
		}
		
		// Reached without a break when all eligible apps share one priority or none are eligible.
		// In the second case the group is empty and the result stays -1.
		if(wantedId == -1)
			wantedId = GetAppidFromGroup(topGroup);
		
		if(wantedId==-1)
			return null;
		else
		{
			// dla kazdej kolejnej reklamy:
			applications[wantedId].lastKeyword = keyword;
			return applications[wantedId];
		}
	}
	
	private int GetAppidFromGroup(List<int> group)
	{
		if(group.Count <= 0)
		{
			return -1;
		}
		
		// The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
		// Count-1.
		int rand = UnityEngine.Random.Range(0,group.Count);
		return group[rand];
	}
	
	public void CrossPromoWasClicked(PMCrossPromoApplication app)
	{
		//open url
		if (app.trackingLink != String.Empty)
			PMTrackerBinding.PMTryOpenUrl(app.trackingLink);
	}
	
	public bool CanShowApp(PMCrossPromoApplication app)
	{
		// Also requires the registered entry to carry the same appId, so an app whose id maps to a
		// different application is rejected.
		return applications != null && applications.ContainsKey(app.id) && applications[app.id].appId == app.appId;		
	}
	#endregion
	
	private bool IsAppPossibleToDisplay(int id)
	{
		return IsAppPossibleToDisplay(id,PMCrossPromoCreativeType.rect, null, null);
	}
	
	private bool IsAppPossibleToDisplay(int id, PMCrossPromoCreativeType type, PMCrossPromoApplication lastApp, Ad keyword)
	{
		// sprawdzenie czy pasuje typ reklamy
		if(type == PMCrossPromoCreativeType.banner && !applications[id].IsAnyBanner())
			return false;
		
		if(type == PMCrossPromoCreativeType.rect && !applications[id].IsAnyInterstitial())
			return false;

		if(type == PMCrossPromoCreativeType.screen_ad && !applications[id].IsAnyScreenAd())
			return false;
		
		if(type == PMCrossPromoCreativeType.video && !applications[id].IsAnyVideoAd())
			return false;
		
		if(type == PMCrossPromoCreativeType.interstitialVideo && !applications[id].IsAnyInterstitialVideo())
			return false;

		// sprawdzenie czy aplikacja zainstalowana
		if (PluginManager.AppIsInstalled(applications [id].appId))
			return false;

		// sprawdza czy nie za wczesnie
		if(DateTime.Compare(DateTime.Now,applications[id].startTime) < 0)
			return false;

		// sprawdza czy reklama akutalnie moze by pokazana (czy nie zuzyla przydzielonej jej ilosci wyswietlen)
		if(!applications[id].CanBeDisplayed())
			return false;

		// sprawdza czy oonaczona sama sobie byla

		if(lastApp!=null && type == PMCrossPromoCreativeType.banner && lastApp.appId == applications[id].appId)
			return false;

		// An app with a null keywords list accepts any keyword.
		if(keyword != null && applications[id].keywords!=null && !applications[id].keywords.Contains(keyword.Name))
		{
			return false;
		}

		return true;
	}
	
	
	private void PutToQueue(int id, int priority)
	{
		// Inserts before the first strictly greater priority. For example, adding 2 to [1, 2, 2,
		// 3] gives [1, 2, 2, 2, 3].
		for (int i = 0; i != queue.Count; i++) 
		{
			if(applications[queue[i]].Priority > priority)
			{
				queue.Insert(i,id);
				return;
			}
		}
		queue.Add(id);
	}
	
}
