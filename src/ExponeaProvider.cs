/*
 * Collects game analytics events and routes them through a PM.Exponea wrapper, with per-install
 * sampling and a queue for events raised before an instance is registered. Initialize goes past
 * its guard only when the EXPONEA_TURNED_ON parameter is "TRUE". It then registers the instance,
 * picks the sampling mode, hooks the SDK's session start and end callbacks, fills the standard
 * parameters and tracks session_start. Static TrackEvent calls forward to the registered instance,
 * or else enqueue a copy of the event, which ResolveWaitingQueue replays after one end-of-frame
 * yield. The session count, accumulated play time and sampling choice persist in PlayerPrefs, and
 * the standard parameter dictionary is static, shared by all instances.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;

public class ExponeaProvider : MonoBehaviour, IProvider {

    /// <summary>
    /// Set only by Initialize after the turned-on check passes; while null, static TrackEvent calls
    /// queue instead of sending and Identify does nothing.
    /// </summary>
    public static ExponeaProvider instance = null;

    /// <summary>
    /// Taken from PlayerPrefs or from the localization manager's IP lookup; stays null until
    /// CheckCountry resolves it.
    /// </summary>
    private static string country = null;

	private static bool canSendingEvent = false;
	/// <summary>
	/// Set when Initialize finds the plugin turned off; from then on PutEventToWaitingQueue drops
	/// events.
	/// </summary>
	private static bool isPluginDisabled = false;

    /// <summary>
    /// Shared across instances; writing an existing key overwrites it, so the last value set wins.
    /// </summary>
    private static Dictionary<string, object> standardExponeaParameters = new Dictionary<string, object>();

	/// <summary>
	/// Created on first enqueue; each entry holds an event name and its own copy of the properties.
	/// </summary>
	private static Queue<KeyValuePair<string, Dictionary<string, object>>> waitingQueue = null;

    private int sessionNumber;
    private DateTime startSessionTime;
    private bool isExponeaReady;
    private ExponeaSampling sampling;
    private PM.Exponea exponea;
    private bool isSessionActive;
    private bool isProviderEnable;
    /// <summary>
    /// Event names still tracked under essential sampling; a non-empty remote list replaces these
    /// defaults entirely.
    /// </summary>
    private HashSet<string> keyEvents;

    public event AdAction FalseBackFromBackgroundEvent;

    /// <summary>
    /// Evaluates to true in every case, so each branch guarded by it takes the sending path.
    /// </summary>
    private static bool CanSendingEvent
    {
        get
        {
            return true;
        }
    }

    public ExponeaProvider()
    {
        // Stays -1 until OnSessionStart assigns it from PlayerPrefs.
        sessionNumber = -1;
        isProviderEnable = true;
        this.keyEvents = new HashSet<string>{"session_start", "session_end", "purchase", "gems_payment", "payment", "first_run"};
    }

	/// <summary>
	/// When PMLogger.DEBUG is on, ids must hold at least one element, because ids[0] is read for
	/// the log.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }
        // Runs before the turned-on check, so the country is cached in PlayerPrefs and in the
        // shared parameters even when the plugin turns out to be off.
        CheckCountry();
		if (PluginManager.GetParameter("EXPONEA_TURNED_ON") != "TRUE")
		{
			isPluginDisabled = true;
			return;
		}

		instance = this;
        
        // SetSampling also loads the remote key-event list that essential sampling filters with.
        SetSampling();
        if(PMLogger.DEBUG)PMLogger.Log("START EXPONEA INITIALIZE id="+ids[0]);
        // These callbacks drive the session counter and the play-time totals in OnSessionStart and
        // OnSessionEnd.
        Infinario.SDK.Unity.SessionStartEvent += this.OnSessionStart;
		Infinario.SDK.Unity.SessionEndEvent += this.OnSessionEnd;

        exponea = new PM.Exponea();
        exponea.OnUpdateExponeaParameters();
        // The country entry takes whatever CheckCountry resolved, which may still be null if
        // localization is not ready yet.
        SetStandardParameters();

        // Fallback start time for GetActualDuration when the SDK has no stored start timestamp.
        this.startSessionTime = DateTime.Now;
        this.isSessionActive = true;

        PM.Exponea.TrackEvent("session_start");

		if (CanSendingEvent)
		{
			// Replays events that were queued while no instance was registered.
			StartCoroutine(ResolveWaitingQueue());
		}

        if(PMLogger.DEBUG)PMLogger.Log("END EXPONEA INITIALIZE");
    }

    public bool IsProviderEnable
    {
        get
        {
            return isProviderEnable;
        }
        set
        {
            this.isProviderEnable = value;
        }
    }

	void OnApplicationPause(bool pauseStatus)
	{

	}

    public void OnPurchaseSuccesfull(string iapKey, string price, string currency, string baseCost)
    {
        // exponea is created only past the turned-on check, so purchases are ignored when
        // Initialize returned early.
        if (exponea != null)
        {
            exponea.OnPurchaseSuccesfull(iapKey, price, currency, baseCost);
        }
    }

    /**
	 * Getter for session number variable. If provider is not initialized return actual value stored in PlayerPrefs.
	 * */
    public static int GetSessionNumber()
    {
        // Both paths read the same PlayerPrefs key with default 1, so the result matches whether
        // or not an instance exists.
        if(instance != null) return instance.getSessionNumber();
        // if instance is not set, provider is not initialized and session number is not incremented yet.
        return PlayerPrefs.GetInt("PM_SESSION_NUMBER", 1);
	}

	public static void TrackEvent(string eventName)
	{
		// Without a registered instance the event is queued; the queue itself discards it if the
		// plugin was found disabled.
		if(instance != null && CanSendingEvent)
		{
			instance.trackEvent(eventName);
		}
		else
		{
            PutEventToWaitingQueue(eventName);
		}
	}

	public static void TrackEvent(string eventName, Dictionary<string, object> properties)
	{
		if(instance != null && CanSendingEvent)
		{
			instance.trackEvent(eventName, properties);
		}
		else
		{
            PutEventToWaitingQueue(eventName, properties);
		}
	}

	public static void Identify(string playerIdentity)
	{
		if(instance != null)
			instance.identify(playerIdentity);
	}

	public static void UpdateExponeaParemeter(string paramKey, object paramValue)
	{
		// Adds a new key or overwrites an existing one in the shared dictionary.
		if(standardExponeaParameters.ContainsKey(paramKey))
		{
			standardExponeaParameters[paramKey] = paramValue;
		}
		else
		{
			standardExponeaParameters.Add(paramKey, paramValue);
		}
	}

    public static void UpdateExponeaParemeters(Dictionary<string, object> exponeaParameters)
    {
        // A null dictionary is ignored; entries are applied in turn, overwriting matching keys.
        if (exponeaParameters != null)
        {
            foreach (KeyValuePair<string, object> exponeaParamater in exponeaParameters)
            {
                ExponeaProvider.UpdateExponeaParemeter(exponeaParamater.Key, exponeaParamater.Value);
            }
        }
    }

    public string GetBaseCost(string inappKey)
    {
        // Example: key gems_100 reads the parameter base_cost_gems_100.
        return PluginManager.GetParameter("base_cost_" + inappKey);
    }

    #region PRIVATE

    private void SetSampling()
    {
        // Only the first session draws a sampling mode. Later sessions reuse the stored one, so
        // the choice carries across launches.
        CheckKeyEvents();
        if (PluginManager.IsFirstSession)
        {
            var sampEssential = 0f;
            var sampNo = 0f;
            sampling = ExponeaSampling.full_tracking;
            // Try first essential sampling mode.
            if (PluginManager.GetRemoteParameter("PM_SAMPLING_ESSENTIAL") != string.Empty)
            {
                if(!float.TryParse(PluginManager.GetRemoteParameter("PM_SAMPLING_ESSENTIAL"),out sampEssential))
				    sampEssential = 0;
            }
            else if(PluginManager.GetRemoteParameter("PM_SAMPLING_NO") != string.Empty)
            {
                if (!float.TryParse(PluginManager.GetRemoteParameter("PM_SAMPLING_NO"), out sampNo))
					sampNo = 0;
            }

            // Shares summing outside (0, 1], or unparsable, keep full_tracking. Example: essential
            // 0.2 sends a draw of 0.15 to essential_tracking and 0.6 to full_tracking; with only
            // PM_SAMPLING_NO at 0.3, a draw of 0.25 gives not_tracking.
            if (sampEssential + sampNo <= 1 && sampEssential + sampNo >0)
            {
                var rValue = UnityEngine.Random.Range(0f, 1f);
			    if(rValue <= sampEssential)
			    {
					sampling = ExponeaSampling.essential_tracking;
			    } 
				else if(rValue <= sampEssential + sampNo)
				{
					sampling = ExponeaSampling.not_tracking;
				}
                else
			    {
					sampling = ExponeaSampling.full_tracking;
			    }
			}

            if (PMLogger.DEBUG) PMLogger.Log("FIRST SESSION SAMPLING => " + sampling);

            // Stored by enum name, which later launches compare against below.
            PlayerPrefs.SetString("PM_EXPONA_SAMPLING", sampling.ToString());
        } 
        else
        {
            // A missing or unrecognised stored value falls back to full_tracking.
            var storedSampling = PlayerPrefs.GetString("PM_EXPONA_SAMPLING", "full_tracking");
			if (storedSampling == ExponeaSampling.essential_tracking.ToString())
			{
				sampling = ExponeaSampling.essential_tracking;
			}
            else if (storedSampling == ExponeaSampling.not_tracking.ToString())
            {
                sampling = ExponeaSampling.not_tracking;
            }
			else
			{
				sampling = ExponeaSampling.full_tracking;
			} 
            if (PMLogger.DEBUG) PMLogger.Log("NEXT SESSION SAMPLING => " + sampling);
        }
    }

    private void CheckKeyEvents()
    {
        if(PluginManager.GetRemoteParameter("PM_EXPONEA_KEY_EVENTS") != string.Empty)
        {
            // Example: "purchase;level_up;purchase" leaves exactly purchase and level_up, since
            // duplicates are skipped.
            var eventNameArray = PluginManager.GetRemoteParameter("PM_EXPONEA_KEY_EVENTS").Split(';');
            keyEvents.Clear();
            for (var idx = 0; idx != eventNameArray.Length; idx++)
            {
                if (!keyEvents.Contains(eventNameArray[idx]))
                {
                    keyEvents.Add(eventNameArray[idx]);
                }
            }
        }
    }

    private void CheckCountry()
    {
        // Unsubscribing first lets this method act as its own ready-event handler without piling
        // up subscriptions. When no country is stored and localization is not ready, it subscribes
        // and retries on the ready event.
        PMLocalizationManager.LocalizationManagerReadyEvent -= CheckCountry;

        if (PlayerPrefs.HasKey("PM_EXP_COUNTRY"))
        {
            country = PlayerPrefs.GetString("PM_EXP_COUNTRY");
            // A resolved country starts a queue replay when an instance is registered.
            if (CanSendingEvent && instance != null)
            {
                StartCoroutine(instance.ResolveWaitingQueue());
            }
            ExponeaProvider.UpdateExponeaParemeter("country", country);
        }
        else if (PMLocalizationManager.IsReady)
        {
            country = PMLocalizationManager.CountryByIp;
            // Persisted, so later launches take the stored branch above without waiting for
            // localization.
            PlayerPrefs.SetString("PM_EXP_COUNTRY", country);
            if (CanSendingEvent && instance != null)
            {
                StartCoroutine(instance.ResolveWaitingQueue());
            }
            ExponeaProvider.UpdateExponeaParemeter("country", country);
        }
        else
        {
            
            PMLocalizationManager.LocalizationManagerReadyEvent += CheckCountry;
        }
    }

    private int getSessionNumber()
	{
		return GetActualSessionCount();
	}

    private int GetActualSessionCount()
    {
        // Reads the counter that OnSessionStart increments; 1 before the first write.
        return PlayerPrefs.GetInt("PM_SESSION_NUMBER", 1);
    }

	private void trackEvent(string eventName)
	{
        if (PMLogger.DEBUG) PMLogger.Log("trackEvent :: " + eventName + " with sampling=" + sampling);
        // not_tracking drops every event, and essential_tracking keeps only names in keyEvents;
        // surviving events refresh the session parameters, and only session_start reaches the
        // wrapper's OnSessionStart.
        if (sampling == ExponeaSampling.not_tracking) return;

        if (sampling == ExponeaSampling.essential_tracking)
        {
            if (!this.keyEvents.Contains(eventName)) return;
        }

        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
        LogParameters();
		switch (eventName)
		{
			default:
				break;
            
            case "session_start":
                exponea.OnSessionStart();
                break;
		}
	}

	private void trackEvent(string eventName, Dictionary<string, object> properties)
	{
        if (PMLogger.DEBUG) PMLogger.Log("trackEvent :: " + eventName + " with sampling=" + sampling);
        if (sampling == ExponeaSampling.not_tracking) return;

        if (sampling == ExponeaSampling.essential_tracking)
        {
            if (!this.keyEvents.Contains(eventName)) return;
        }

        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
        LogParameters();
        // add global paramaters to track event
        var allProperties = properties.Concat(standardExponeaParameters);
        // Concat puts the caller's properties ahead of the standard ones and First keeps the
        // earliest, so the caller wins on duplicate keys. Example: {level:3} with standard
        // {level:1, platform:Android} gives {level:3, platform:Android}.
        var allPropertiesUnique = allProperties.GroupBy(d => d.Key, d => d).ToDictionary(d => d.Key, d => d.First().Value);
		switch (eventName)
		{
			default:
				break;
            
            case "session_start":
                exponea.OnSessionStart();
                break;
		}
	}

    private void identify(string playerIdentity)
    {
        playerIdentity = GetPlayerIdentityForDartsTiny(playerIdentity);

        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
    }

    /// <summary>
    /// For three specific application identifiers, a first session or an already-set
    /// PM_DISABLE_VALTARO_UID flag keeps the given identity; otherwise the native id from
    /// PMNativeUtils replaces it. All other apps keep the given identity.
    /// </summary>
    private string GetPlayerIdentityForDartsTiny(string playerIdentity)
    {
        var packageName = Application.identifier;

        if (packageName == "com.valtarogames.DartsClub" ||
            packageName == "com.valtarogames.Tiny2" ||
            packageName == "com.valtarogames.Dartsy")
        {
            if (PluginManager.IsFirstSession || PlayerPrefs.GetInt("PM_DISABLE_VALTARO_UID", 0) == 1)
            {
                // The flag persists, so these installs keep the caller's identity on every later
                // launch.
                PlayerPrefs.SetInt("PM_DISABLE_VALTARO_UID", 1);
                return playerIdentity;
            }
            else
            {
                return PMNativeUtils.GetValtaroId();
            }
        }

        return playerIdentity;
    }

	public static void AnyParametersWasSet()
	{
		if(!CanSendingEvent && instance != null)
		{
			canSendingEvent = true;
            if (CanSendingEvent)
            {
                instance.StartCoroutine(instance.ResolveWaitingQueue());
            }
		} 
		else 
		{
			canSendingEvent = true;
		}
	}

	private static void PutEventToWaitingQueue(string eventName)
	{
		PutEventToWaitingQueue(eventName, new Dictionary<string, object>());
	}

	private static void PutEventToWaitingQueue(string eventName, Dictionary<string, object> properties)
	{
		if (!isPluginDisabled)
		{
			if (waitingQueue == null)
				waitingQueue = new Queue<KeyValuePair<string, Dictionary<string, object>>>();
			// Properties are copied into a new dictionary, so later edits by the caller do not
			// change the queued event.
			waitingQueue.Enqueue(new KeyValuePair<string, Dictionary<string, object>>(eventName, properties.ToDictionary(entry => entry.Key, entry => entry.Value)));
		}
	}

	private IEnumerator ResolveWaitingQueue()
	{
        // isExponeaReady makes OnExponeaReady run once per instance, even though Initialize and
        // CheckCountry can both start this coroutine.
        if (ExponeaProvider.CanSendingEvent && !this.isExponeaReady)
        {
            this.isExponeaReady = true;
            this.exponea.OnExponeaReady();
        }

        // The player is identified with the native id unless CUSTOM_EXPONEA_ID is "TRUE".
        if (PluginManager.GetParameter("CUSTOM_EXPONEA_ID") != "TRUE")
        {
            ExponeaProvider.Identify(PMNativeUtils.GetValtaroId());
        }

		yield return new WaitForEndOfFrame();
		if (waitingQueue != null && instance != null && CanSendingEvent)
		{
			// Queued events go straight to PM.Exponea.TrackEvent, so the sampling filters in
			// trackEvent do not apply to them.
			while (waitingQueue.Count > 0)
			{
				var track = waitingQueue.Dequeue();
				PM.Exponea.TrackEvent(track.Key, track.Value);
			}
		}
	}

	private void OnSessionStart() 
	{
        if(PMLogger.DEBUG) PMLogger.Log("ExponeaProvider :: OnSessionStart");
        exponea.OnSessionStart();
        this.isSessionActive = true;
        this.startSessionTime = DateTime.Now;
        // Example: a stored 4 becomes 5. A missing key starts at 1 and tracks first_run, so
        // first_run fires only when the counter was never written.
        if (PlayerPrefs.HasKey("PM_SESSION_NUMBER"))
        {
            sessionNumber = PlayerPrefs.GetInt("PM_SESSION_NUMBER");
            sessionNumber++;
            PlayerPrefs.SetInt("PM_SESSION_NUMBER", sessionNumber);
        }
        else
        {
            sessionNumber = 1;
            PlayerPrefs.SetInt("PM_SESSION_NUMBER", sessionNumber);
            OnFirstRun();
        }
        UpdateSessionParameters();
	}

    private void OnFirstRun()
    {
        if (PMLogger.DEBUG) PMLogger.Log("OnFirstRun", this);
        PM.Exponea.TrackEvent("first_run");
    }

	private void OnSessionEnd() 
    {
        if (PMLogger.DEBUG) PMLogger.Log("ExponeaProvider :: OnSessionEnd");

        // The duration is added before isSessionActive is cleared, because GetActualDuration
        // returns 0 once the session is inactive.
        AddTimeInGame(GetActualDuration());
		this.isSessionActive = false;
        UpdateSessionParameters();
	}

    private void AddTimeInGame(float lastDuration)
    {
        // Example: a stored 120 plus a 30-second session leaves 150.
        PlayerPrefs.SetFloat("PM_SESSION_TIME_IN_GAME", PlayerPrefs.GetFloat("PM_SESSION_TIME_IN_GAME", 0F) + lastDuration);
    }

    private float GetTimeInGame()
    {
        return PlayerPrefs.GetFloat("PM_SESSION_TIME_IN_GAME", 0F);
    }

    public float GetActualTimeInGame()
    {
        // While active, the running session is added to the stored total without persisting it.
        if (this.isSessionActive)
        {
            return GetTimeInGame() + GetActualDuration();
        }
        else
        {
            return GetTimeInGame();
        }
    }

    /*STANDARD PARAMETERS*/

    private void SetStandardParameters()
    {
        // Fills app and device fields in the shared dictionary; platform is always the literal
        // Android, and os_version is stored in its string form.
        UpdateExponeaParemeter("game_version", PMNativeUtils.GetAppVersion());
        UpdateExponeaParemeter("os_version", string.Empty + PMNativeUtils.GetOSVersion());
        UpdateExponeaParemeter("platform", "Android");
        UpdateExponeaParemeter("CPU", SystemInfo.processorFrequency);
        UpdateExponeaParemeter("Cores", SystemInfo.processorCount);
        UpdateExponeaParemeter("RAM", SystemInfo.systemMemorySize);
        UpdateExponeaParemeter("valtaro_uid", PMNativeUtils.GetValtaroId());
        UpdateExponeaParemeter("country", ExponeaProvider.country);
    }

    private void UpdateSessionParameters()
    {
        // Refreshed before each tracked event and at session start and end, so the shared
        // dictionary carries current values.
        UpdateExponeaParemeter("session_duration", this.GetActualDuration());
        UpdateExponeaParemeter("time_in_game", this.GetActualTimeInGame());
        UpdateExponeaParemeter("session_number", this.GetActualSessionCount());
    }


    /*OTHERS METHODS*/

    private float GetActualDuration()
    {
        // Returns 0 for an inactive session. Otherwise it returns the SDK's current timestamp
        // minus its stored start, or the seconds since startSessionTime when that stored start is
        // NaN. Example: 1000.5 minus 940.5 gives 60.
        var persistenceStorage = Infinario.Storage.PersistentStorage.GetInstance();

        var nowTimestamp = Infinario.Utils.GetCurrentTimestamp();
        var sessionEndtimestamp = persistenceStorage.GetSessionEndTimestamp();
        var sessionStartTimestamp = persistenceStorage.GetSessionStartTimestamp();
        if (!isSessionActive)
        {
            return 0f;
        }

        if (!Double.IsNaN(sessionStartTimestamp))
        {
            return Convert.ToSingle(nowTimestamp - sessionStartTimestamp);
        }
        else
        {
            return Convert.ToSingle((DateTime.Now - startSessionTime).TotalSeconds);
        }

    }

	private void LogParameters()
	{
		// The shared parameters are dumped only while debug logging is on.
		if (PMLogger.DEBUG)
		{
            PMLogger.Log("ExponeaProvider :: SetStandardParameters");
			foreach (KeyValuePair<string, object> w in standardExponeaParameters)
			{
				PMLogger.Log(w.Key + " :: " + w.Value);
			}
            PMLogger.Log("-----------------------------------------");
		}
	}

    /*OTHERS METHODS - END*/

    #endregion PRIVATE
}
