/*
 * A Unity singleton component that stores an app id and zone ids, answers zone and presentation
 * queries, and turns incoming string or JSON messages into calls on public C# delegates. Most
 * query methods log an unsupported-platform error and return a fixed value. Zone readiness is
 * always false, while showing a presentation immediately raises the began callback and reports
 * success. The message handlers parse JSON with JsonUtility into the small [Serializable] info
 * classes and then invoke a delegate only if something is subscribed. Instance finds or creates
 * the bridge GameObject on first use, Awake keeps one copy alive across scenes, and Start
 * initializes from the Android ids in the inspector.
 */
using System;
using UnityEngine;


/// <summary>
/// Preview entry handed to OnPresentationPreviewResults; it is [Serializable], so JsonUtility
/// fills the list entries.
/// </summary>
[Serializable]
public class AppOnboardPresentationPreview
{
    /// <summary>
    /// JsonUtility matches JSON keys to these field names exactly, so renaming a field silently
    /// leaves it at its default after parsing.
    /// </summary>
    public uint   presentationId;
    public string title;
    public string iconURL;
}


// these need to be serializable by UnityEngine.JsonUtility or it just returns null on device

[Serializable]
public class AppOnboardPresentationPreviewWrapper
{
    /// <summary>
    /// JsonUtility cannot parse a top-level JSON array, so the previews payload has to be an object
    /// holding the array under the key presentationList.
    /// </summary>
    public AppOnboardPresentationPreview[] presentationList;
}

/// <summary>
/// Filled by OnAppOnboardExperienceCompleted; any key missing from the JSON leaves its flag false.
/// </summary>
[Serializable]
public class AppOnboardExperienceCompletedInfo
{
    public bool reachedEnd;
    public bool visitedStore;
}

/// <summary>
/// Parsed only in OnAppOnboardPresentationFailedWithError, and only when
/// OnPresentationDownloadFailed has a subscriber.
/// </summary>
[Serializable]
public class AppOnboardPresentationDownloadFailedInfo
{
    public uint   presentationId;
    public string errorMessage;
    public bool   errorIsPermanent;
}

public class AppOnboard: MonoBehaviour
{
    // IDs for App Onboard
    public string   iOSAppId;
    public string[] iOSZoneIds;
	/// <summary>
	/// Start reads only this Android pair; the iOS pair is not read anywhere in this class.
	/// </summary>
	public string   AndroidAppId;
	public string[] AndroidZoneIds;

    public delegate void AppOnboardExperienceBeganDelegate();
    public AppOnboardExperienceBeganDelegate OnExperienceBegan;

    public delegate void AppOnboardExperienceWillCompleteDelegate();
    public AppOnboardExperienceWillCompleteDelegate OnExperienceWillComplete;

    public delegate void AppOnboardExperienceCompletedDelegate(bool reachedEnd, bool visitedStore);
    public AppOnboardExperienceCompletedDelegate OnExperienceCompleted;

    public delegate void AppOnboardExperienceWillOpenAppStoreDelegate();
    public AppOnboardExperienceWillOpenAppStoreDelegate OnExperienceWillOpenAppStore;

    public delegate void AppOnboardExperienceDidCloseAppStoreDelegate();
    public AppOnboardExperienceDidCloseAppStoreDelegate OnExperienceDidCloseAppStore;

    public delegate void AppOnboardExperienceDidRecordUserInteractionDelegate();
    public AppOnboardExperienceDidRecordUserInteractionDelegate OnExperienceDidRecordUserInteraction;

    public delegate void AppOnboardPresentationPreviewResultsDelegate(AppOnboardPresentationPreview[] previews );
    public AppOnboardPresentationPreviewResultsDelegate OnPresentationPreviewResults;


    // post-"UpdatePlaylists" messages
    public delegate void AppOnboardErrorUpdatingPlaylists (string message);
	public AppOnboardErrorUpdatingPlaylists OnErrorUpdatingPlaylists;

	public delegate void AppOnboardPlaylistsUpdated ();
	public AppOnboardPlaylistsUpdated OnPlaylistsUpdated;


	// post-"StartDownloads" messages

	public delegate void AppOnboardPresentationReadyInZone (string zoneId);
	public AppOnboardPresentationReadyInZone OnPresentationReadyInZone;

	public delegate void AppOnboardPresentationScheduledForDownloading (uint presentationId);
	public AppOnboardPresentationScheduledForDownloading OnPresentationScheduledForDownloading;

	public delegate void AppOnboardPresentationBeganDownloading (uint presentationId);
	public AppOnboardPresentationBeganDownloading OnPresentationBeganDownloading;

	public delegate void AppOnboardPresentationIsReady (uint presentationId);
	public AppOnboardPresentationIsReady OnPresentationIsReady;

	public delegate void AppOnboardPresentationDownloadFailed (uint presentationId, string errorMessage, bool errorIsPermanent);
	public AppOnboardPresentationDownloadFailed OnPresentationDownloadFailed;


    /// <summary>
    /// GetPresentationState here always returns Inactive, so the other members are never produced
    /// by this class.
    /// </summary>
    public enum PresentationState : int
    {
        Inactive  = 1,
        Loading   = 2,
        Progress  = 3,
        Unloading = 4,
    }

    /// <summary>
    /// Each level's value contains the bits of the levels below it: Warning (3) includes Error (1),
    /// and Info (7) includes Warning. SetDebugLogLevel only logs an error, so the value has no
    /// effect.
    /// </summary>
    public enum LogLevel : int
    {
        None    = 0,
        Error   = 1,
        Warning = 3,
        Info    = 7,
    }


    // bridge to singleton instance
    private static AppOnboard instance;
    /// <summary>
    /// Lazy access: the first read may search the scene or create a GameObject, both Unity calls
    /// that belong on the main thread.
    /// </summary>
    public static AppOnboard Instance
    {
        get
        {
            if (instance == null)
                ensureInstance();
            return instance;
        }
    }

    // cached info to allow us to buffer request to cache news content until we know the SDK is initialized
    private string   AppId;
    /// <summary>
    /// Only the index-based methods read ZoneIds. It stays null until InitWithAppIdZoneIds runs, so
    /// until then every index is treated as invalid.
    /// </summary>
    private string[] ZoneIds;

    // increment this value with each release
    public static string version = "1.0.5";

    // allow initialization if the back-end doesn't have data set for the current bundle ID
    //  which happens frequent with "Test_" bundle IDs
    public void InitWithAppIdZoneIds(string appId, string[] zoneIds)
    {
        // The ids are copied into a new array, so later changes to the caller's array do not reach
        // ZoneIds. A second call replaces both values. A null zoneIds throws at zoneIds.Length.
        AppId = appId;
        ZoneIds = new string[zoneIds.Length];
        for (int i = 0; i < zoneIds.Length; i++)
        {
            ZoneIds[i] = zoneIds[i];
        }
    }

    public int NextPresentationIdToShowInZoneId(string zoneId)
    {
        // Always logs the platform error and returns -1, whatever the zone.
        LogUnsupportedPlatformError();
        return -1;
    }

    public bool ShouldShowPresentationForZoneId(string zoneId)
    {
        // IsZoneIdReady returns false for every zone, so this is always false.
        return IsZoneIdReady(zoneId);
    }

    public bool ShouldShowPresentationForZoneIndex(int zoneIndex)
    {
        // Bounds check shared by the index methods. With two stored zones, index 2 or -1 logs an
        // error and returns false instead of throwing.
        if (zoneIndex >= 0 && ZoneIds != null && zoneIndex < ZoneIds.Length)
        {
            return ShouldShowPresentationForZoneId(ZoneIds[zoneIndex]);
        }
        else
        {
            Debug.LogError("Invalid zone index " + zoneIndex + " sent to ShouldShowPresentationForZoneIndex().");
        }
        return false;
    }

    public bool IsZoneIdReady( string zoneId )
    {
        // Returns false for every zone id, including null.
        return false;
    }

    public bool IsZoneIndexReady(int zoneIndex)
    {
        if (zoneIndex >= 0 && ZoneIds != null && zoneIndex < ZoneIds.Length)
        {
            return IsZoneIdReady(ZoneIds[zoneIndex]);
        }
        else
        {
            Debug.LogError("Invalid zone index " + zoneIndex + "  sent to IsZoneIndexReady().");
        }
        return false;
    }

    public bool ShowPresentationForZoneId(string zoneId)
    {

        // Neither zoneId nor readiness is checked. Subscribers to OnExperienceBegan run
        // synchronously before this returns true, and the null argument is fine because that
        // handler ignores it.
        OnAppOnboardExperienceBegan(null);
        return true;

    }

    public bool ShowPresentationForZoneIndex(int zoneIndex)
    {
        if (zoneIndex >= 0 && ZoneIds != null && zoneIndex < ZoneIds.Length)
        {
            return ShowPresentationForZoneId(ZoneIds[zoneIndex]);
        }
        else
        {
            Debug.LogError("Invalid zone index " + zoneIndex + "  sent to ShowPresentationForZoneIndex().");
        }
        return false;
    }



    // deep integration with UpdatePlaylists and StartDownloads presentation downloads
    //////////////////////////////////////////////////////////////////////////

    public bool ShouldShowPresentationByIdInZoneId(uint presentationId, string zoneId)
    {
        // Always logs the platform error and returns false.
        LogUnsupportedPlatformError();
        return false;
    }

    public void GetPresentationPreviewsForZoneId(string zoneId)
    {
        // Logs only, so OnPresentationPreviews is never triggered from here.
        LogUnsupportedPlatformError();
    }

	public bool PrecachePresentationById (uint presentationId)
    {
        // Logs the platform error and reports that nothing was precached.
        LogUnsupportedPlatformError();
        return false;
    }



	//////////////////////////////////////////////////////////////////////////

	public PresentationState GetPresentationState()
    {
        // Always Inactive, after logging the platform error.
        LogUnsupportedPlatformError();
        return PresentationState.Inactive;
    }

	public bool IsPresentationIdReady (uint presentationId)
	{
		LogUnsupportedPlatformError();
        return false;
	}

	public bool IsPresentationIdDownloading (uint presentationId)
	{
		LogUnsupportedPlatformError();
        return false;
	}


    public void AbortPresentation()
    {
        LogUnsupportedPlatformError();
    }

	public void SetDebugLogLevel (LogLevel logLevel)
	{
		LogUnsupportedPlatformError();
	}

    /// <summary>
    /// Shared by every method that has no behaviour on this platform; it logs an error and does not
    /// throw.
    /// </summary>
    public void LogUnsupportedPlatformError()
    {
        Debug.LogError("AppOnboard SDK only supports iOS and JVM-based Android.");
    }

       

    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////

    static private void ensureInstance()
    {
        // The scene is searched first so that a bridge placed in the scene is reused. Otherwise
        // AddComponent runs Awake right away while instance is still null, so Awake registers the
        // new component, and the assignment below stores the same object again.
        if (instance == null)
        {
            // first, try to find the instance in the Scene
            instance = FindObjectOfType(typeof(AppOnboard)) as AppOnboard;
            if (instance == null)
            {
                // if the instance wasn't found in the scene, then create a new one
                GameObject _go = new GameObject("__AppOnboard_bridge");
                instance = _go.AddComponent<AppOnboard>();
            }
        }
    }

    // NOTE: Unity will invoke Awake() as soon as a prefab based GameObject gets instantiated 
    //        in a scene, whereas Start() gets invoked right before the first Update().    
    // Awake() gets invoked whether the script-instance is enabled or not
    void Awake()
    {
        // A second bridge destroys its whole GameObject, including any other components on it, and
        // returns before taking over the singleton.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Renamed so a bridge found in the scene carries the same name as one created by
        // ensureInstance.
        name = "__AppOnboard_bridge";
        // Keeps the bridge and its delegate subscriptions alive across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool pauseStatus) {
    }

    //
    // Events
    //
    #region AOB messages from native Cocoa CSharp code {

	public void OnAppOnboardExperienceBegan( string args )
	{
		// just pass on the notification, no need to include all of our info
		if (OnExperienceBegan != null)
			OnExperienceBegan();
	}

    /// <summary>
    /// This handler and the ones after it ignore args. The null check matters because invoking a
    /// null delegate throws.
    /// </summary>
    public void OnAppOnboardExperienceWillComplete(string args)
    {
        if (OnExperienceWillComplete != null)
            OnExperienceWillComplete();
    }

    public void OnAppOnboardExperienceWillOpenAppStore(string args)
    {
        if (OnExperienceWillOpenAppStore != null)
            OnExperienceWillOpenAppStore();

    }

    public void OnAppOnboardExperienceDidCloseAppStore(string args)
    {
        if (OnExperienceDidCloseAppStore != null)
            OnExperienceDidCloseAppStore();
    }

    public void OnAppOnboardExperienceDidRecordUserInteraction(string args)
    {
        if (OnExperienceDidRecordUserInteraction != null)
            OnExperienceDidRecordUserInteraction();
    }

    public void OnAppOnboardExperienceCompleted( string args )
    {

        // Defaults apply when args is null or parsing yields null, and OnExperienceCompleted still
        // fires, receiving (false, false).
        bool reachedEnd        = false;
        bool visitedStore      = false;

        if (args != null)
		{
            // parse JSON string into individual fields
            AppOnboardExperienceCompletedInfo completedInfo = UnityEngine.JsonUtility.FromJson<AppOnboardExperienceCompletedInfo>(args);

			// A null parse result is only logged, and the defaults are passed on.
			if( completedInfo != null )
			{
				reachedEnd   = completedInfo.reachedEnd;
				visitedStore = completedInfo.visitedStore;
			}
			else
			{
				Debug.LogWarning("App Onboard parse error on experience completed json " + args);
			}
		}

		if (OnExperienceCompleted != null)
			OnExperienceCompleted( reachedEnd, visitedStore );
    }

	/// <summary>
	/// Unlike the completed handler, null args or a failed parse invoke no delegate at all.
	/// </summary>
	public void OnPresentationPreviews(string args)
	{
		if( args != null )
		{
			AppOnboardPresentationPreviewWrapper wrapper = UnityEngine.JsonUtility.FromJson<AppOnboardPresentationPreviewWrapper>(args);

			if( wrapper != null )
			{
				if( OnPresentationPreviewResults != null )
					OnPresentationPreviewResults( wrapper.presentationList );
			}
			else
			{
				Debug.LogWarning("App Onboard parse error on presentation previews json " + args);
			}
		}
	}
	

	//////////////////////////////////////////////////////////////////////////

	public void OnAppOnboardErrorUpdatingPlaylists (string message)
	{
		// The message is passed on unparsed, and this handler and the four after it take typed
		// arguments rather than JSON.
		if (OnErrorUpdatingPlaylists != null)
			OnErrorUpdatingPlaylists (message);
	}

	public void OnAppOnboardPlaylistsUpdated ()
	{
		if (OnPlaylistsUpdated != null)
			OnPlaylistsUpdated ();
	}

	public void OnAppOnboardPresentationReadyInZone (string zoneId)
	{
		if (OnPresentationReadyInZone != null)
			OnPresentationReadyInZone (zoneId);
	}

	public void OnAppOnboardPresentationScheduledForDownloading (uint presentationId)
	{
		if (OnPresentationScheduledForDownloading != null)
			OnPresentationScheduledForDownloading (presentationId);
	}

	public void OnAppOnboardPresentationBeganDownloading (uint presentationId)
	{
		if (OnPresentationBeganDownloading != null)
			OnPresentationBeganDownloading (presentationId);
	}

	public void OnAppOnboardPresentationIsReady (uint presentationId)
	{
		if (OnPresentationIsReady != null)
			OnPresentationIsReady (presentationId);
	}

	public void OnAppOnboardPresentationFailedWithError (string jsonString)
	{
		// Without a subscriber the JSON is never parsed, so a malformed payload produces no
		// warning.
		if (OnPresentationDownloadFailed != null)
		{
            // parse JSON string into individual fields
            AppOnboardPresentationDownloadFailedInfo failedInfo = UnityEngine.JsonUtility.FromJson<AppOnboardPresentationDownloadFailedInfo>(jsonString);

			if (failedInfo != null)
			{
				// errorIsPermanent is passed through unchanged. AppOnboardProvider stores it to
				// stop further attempts.
				OnPresentationDownloadFailed ( failedInfo.presentationId,
											   failedInfo.errorMessage,
											   failedInfo.errorIsPermanent );
			}
			else
			{
				Debug.LogWarning("App Onboard parse error on presentation download failure info " + jsonString);
			}
		}
	}

    #endregion


    /// <summary>
    /// Example handlers are subscribed on every Start, and initialization happens only when
    /// AndroidAppId is non-empty and the first Android zone is non-empty. AndroidZoneIds is read
    /// without a null check, so it must be set whenever an app id is given.
    /// </summary>
    private void Start() {
		OnExperienceBegan += OnBeganExample;
		OnExperienceCompleted += OnCompletedExample;

		string appId   = AndroidAppId;
		string[] zones = AndroidZoneIds;
		if (appId != null && appId.Length > 0)
		{
			// For example, zones {"", "b"} skip initialization because only the first entry is
			// checked.
			if (zones.Length > 0 && zones [0] != null && zones [0].Length > 0)
			{
                InitWithAppIdZoneIds(appId, zones);
            }
		}
    }

	//////////////////////////////////////////////////////////////////////////

	void OnBeganExample() {
	}

	/// <summary>
	/// Empty handler subscribed in Start; it receives the same two flags as any other
	/// OnExperienceCompleted subscriber.
	/// </summary>
	void OnCompletedExample(bool reachedEnd, bool visitedStore)
	{
	}
}
