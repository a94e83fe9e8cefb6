/*
 * Counts impressions and requests per app and keeps a list of plugin activities that are still
 * running, all behind a MonoBehaviour singleton that is created on first use. Each static entry
 * point goes through Instance, which builds the tracker GameObject and its collections when
 * needed. Impressions and requests use the same PMAppImpression counters and the same increment
 * logic, but each has its own dictionary. Starting an activity gives it an id and adds it to the
 * list. Stopping removes the first match, and OnGUI draws what is left when debug logging is on.
 */
using UnityEngine;
using System.Collections.Generic;
using ValvitixExtension;

public abstract class PMActivity
{
    /// <summary>
    /// Shared by every PMActivity subclass. Ids start at 0 and go up by one per construction, so
    /// the first three activities get 0, 1 and 2.
    /// </summary>
    private static int idEmitter = 0;

    protected PMActivityType   activityType; 
    protected int              activityId;

    /// <summary>
    /// Holds the ToString result so it is built only on the first call.
    /// </summary>
    protected string           toStringValue;

    public PMActivity(PMActivityType activityType)
    {
        this.activityType = activityType;
        this.activityId = idEmitter;
        idEmitter++;
    }

    public PMActivityType ActivityType
    {
        get
        {
            return activityType;
        }
    }

    public int ActivityId
    {
        get
        {
            return activityId;
        }
    }

    public override string ToString()
    {
        if (toStringValue == null)
        {
            toStringValue = activityType.ToString();
        }
        return toStringValue;
    }
}

public class PMActivityTracker : MonoBehaviour
{
    private static PMActivityTracker instance;
    private List<PMActivity> activitiesQueue;

    private Dictionary<string, PMAppImpression> appsImpression;
    private Dictionary<string, PMAppImpression> appsRequest;

    public static string LastAdDisplayed = "NONE";

    /// <summary>
    /// Builds the GameObject with the component attached and parents it under PluginManager's
    /// transform. It then calls Initialize, because the collections are null until that runs.
    /// </summary>
    private static PMActivityTracker Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("PMActivityTracker", typeof(PMActivityTracker));
                gameObject.transform.parent = PluginManager.Instance.transform;

                instance = (PMActivityTracker)gameObject.GetComponent(typeof(PMActivityTracker));
                instance.Initialize();
            }
            return instance;
        }
    }

    public static void TrackAppImpression(string appId, PMImpressionType impressionType)
    {
        if (Instance != null)
        {
            Instance.trackAppImpression(appId, impressionType);
        }
    }

    public static int CheckImpressionCount(string appId, PMImpressionType impressionType)
    {
        if (Instance != null)
        {
            return Instance.checkImpressionCount(appId, impressionType);
        }

        return 0;
    }

    public static void TrackAppRequest(string appId, PMImpressionType impressionType)
    {
        if (Instance != null)
        {
            Instance.trackAppRequest(appId, impressionType);
        }
    }

    public static int CheckRequestCount(string appId, PMImpressionType impressionType)
    {
        if (Instance != null)
        {
            return Instance.checkRequestCount(appId, impressionType);
        }

        return 0;
    }

    public static int StartTrackPluginActivityAndGetId(PMActivityType activityType, string pluginTag)
    {
        if (Instance != null)
        {
            return Instance.startTrackPluginActivityAndGetId(activityType, pluginTag);
        }

        return 0;
    }

    public static void StopTrackPluginActivity(PMActivityType activityType, string pluginTag)
    {
        if (Instance != null)
        {
            Instance.stopTrackPluginActivity(activityType, pluginTag);
        }
    }

    public static void StopTrackPluginActivity(int activityId)
    {
        if (Instance != null)
        {
            Instance.stopTrackPluginActivity(activityId);
        }
    }

    /// <summary>
    /// Collections are created here rather than in a Unity callback, so only the Instance getter
    /// makes the tracker ready for use.
    /// </summary>
    void Initialize()
    {
        instance = this;

        activitiesQueue = new List<PMActivity>();
        appsImpression = new Dictionary<string, PMAppImpression>();
        appsRequest = new Dictionary<string, PMAppImpression>();
    }

    private void trackAppImpression(string appId, PMImpressionType impressionType)
    {
        // The first impression for an unknown appId creates its counter record, so the increment
        // below always finds an entry.
        if (!appsImpression.ContainsKey(appId))
        {
            appsImpression.Add(appId, new PMAppImpression(appId));
        }

        IncreaseAppImpression(appsImpression[appId], impressionType);
    }

    /// <summary>
    /// These count how often the interactive_icon and more_games_icon totals are queried.
    /// Impression checks and request checks add to the same two fields.
    /// </summary>
    private int impressionICCount = 0;
    private int impressionMGCount = 0;

    private int checkImpressionCount(string appId, PMImpressionType impressionType)
    {
        if (!appsImpression.ContainsKey(appId))
        {
            return 0;
        }

        PMAppImpression appImpress = appsImpression[appId];

        // The all case returns the grand total. A type with no case returns 0, the same as an app
        // that was never tracked.
        switch (impressionType)
        {
            case PMImpressionType.all:
                return appImpress.all;
            case PMImpressionType.interactive_icon:
                impressionICCount++;
                return appImpress.ii;
            case PMImpressionType.cross_promo_interstitial:
                return appImpress.cpInter;
            case PMImpressionType.cross_promo_banner:
                return appImpress.cpBanner;
            case PMImpressionType.more_games_icon:
                impressionMGCount++;
                return appImpress.mgIcon;
            case PMImpressionType.more_games_banner:
                return appImpress.mgBanner;
            case PMImpressionType.screen_ad:
                return appImpress.screenAd;
        }
        return 0;
    }

    private void IncreaseAppImpression(PMAppImpression app, PMImpressionType impressionType)
    {
        // The total goes up on every call, and the type-specific counter also goes up when it has
        // a case. For example, two interactive_icon calls and one screen_ad call leave all=3, ii=2
        // and screenAd=1. Passing all raises only the total.
        app.all++;
        switch (impressionType)
        {
            case PMImpressionType.interactive_icon:
                app.ii++;
                break;
            case PMImpressionType.cross_promo_interstitial:
                app.cpInter++;
                break;
            case PMImpressionType.cross_promo_banner:
                app.cpBanner++;
                break;
            case PMImpressionType.more_games_icon:
                app.mgIcon++;
                break;
            case PMImpressionType.more_games_banner:
                app.mgBanner++;
                break;
            case PMImpressionType.screen_ad:
                app.screenAd++;
                break;
        }
    }

    //App Request
    private void trackAppRequest(string appId, PMImpressionType requestType)
    {
        // Requests are counted the same way as impressions, but in a separate dictionary, so the
        // two totals never mix.
        if (!appsRequest.ContainsKey(appId))
        {
            appsRequest.Add(appId, new PMAppImpression(appId));
        }

        IncreaseAppImpression(appsRequest[appId], requestType);
    }

    private int checkRequestCount(string appId, PMImpressionType requestType)
    {
        if (!appsRequest.ContainsKey(appId))
        {
            return 0;
        }

        PMAppImpression appImpress = appsRequest[appId];

        switch (requestType)
        {
            case PMImpressionType.all:
                return appImpress.all;
            case PMImpressionType.interactive_icon:
                impressionICCount++;
                return appImpress.ii;
            case PMImpressionType.cross_promo_interstitial:
                return appImpress.cpInter;
            case PMImpressionType.cross_promo_banner:
                return appImpress.cpBanner;
            case PMImpressionType.more_games_icon:
                impressionMGCount++;
                return appImpress.mgIcon;
            case PMImpressionType.more_games_banner:
                return appImpress.mgBanner;
            case PMImpressionType.screen_ad:
                return appImpress.screenAd;
            default:
                return 0;
        }
    }

    private int startTrackPluginActivityAndGetId(PMActivityType activityType, string pluginTag)
    {
        // The constructor takes the next id from the shared emitter, and that id is what callers
        // pass back to stop the activity.
        PMActivity activity = new PMPluginActivity(activityType, pluginTag);
        // Enqueue on a List comes from the ValvitixExtension import. Entries are removed by the
        // stop methods, so the list holds the activities that are still running.
        activitiesQueue.Enqueue(activity);
        return activity.ActivityId;
    }

    private void stopTrackPluginActivity(PMActivityType activityType, string pluginTag)
    {
        // Scans in insertion order and removes only the first match, so the oldest one goes first.
        // If ids 4 and 7 share a type and tag, one stop removes 4. Breaking right after RemoveAt
        // keeps the loop from using shifted indices.
        for (int i = 0; i != activitiesQueue.Count; i++)
        {
            if (activitiesQueue[i] is PMPluginActivity &&
                activitiesQueue[i].ActivityType == activityType &&
                (activitiesQueue[i] as PMPluginActivity).PluginTag == pluginTag)
            {
                activitiesQueue.RemoveAt(i);
                break;
            }
        }
    }

    private void stopTrackPluginActivity(int activityId)
    {
        for (int i = 0; i != activitiesQueue.Count; i++)
        {
            // Ids are unique per construction, so at most one entry matches.
            if (activitiesQueue[i].ActivityId == activityId)
            {
                activitiesQueue.RemoveAt(i);
                break;
            }
        }
    }

    public void OnGUI()
    {
        // Draws only when PMLogger debugging is on, and in that case LastAdDisplayed ends up
        // holding the text of the last listed activity.
        if (PM.Utils.PMLogger.DEBUG)
        {
            if (activitiesQueue != null)
            {
                for (int i = 0; i != activitiesQueue.Count; i++)
                {
                    LastAdDisplayed = activitiesQueue[i].ToString();

                    // Labels stack upward from the bottom in 30-pixel rows across the right tenth
                    // of the screen. Entry 0 sits at Screen.height minus 30, and entry 1 sits at
                    // Screen.height minus 60.
                    GUI.Label(new Rect(Screen.width * 0.9f, Screen.height - (30*(i+1)), Screen.width * 0.10f, 30), LastAdDisplayed);
                }
            }
        }
    }

}
