/*
 * Picks banner ads from per-variant sequences, shows them through registered providers, and
 * retries after a provider reports a failure. Providers are registered by tag with AdProvider and
 * sequences by variant with AddSequence. ShowBannerWithVariant takes the next ad from the
 * variant's sequence, or from "DEFAULT", and passes it to TryShowBanner, which tries a location
 * display, then a percentage display, then a plain one. Provider events feed back in: a failure
 * bans the ad and starts TryShowBannerAgain, which waits and then repeats the last request while a
 * banner is still wanted, and a hide lifts the ban. Initialize must run first because it creates
 * the collections.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using PM.Utils;

public class PMBannersMechanism : MonoBehaviour
{
    /// <summary>
    /// Providers keyed by tag. TryShowBanner looks ads up here by Ad.Name, so ad names in a
    /// sequence must match the tags given to AdProvider.
    /// </summary>
    private Dictionary<string, IBannerProvider> banners;
    /// <summary>
    /// Makes sure each provider instance has its events subscribed once, even when it is registered
    /// under several tags.
    /// </summary>
    private HashSet<IBannerProvider> providersCheckList;
    private PlatformPluginManager ppm;
    private Dictionary<string, AdSequenceReader> bannerSequences;

    /// <summary>
    /// True while a banner is on screen: set after a successful show, cleared by the hide and
    /// not-shown events.
    /// </summary>
    private bool isBannerShowed;
    private Ad actualBanner;
    /// <summary>
    /// True while the game wants a banner. It is set by ShowBannerWithVariant and cleared only by
    /// HideBanner.
    /// </summary>
    private bool isBannerOn;
    /// <summary>
    /// When true, OnBannerHide asks for a new banner at once through BannerCanBeShowed.
    /// </summary>
    private bool tryReloadBanner;
    /// <summary>
    /// The last requested variant and position, kept so BannerCanBeShowed and TryShowBannerAgain
    /// can repeat that request.
    /// </summary>
    private string actualVariant;
    private BannerPosition actualPosition;

    /// <summary>
    /// Seconds TryShowBannerAgain waits after a failed show. The remote parameter
    /// PM_BANNER_TRY_AGAIN_TIME can override it.
    /// </summary>
    private float tryAgainBannerTime = 0.75f;
    /// <summary>
    /// Real-time start of a pending retry wait, or -1 when no retry is pending.
    /// </summary>
    private float lastTime = -1;

    /// <summary>
    /// Minimum wait in seconds used by WaitAndReloadNewBanner. It is read from
    /// PM_BANNER_SEQUENCE_DELAY.
    /// </summary>
    private float sequenceDelay;

    /// <summary>
    /// Tracks ad names that failed to show. TryShowBanner skips them until OnBannerHide lifts the
    /// ban.
    /// </summary>
    private PMAdSemafor bannerSemafor;

    public bool IsBannerShowed 
    {
		get
        {
			return isBannerShowed;
		}
    }

    public void Initialize(Transform parent, PlatformPluginManager ppm)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }
        this.ppm = ppm;
        bannerSemafor = new PMAdSemafor("BANNER");
        banners = new Dictionary<string, IBannerProvider>();
        providersCheckList = new HashSet<IBannerProvider>();
        bannerSequences = new Dictionary<string, AdSequenceReader>();
        if (PluginManager.IsPluginManagerReady)
        {
            SetConfiguration();
        }
        // This runs SetConfiguration again after every configuration change, so remote timing
        // values also apply when they arrive after Initialize.
        PlatformPluginManager.ConfigurationWasChangedEvent += SetConfiguration;
    }

    /// <summary>
    /// An empty parameter leaves the current value. An unparseable one resets to 0.75 or 0. The
    /// invariant culture makes "1.5" parse the same on every device locale, while "1,5" fails and
    /// gives 0.75.
    /// </summary>
    private void SetConfiguration() {
        if (PluginManager.GetRemoteParameter("PM_BANNER_TRY_AGAIN_TIME") != string.Empty)
        {
            if (!float.TryParse(PluginManager.GetRemoteParameter("PM_BANNER_TRY_AGAIN_TIME"), NumberStyles.Float, CultureInfo.InvariantCulture, out tryAgainBannerTime))
            {
                tryAgainBannerTime = 0.75f;
            }
        }
        if (PluginManager.GetRemoteParameter("PM_BANNER_SEQUENCE_DELAY") != string.Empty)
        {
            if (!float.TryParse(PluginManager.GetRemoteParameter("PM_BANNER_SEQUENCE_DELAY"), NumberStyles.Float, CultureInfo.InvariantCulture, out sequenceDelay))
            {
                sequenceDelay = 0.0f;
            }
        }
    }

	public void GameStateWasChange()
	{
    }


    /// <summary>
    /// Registering a tag again makes it point to the new provider.
    /// </summary>
    public void AdProvider(string providerTag, IBannerProvider bannerProvider)
    {
        if (!providersCheckList.Contains(bannerProvider))
		{
            providersCheckList.Add(bannerProvider);
            bannerProvider.BannerHideEvent += OnBannerHide;
			bannerProvider.BannerIsNotShownEvent += OnBannerIsNotShown;
            bannerProvider.ClickOnBannerEvent += BannerClick;
		}
        if (banners.ContainsKey(providerTag))
        {
            banners[providerTag] = bannerProvider;
        }
        else
        {
            banners.Add(providerTag, bannerProvider);
        }
    }

    public void ClearSequences()
    {
        bannerSequences.Clear();
    }

    /// <summary>
    /// A variant added again replaces its earlier sequence.
    /// </summary>
    public void AddSequence(string variant, AdSequenceReader sequence)
    {
        if (bannerSequences.ContainsKey(variant))
        {
            bannerSequences[variant] = sequence;
        } 
        else
        {
            bannerSequences.Add(variant, sequence);
        }
    }

    public void ShowBanner(BannerPosition position)
    {

    }

    public void ShowBannerWithVariant(string variant, BannerPosition position)
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannersMechanism : ShowBannerWithVariant : " + variant + " : " + position + " : <isBannerOn=" + isBannerOn + "> : <isBannerShowed=" + isBannerShowed + "> : <lastTime=" + lastTime + ">");
        }
        // While a banner is wanted and a retry wait is running, new requests are dropped. For
        // example, after a failure at t=10, a call at t=10.3 returns here. When the wait ends,
        // lastTime is back to -1, so the retry's own call gets through.
        if (isBannerOn && lastTime != -1)
        {
            return;
        }
        // The request is stored before the possibility check, so BannerCanBeShowed can replay it
        // later even if showing is not possible now.
        actualPosition = position;
        actualVariant = variant;
        isBannerOn = true;
        tryReloadBanner = false;
		if(ppm.IsShowingBannerPossible())
        {
            if (!bannerSequences.ContainsKey(variant))
            {
                // A variant with no sequence falls back to "DEFAULT". If that is missing too, the
                // method returns with isBannerOn still true.
                variant = "DEFAULT";
                if (!bannerSequences.ContainsKey(variant))
                {
                    if (PMLogger.DEBUG)
                    {
                        foreach (var t in bannerSequences)
                        {
                            PMLogger.Log(t.Key);
                        }
                    }
                    return;
                }
            }
            // Sorting happens before every pick, so priority changes take effect on the next
            // request.
            bannerSequences[variant].SortByPriorities();
            var banner = bannerSequences[variant].GetNextAd();
            if (banner != null)
            {
                // The result is ignored. A refused ad leaves isBannerShowed and actualBanner as
                // they were.
                TryShowBanner(banner, position);
            }
        }
    }

    public void HideBanner()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannersMechanism : HideBanner : " + (isBannerOn) + " : " + (isBannerShowed));
        }
        // Clearing isBannerOn stops a pending TryShowBannerAgain from showing a banner when its
        // wait ends. It also stops BannerCanBeShowed from replaying the request.
        isBannerOn = false;
        tryReloadBanner = false;
        if (actualBanner == null || string.IsNullOrEmpty(actualBanner.Name))
            return;
        if (!banners.ContainsKey(actualBanner.Name))
            return;
        if (!isBannerShowed)
            return;
    }

    public void ReloadBanner()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannersMechanism : ReloadBanner : "+(isBannerOn)+" : "+(isBannerShowed)+" : "+(tryReloadBanner));
        }
        if (!tryReloadBanner)
        {
            return;
        }
        if (actualBanner == null || string.IsNullOrEmpty(actualBanner.Name))
            return;
        if (!banners.ContainsKey(actualBanner.Name))
            return;
        if (!isBannerShowed)
            return;
    }

    public void HideBannerIfShowed()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannersMechanism : HideBannerIfShowed : " + (isBannerOn) + " : " + (isBannerShowed));
        }
        // Unlike HideBanner, this leaves isBannerOn set, so BannerCanBeShowed can still replay the
        // last request.
        tryReloadBanner = false;
        if (actualBanner == null || string.IsNullOrEmpty(actualBanner.Name))
            return;
        if (!banners.ContainsKey(actualBanner.Name))
            return;
        if (!isBannerShowed)
            return;
    }

    public void BannerCanBeShowed()
    {
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannersMechanism : BannerCanBeShowed : " + (isBannerOn) + " : " + (isBannerShowed));
        }
        // The request is replayed only when a banner is wanted but none is on screen.
        if (isBannerOn && !isBannerShowed)
        {
            ShowBannerWithVariant(actualVariant, actualPosition);
        }
    }

    IEnumerator WaitAndReloadNewBanner()
    {
        var waitStartTime = Time.realtimeSinceStartup;
        // Time.realtimeSinceStartup ignores Time.timeScale, so the delay still runs out while the
        // game is paused. The loop also waits for as long as the game state is NOT_SPECIFIED.
        while (Time.realtimeSinceStartup - waitStartTime < sequenceDelay || PluginManager.GetGameState() == PMGameState.NOT_SPECIFIED)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator TryShowBannerAgain()
    {
        // Setting lastTime marks a retry as pending. For example, with 0.75 and a failure at t=10,
        // the retry happens no earlier than t=10.75, and later if the game state is still
        // NOT_SPECIFIED.
        lastTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - lastTime < tryAgainBannerTime || PluginManager.GetGameState() == PMGameState.NOT_SPECIFIED)
        {
            yield return new WaitForEndOfFrame();
        }
        if (PMLogger.DEBUG)
        {
            PMLogger.Log("PMBannerMechanism :: TryShowBannerAgain");
        }
        // lastTime must be reset before the call below, or ShowBannerWithVariant would drop it at
        // its pending-retry guard.
        lastTime = -1;
        if (isBannerOn)
        {
			ShowBannerWithVariant(actualVariant, actualPosition);
        }
    }

	void OnBannerHide()
	{
        // This relies on actualBanner, so a provider must have shown a banner before it raises
        // this event.
        bannerSemafor.UnBanAd(actualBanner.Name);
        PMActivityTracker.StopTrackPluginActivity(PMActivityType.show_banner, actualBanner.Name);
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PMBannerMechanism :: OnBannerHide :: tryReloadBanner=" + tryReloadBanner);
		}
		isBannerShowed = false;
		if (tryReloadBanner)
		{
			BannerCanBeShowed();
		}
	}

    private void BannerClick(string provider)
    {
        string eventName = "ClickBanner";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("provider", provider);
        PluginManager.LogEvent(eventName, parameters);

        // The provider is looked up through actualBanner.Name. Clicks on cross-promo providers are
        // logged as events but not tracked.
        if (!(banners[actualBanner.Name] is PMCrossPromoProvider))
        {
            PMAdTracker.instance.TrackClick(actualBanner.Name, PMAdType.banner, string.Empty, PlatformPluginManager.LastBanner.Variant, string.Empty);
        }
    }

    private void BannerShow(string provider)
    {
        string eventName = "ShowBanner";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("provider", provider);
        PluginManager.LogEvent(eventName, parameters);
    }

	public void OnBannerIsNotShown()
	{
		if (PMLogger.DEBUG)
		{
            PMLogger.Log("PMBannerMechanism FAIL WITH BANNER, ACTUAL=>" + (actualBanner.Name));
		}
        // Banning the failed ad makes the retry skip it, until a later hide event for actualBanner
        // lifts the ban.
        bannerSemafor.BanAd(actualBanner.Name);
        PMActivityTracker.StopTrackPluginActivity(PMActivityType.show_banner, actualBanner.Name);
        isBannerShowed = false;
		// StopCoroutine by name stops a coroutine started by that name, so restarting it here
		// leaves a single retry wait running and resets its timer.
		StopCoroutine("TryShowBannerAgain");
		StartCoroutine("TryShowBannerAgain");
	}

    public Ad GetActualBanner()
    {
        return actualBanner;
    }

    bool TryShowBanner(Ad banner, BannerPosition position)
    {
        // An ad is refused when its provider is not registered, is disabled, or the ad's name is
        // banned.
        if (!banners.ContainsKey(banner.Name))
        {
            return false;
        }
        if (!banners[banner.Name].IsBannerEnable)
        {
            return false;
        }
        if (bannerSemafor.IsAdBanned(banner.Name))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(banner.Location) && banners[banner.Name] is ILocationBannersProvider)
        {
            // A Percentage of 0 or less always takes the location path. With 0.3, Random.value
            // falls below it about 30% of the time. A failed roll falls through to the paths
            // below, but a provider that refuses the location display ends the attempt.
            if (banner.Percentage <= 0 || UnityEngine.Random.value < banner.Percentage)
            {
                if (!(banners[banner.Name] as ILocationBannersProvider).ShowBannerWithLocation(banner.Location, position))
                {
                    return false;
                }
                if (PMLogger.DEBUG)
                {
                    PMLogger.Log("BANNER SHOWED " + banner.Name);
                }
                banner.AdShowed();
                isBannerShowed = true;
                // actualBanner changes only after a successful show, so the hide, fail and click
                // handlers refer to the last shown ad.
                actualBanner = banner;
                // Only this location path logs the ShowBanner analytics event.
                BannerShow(actualBanner.Name);
                PMActivityTracker.StartTrackPluginActivityAndGetId(PMActivityType.show_banner, actualBanner.Name);

                if (!(banners[actualBanner.Name] is PMCrossPromoProvider))
                {
                    PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
                    PMAdTracker.instance.TrackDisplay("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
                }

                return true;
            }
        }
        // A positive Percentage is passed to providers that handle percentages themselves. It is
        // not rolled here.
        if (banner.Percentage > 0 && banners[banner.Name] is IPercentageAds)
        {
            if (!(banners[banner.Name] as IPercentageAds).ShowPercentageBanner(banner.Percentage, position))
            {
                return false;
            }
            banner.AdShowed();
            isBannerShowed = true;
            actualBanner = banner;
            PMActivityTracker.StartTrackPluginActivityAndGetId(PMActivityType.show_banner, actualBanner.Name);

            if (!(banners[actualBanner.Name] is PMCrossPromoProvider))
            {
                PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
                PMAdTracker.instance.TrackDisplay("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
            }

            return true;
        }

        // This is the plain display, reached when neither the location path nor the percentage
        // path applied.
        if (!banners[banner.Name].ShowBanner(position))
        {
            return false;
        }
        banner.AdShowed();
        isBannerShowed = true;
        actualBanner = banner;
        PMActivityTracker.StartTrackPluginActivityAndGetId(PMActivityType.show_banner, actualBanner.Name);

        if (!(banners[actualBanner.Name] is PMCrossPromoProvider))
        {
            PMAdTracker.instance.TrackRequest("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
            PMAdTracker.instance.TrackDisplay("AA", PMAdType.banner, string.Empty, actualBanner.Variant, string.Empty);
        }
        return true;
    }
}
