/*
 * Assigns app ids from a priority-ordered list to registered icon slots (screen places, scene
 * objects or core icon behaviours), showing one app per slot and rotating apps as icons hide.
 * Initialize builds the collections, finds the camera and loads the list from Resources or from a
 * file path; the first parsed remote list sets haveConfig and triggers ShowIconsAgain.
 * usedIconsDict holds each registered icon by id, usedIcons the ids now showing, actualUsedAppIds
 * the apps on screen and appIds the apps waiting, and these sets have to agree. Icon callbacks
 * come back through Hide, which requeues the app or marks it problematic and pools the GameObject
 * for reuse. Scene loads and resolution changes prune or re-key the collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PM.Utils;
using UnityEngine;
using ValvitixExtension;

public class PMInteractiveIconsManager : MonoBehaviour
{
    public event AdAction<int, int> InteractiveIconWasShownEvent;
    public event AdAction<int, int> InteractiveIconWasHiddenEvent;

    /// <summary>
    /// Set in Awake, so the most recently awakened manager wins; the static RepositionIcons goes
    /// through it.
    /// </summary>
    public static PMInteractiveIconsManager Instance;
    bool initialized = false;
    /// <summary>
    /// Resolution at the last reposition, handed to each icon's RepositionIcon as the previous
    /// screen size.
    /// </summary>
    Vector2 screenResolution;
    List<string> iconsForTracking;
    bool isTrackIconsRunning;

    void Awake ()
    {
        Instance = this;
        // Captured at start so the first RepositionScreenIcons call has a previous size to compare
        // against.
        screenResolution = new Vector2 (Screen.width, Screen.height);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneWasLoaded;
    }

    void SceneWasLoaded (UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode)
    {
        if (PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log ("SceneWasLoaded: " + PMUtils.GetLoadedSceneName (), PMLogLevel.LOW, this);
        // Before Initialize the collections are null, so pruning waits until initialization has
        // finished.
        if (initialized) RefreshCollectionsAfterSceneChange ();
    }

    /// <summary>
    /// Wired to each icon's IconShowEvent; the id must still be registered in usedIconsDict or the
    /// lookups throw.
    /// </summary>
    void OnInteractiveIconWasShown (int id)
    {

        PMActivityTracker.TrackAppImpression (usedIconsDict [id].Appid, PMImpressionType.interactive_icon);

        PMAdTracker.instance.TrackDisplay ("II", PMAdType.interactive_icon, usedIconsDict [id].Appid, String.Empty, usedIconsDict [id].GetCreative ());
        if (InteractiveIconWasShownEvent != null)
            InteractiveIconWasShownEvent (usedIconsDict [id].X, usedIconsDict [id].Y);
    }

    IEnumerator TrackIcons ()
    {
        isTrackIconsRunning = true;
        // A realtime wait, so it ignores Time.timeScale and still runs while the game is paused.
        yield return new WaitForSecondsRealtime (10f);

        PMAdTracker.instance.TrackDisplay ("II", PMAdType.interactive_icon, iconsForTracking.ToString (), String.Empty, String.Empty);
        iconsForTracking.Clear ();
    }

    /// <summary>
    /// Relays a hide to outside listeners with the slot's coordinates; Hide calls it only for
    /// normal hides, not failures.
    /// </summary>
    void OnInteractiveIconWasHidden (int x, int y)
    {
        if (InteractiveIconWasHiddenEvent != null)
            InteractiveIconWasHiddenEvent (x, y);
    }

    public Camera PMCamera
    {
        get { return pmCamera; }
    }

    public bool TouchesOn
    {
        get { return touchesOn; }
    }

    //=============================================
    //  STRUCTURE and REMOTE PARAMETERS
    //=============================================

    string scriptName = "PMInteractiveIconsManager : ";

    public void Initialize (Transform parent)
    {
        // Resolves the runtime type name so log prefixes name a subclass correctly, then uses
        // "InteractiveIcons" as both the Resources folder and the list asset name.
        scriptName = GetType ().ToString () + " : ";
        Initialize (parent, "InteractiveIcons", "InteractiveIcons");
    }

    public void Initialize (Transform parent, string resourcesPath, string iconList)
    {
        if (parent != null)
            transform.parent = parent;

        // touchesOn follows the plugin's global touch toggles and is read through TouchesOn; each
        // call to Initialize adds another pair of handlers.
        PluginManager.EnableAllTouchesEvent += () => {
            touchesOn = true;
        };

        PluginManager.DisableAllTouchesEvent += () => {
            touchesOn = false;
        };

        // Collections are replaced, not cleared, so any icon registered before this call is
        // dropped from tracking.
        usedIconsDict = new Dictionary<int, IInteractiveIcon> ();
        usedIcons = new HashSet<int> ();
        unregisteredIcons = new HashSet<int> ();

        interactiveIconObjectsHidden = new Dictionary<int, GameObjectAnimationPMGUI> ();

        appIdsByPriority = new List<string> ();
        appIds = new List<string> ();
        appIdsPriority = new Dictionary<string, int> ();
        alternativesCount = new Dictionary<string, int> ();
        usedAppIds = new HashSet<string> ();
        actualUsedAppIds = new HashSet<string> ();
        problematicAppIds = new Queue<PMPair<float, string>> ();

        // Picks the camera by name; if several match, the last one wins, and with none pmCamera
        // stays null and ShowIcon refuses every icon.
        Camera[] cameras = UnityEngine.Camera.allCameras;
        Camera valvitixCamera = null;
        for (int i = 0; i != cameras.Length; i++) {
            if (cameras [i].name == "ValvitixCamera")
                valvitixCamera = cameras [i];
        }
        pmCamera = valvitixCamera;
        ValvitixCameraScript.RecalculateCameraSizeNow ();

        if (pmCamera == null && PM.Utils.PMLogger.DEBUG) PM.Utils.PMLogger.Log ("ValvitixCamera is NULL, so sorry master");
        // A drag observer is created only when none exists in the scene; it is placed beside this
        // manager under the same parent.
        UnityEngine.Object dragObserver = UnityEngine.Object.FindObjectOfType (typeof(DragObserverPMGUI));
        if (dragObserver == null) {
            GameObject dragObserverObject = new GameObject ("DragObserverPMGUI", new Type[]{ typeof(DragObserverPMGUI) });
            dragObserverObject.transform.parent = transform.parent;
            DragObserverPMGUI newDragObserver = (DragObserverPMGUI)dragObserverObject.GetComponent (typeof(DragObserverPMGUI));
            newDragObserver.Cam = pmCamera;
            // int.MinValue sets only the highest bit, so the mask selects layer 31 alone.
            newDragObserver.LayerMask = int.MinValue;
        }

        // Prefab used by GetInteractiveIconObject when no pooled object exists; a missing prefab
        // only logs a warning here.
        interactiveIconPrefab = (GameObject)(Resources.Load ("PluginManager/InteractiveIcons/InteractiveIcon"));

        if (interactiveIconPrefab == null)
            Debug.LogWarning (scriptName + "InteractiveIcon prefab is NULL!!!");

        // A stored file path overrides the bundled list and goes through the remote loader as a
        // file URL. If the key is set but the file is gone, no list is loaded at all.
        if (PlayerPrefs.GetString ("PM_INTERACTIVE_ICONS_FILE", string.Empty) != string.Empty) {
            string path = PlayerPrefs.GetString ("PM_INTERACTIVE_ICONS_FILE");
            if (System.IO.File.Exists (path))
                LoadRemoteIconsList ("file://" + path);
        } else
            LoadIconsList (resourcesPath, iconList);

        // Set while a remote list may still be downloading; scene-change pruning depends only on
        // this flag.
        initialized = true;
    }

    /// <summary>
    /// Debug-only dump of the pool, on-screen apps, showing ids and every registered icon with
    /// whether its object still exists.
    /// </summary>
    void ShowCollections ()
    {
        if (!PM.Utils.PMLogger.DEBUG)
            return;
        PM.Utils.PMLogger.Log ("ShowCollections: interactiveIconObjectsHidden");
        foreach (KeyValuePair<int, GameObjectAnimationPMGUI> pair in interactiveIconObjectsHidden) {
            PM.Utils.PMLogger.Log ("IIOH: " + pair.Key + " - " + pair.Value);
        }
        PM.Utils.PMLogger.Log ("ShowCollections: actualUsedAppIds");
        foreach (string actualApp in actualUsedAppIds) {
            PM.Utils.PMLogger.Log ("Actual used app ids: " + actualApp);
        }
        PM.Utils.PMLogger.Log ("ShowCollections: usedIcons");
        foreach (var usedIcon in usedIcons) {
            PM.Utils.PMLogger.Log ("Used icons id: " + usedIcon);
        }
        PM.Utils.PMLogger.Log ("ShowCollections: icons");
        foreach (KeyValuePair<int, IInteractiveIcon> pair in usedIconsDict) {
            bool exists = pair.Value.IconObjectExists ();
            PM.Utils.PMLogger.Log ("Icon: " + pair.Key + " - " + pair.Value.Id + " - " + pair.Value.Appid + ", exists: " + exists);
        }
    }
	
	//=============================================
	//  Interactive Icon Manager
	//=============================================
	
	public int GetAlternativesCount (string appId)
	{
		// Returns 0 for apps with no alternative rows, and also before Initialize has created the
		// dictionary.
		if (alternativesCount != null && alternativesCount.ContainsKey (appId))
			return alternativesCount [appId];
		return 0;
	}
	
	void RefreshCollectionsAfterSceneChange ()
	{
		// Bails out if Initialize has not yet created the collections.
		if (usedIconsDict == null || usedIcons == null || interactiveIconObjectsHidden == null || actualUsedAppIds == null)
			return;
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("RefreshCollectionsAfterSceneChange", this);
		
		// Three passes collect ids to drop: scene icons that are registered but not showing,
		// showing icons whose object no longer exists, and pooled objects that Unity destroyed
		// with the old scene (they compare equal to null). The Contains checks keep each id in the
		// list once.
		List<int> toDelete = new List<int> ();
		foreach (KeyValuePair<int,IInteractiveIcon> pair in usedIconsDict) {
			if (!usedIcons.Contains (pair.Key) && pair.Value.IsSceneIcon)
				toDelete.Add (pair.Key);
		}
		foreach (int usedIconKey in usedIcons) {
			// Indexes usedIconsDict directly, so it relies on every id in usedIcons having an
			// entry there.
			if (!usedIconsDict [usedIconKey].IconObjectExists () && !toDelete.Contains (usedIconKey))
				toDelete.Add (usedIconKey);
		}
		foreach (KeyValuePair<int,GameObjectAnimationPMGUI> pair in interactiveIconObjectsHidden) {
			if (pair.Value == null && !toDelete.Contains (pair.Key))
				toDelete.Add (pair.Key);
		}
		
		if (PM.Utils.PMLogger.DEBUG && toDelete.Count > 0) {
			PM.Utils.PMLogger.Log ("Removing " + toDelete.Count + " icons after scene change.", this);
			PM.Utils.PMLogger.Log ("UsedIconsDict: " + usedIconsDict, PM.Utils.PMLogLevel.LOW, this);
			PM.Utils.PMLogger.Log ("ActualUsedAppIds: " + actualUsedAppIds, PM.Utils.PMLogLevel.LOW, this);
			PM.Utils.PMLogger.Log ("UsedIcons: " + usedIcons, PM.Utils.PMLogLevel.LOW, this);
			PM.Utils.PMLogger.Log ("InteractiveIconObjectsHidden: " + interactiveIconObjectsHidden, PM.Utils.PMLogLevel.LOW, this);
		}
		
		for (int i = 0; i < toDelete.Count; i++) {
			int iconId = toDelete [i];
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Removing icon: " + iconId, this);
			
			// Each dropped icon frees its app id, so RefreshQueue can offer that app again.
			if (usedIconsDict.ContainsKey (iconId)) {
				if (actualUsedAppIds.Contains (usedIconsDict [iconId].Appid))
					actualUsedAppIds.Remove (usedIconsDict [iconId].Appid);
				usedIconsDict.Remove (iconId);
			}
			
			if (usedIcons.Contains (iconId))
				usedIcons.Remove (iconId);
			if (interactiveIconObjectsHidden.ContainsKey (iconId))
				interactiveIconObjectsHidden.Remove (iconId);
		}
		
		// Rebuilds the waiting queue from the full priority list minus the apps still on screen.
		RefreshQueue ();
	}
	
	/// <summary>
	/// Pops apps from the queue head until one has a downloaded "PMII_" texture and is not
	/// installed. Each rejected app goes into problematicAppIds with a timestamp and is not put
	/// back in appIds. Example: queue [A, B] with A installed gives A problematic, returns B, and
	/// leaves the queue empty.
	/// </summary>
	bool GetNextIconAppId (out string iconAppId)
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("GetNextIconAppId - appIds: " + appIds.Count + ", used: " + actualUsedAppIds.Count, PM.Utils.PMLogLevel.LOW, this);
		iconAppId = String.Empty;
		// With nothing queued, iconAppId stays empty and the caller gets false.
		if (appIds.Count <= 0)
			return false;
		if (helpList == null)
			helpList = new List<string> ();
		helpList.Clear ();
		
		//  Tutaj nastepuje wybranie odpowiedniego appId
		iconAppId = GetFromQueue ();
		while (!PMNewResourceManager.IsReourceExist ("PMII_" + iconAppId) || PluginManager.AppIsInstalled (iconAppId)) {
			problematicAppIds.Enqueue (new PMPair<float, string> (Time.realtimeSinceStartup, iconAppId));
			// If the last popped app was rejected and nothing is left, the method fails instead of
			// returning that app.
			if (appIds.Count <= 0) {
				if (PM.Utils.PMLogger.DEBUG)
					PM.Utils.PMLogger.Log ("GetNextIconAppId - NO APPID: " + iconAppId, this);
				return false;
			} else
				iconAppId = GetFromQueue ();
		}
		
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("GetNextIconAppId - YES APPID: " + iconAppId, this);
		
		return true;
	}
	
	/// <summary>
	/// Reads a TextAsset from Resources and parses it with fromUnity true; a missing asset is
	/// ignored. This path never sets haveConfig, so no icon is shown from it.
	/// </summary>
	void LoadIconsList (string resourcesPath, string iconList)
	{
		PMLogger.LogWarning (scriptName + "FOR NOW LOAD ONLY ICONS FROM RESOURCES, BUT THIS NEED TO CHANGE");
		TextAsset resourcesAsset = (TextAsset)Resources.Load (resourcesPath + "/" + iconList);
		if (resourcesAsset != null) {
			ParseInteractiveIconsCSV (resourcesAsset.text, true);
		}
	}
	
	/// <summary>
	/// HTTP lists get the device localization as a lang query; file URLs are used as given.
	/// </summary>
	public void LoadRemoteIconsList (string iconList)
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("LoadRemoteIconsList: " + iconList, this);
		if (!iconList.StartsWith ("file"))
			iconList += "?lang=" + PluginManager.GetDeviceLocalization ();
		StartCoroutine (GetIconsList (iconList));
		// A numeric PM_INTERACTIVE_ICONS_LIMIT caps later registrations; an empty or non-numeric
		// value keeps the previous limit.
		if (PluginManager.GetRemoteParameter ("PM_INTERACTIVE_ICONS_LIMIT") != string.Empty) {
			int count = -1;
			if (Int32.TryParse (PluginManager.GetRemoteParameter ("PM_INTERACTIVE_ICONS_LIMIT"), out count)) {
				limitOfInteractiveIcons = count;
			}
		}
	}
	
	IEnumerator GetIconsList (string iconList)
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("GetIconsList: " + iconList, this);
		// The coroutine resumes once the WWW request completes, whether it succeeded or failed.
		WWW request = new WWW (iconList);
		yield return request;
		if (request.isDone && String.IsNullOrEmpty (request.error)) {
			bool validForIcons = true;
			if (iconList.StartsWith ("http:/") && PluginManager.IsFunctionalityEnable (PMFunctionality.interactive_icons)) {
			}
			// validForIcons is never set false, so a download is parsed only while haveConfig is
			// false, which means only the first successful remote list is applied.
			if (!validForIcons || !haveConfig)
				ParseInteractiveIconsCSV (request.text, false);
		} else {
			Debug.LogWarning ("WARNING problem with connections to get interactive icons list from: " + iconList);
		}
	}

    /// <summary>
    /// Each line is one row, and the row type depends on which fields are filled. A row with "b" in
    /// field 4 is a banner: id, landscape URL, portrait URL, version, "b", delay. A row with five
    /// or more fields is an icon: app id, normal URL, bigger URL, version, priority, two extra
    /// values for the app list, delay. A row with exactly four fields is an alternative image for
    /// an app.
    /// </summary>
    void ParseInteractiveIconsCSV(string csv, bool fromUnity)
    {
        PMMGAppList.ClearMGAppList();
        appIdsByPriority.Clear();
        alternativesCount.Clear();

        string[] fileLines = csv.SplitWithoutEmpty('\n');
        bool inString = false;
        bool useBiggerIcons = false;

        // Bigger icon URLs are used when either screen side exceeds 1500 pixels.
        if (Screen.width > 1500 || Screen.height > 1500)
            useBiggerIcons = true;

        // Holds at most 8 fields; scanning a line stops once 8 are filled.
        string[] fields = new string[8];
        HashSet<string> appIdAdded = new HashSet<string>();
        for (int line = 0; line != fileLines.Length; line++)
        {
            int fieldBeginning = 0;
            int fieldNumber = 0;
            // Reset for each line so fields missing from a row read as null, which is how the row
            // type is chosen below.
            for (int i = 0; i != fields.Length; i++)
                fields[i] = null;
            for (int i = 0; i != fileLines[line].Length; i++)
            {
                // A field is stored only when a comma closes it, so text after a line's last comma
                // is never kept. "app,u1,u2,3,10," yields fields 0 through 4 and leaves fields[5]
                // null. Because inString is declared outside the line loop, an unmatched quote
                // keeps commas ignored on the following lines.
                if (fileLines[line][i] == ',' && !inString)
                {
                    int length = i - fieldBeginning;
                    // A quoted field loses its first and last characters, which are taken to be
                    // the quotes.
                    if (fileLines[line][fieldBeginning] == '\"')
                    {
                        fieldBeginning++;
                        length -= 2;
                    }

                    // Falls back to an empty field when the computed range would not fit inside
                    // the line.
                    if (fieldBeginning >= 0 && length < fileLines[line].Length - fieldBeginning && fieldBeginning < fileLines[line].Length)
                    {
                        fields[fieldNumber] = fileLines[line].Substring(fieldBeginning, length);
                    }
                    else
                    {
                        fields[fieldNumber] = string.Empty;
                    }
                    fieldNumber++;
                    if (fieldNumber >= fields.Length)
                        break;
                    fieldBeginning = i + 1;
                }
                else if (fileLines[line][i] == '\"')
                {
                    inString = !inString;
                }
            }

            // Banner textures are fetched only if missing, using the landscape URL when the screen
            // is wider than tall. The PlayerPrefs flag is reset to 0 on every parse.
            if (fields[0] != null && fields[1] != null && fields[2] != null && fields[3] != null && fields[4] != null && fields[4] == "b")
            {
                if (!PMNewResourceManager.IsReourceExist("PMMGB_" + fields[0]))
                {
                    PMNewResourceManager.AddResourceFromInternet(PMNResourceType.texture, "PMMGB_" + fields[0], Screen.width > Screen.height ? fields[1] : fields[2], false);
                }
                PlayerPrefs.SetInt("PMMGB_" + fields[0], 0);
                int mgBannerVersion = 0;
                if (!Int32.TryParse(fields[3], out mgBannerVersion))
                    mgBannerVersion = 0;

                float mgBannerDelay = 0f;
                // fields[5] can be null here; TryParse then fails and the delay stays 0.
                if (!float.TryParse(fields[5], out mgBannerDelay))
                    mgBannerDelay = 0f;

                PMMGAppList.AddMGBanner(fields[0], mgBannerVersion, mgBannerDelay);
            }
            else if (fields[0] != null && fields[1] != null && fields[2] != null && fields[3] != null && fields[4] != null)
            {
                // Bundled lists register the texture from Unity resources only if it is absent,
                // and store version 0, so any later remote version above 0 replaces it.
                if (fromUnity)
                {
                    if (!PMNewResourceManager.IsReourceExist("PMII_" + fields[0]))
                    {
                        PMNewResourceManager.AddResourceFromUnity(PMNResourceType.texture, "PMII_" + fields[0], useBiggerIcons ? fields[2] : fields[1]);
                        PlayerPrefs.SetInt("PMII_" + fields[0] + "_V", 0);
                    }
                }
                else
                {
                    int version = 0;
                    if (!Int32.TryParse(fields[3], out version))
                        version = 0;

                    // The stored version defaults to the new one, so an app seen for the first
                    // time is only downloaded if missing. Example: stored 2 and list 3 gives 2 <
                    // 3, so the texture is re-fetched with the last argument true and 3 is stored.
                    if (PlayerPrefs.GetInt("PMII_" + fields[0] + "_V", version) < version)
                    {
                        PMNewResourceManager.AddResourceFromInternet(PMNResourceType.texture, "PMII_" + fields[0], useBiggerIcons ? fields[2] : fields[1], true);
                    }
                    else
                    {
                        if (!PMNewResourceManager.IsReourceExist("PMII_" + fields[0]))
                        {
                            PMNewResourceManager.AddResourceFromInternet(PMNResourceType.texture, "PMII_" + fields[0], useBiggerIcons ? fields[2] : fields[1], false);
                        }
                    }
                    PlayerPrefs.SetInt("PMII_" + fields[0] + "_V", version);
                }
                int priority = 0;
                if (!Int32.TryParse(fields[4], out priority))
                    priority = 0;

                float iconDelay = 0f;
                if (!float.TryParse(fields[7], out iconDelay))
                    iconDelay = 0f;

                //If we show normal interactive icons we have to add and remad them with new priority
                if (appIdsPriority.ContainsKey(fields[0]))
                    appIdsPriority[fields[0]] = priority;
                else
                    appIdsPriority.Add(fields[0], priority);

                //Then it will be in the right place in the queue with proper priority
                if (!appIdAdded.Contains(fields[0]))
                {
                    appIdAdded.Add(fields[0]);
                    PutToQueueByPriority(fields[0]);
                }

                // An app-list entry is added only when both extra fields are present.
                if (fields[5] != null && fields[6] != null)
                    PMMGAppList.AddMGApp(fields[0], priority, fields[5], fields[6], iconDelay);
            }
            else if (fields[0] != null && fields[1] != null && fields[2] != null && fields[3] != null && fields[4] == null)
            { //alternatives

                int version = 0;
                if (!Int32.TryParse(fields[3], out version))
                    version = 0;

                // Alternative images are numbered per app in row order. Three rows for app x give
                // resources PMII_x_0, PMII_x_1 and PMII_x_2, with alternativesCount[x] = 3.
                int alternativesIconIndex = -1;
                if (alternativesCount.ContainsKey(fields[0]))
                {
                    alternativesIconIndex = alternativesCount[fields[0]];
                    alternativesCount[fields[0]] = alternativesIconIndex + 1;
                }
                else
                {
                    alternativesIconIndex = 0;
                    alternativesCount.Add(fields[0], 1);
                }
                // Same version rule as icon rows, tracked per alternative index.
                if (PlayerPrefs.GetInt("PMII_" + fields[0] + "_" + alternativesIconIndex + "_V", version) < version)
                {
                    PMNewResourceManager.AddResourceFromInternet(PMNResourceType.texture, "PMII_" + fields[0] + "_" + alternativesIconIndex, useBiggerIcons ? fields[2] : fields[1], true);
                }
                else
                {
                    if (!PMNewResourceManager.IsReourceExist("PMII_" + fields[0] + "_" + alternativesIconIndex))
                    {
                        PMNewResourceManager.AddResourceFromInternet(PMNResourceType.texture, "PMII_" + fields[0] + "_" + alternativesIconIndex, useBiggerIcons ? fields[2] : fields[1], false);
                    }

                }
                PlayerPrefs.SetInt("PMII_" + fields[0] + "_" + alternativesIconIndex + "_V", version);
            }
        }
        // Only remote lists commit: usedAppIds becomes exactly the apps in this list, so
        // PutToQueue ignores apps that were dropped. The first remote list turns on showing for
        // every registered slot, and later ones hide the current icons through ReloadAll.
        if (!fromUnity)
        {
            usedAppIds = appIdAdded;
            RefreshQueue();
            if (!haveConfig)
            {
                haveConfig = true;
                ShowIconsAgain();
            }
            else
            {
                foreach (KeyValuePair<int, IInteractiveIcon> pair in usedIconsDict)
                {
                    StartCoroutine(ReloadAll());
                }
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then hides every registered icon with no delay.
    /// </summary>
    IEnumerator ReloadAll()
    {
        yield return new WaitForEndOfFrame();
        foreach (KeyValuePair<int, IInteractiveIcon> pair in usedIconsDict)
        {
            pair.Value.Hide(0);
        }
    }

    /// <summary>
    /// Counts queued apps that are not installed; apps already on screen are not in appIds, so they
    /// are not counted.
    /// </summary>
    public int GetAvailableIconsCount ()
	{
		if (appIds == null)
			return 0;
		int avaiableCount = 0;
		for (int app = 0; app != appIds.Count; app++) {
			if (!PluginManager.AppIsInstalled (appIds [app])) {
				avaiableCount++;
			}
		}
		return avaiableCount;
	}

	/// <summary>
	/// Polls at the end of each frame and, every refreshTime seconds of real time, hides each
	/// showing icon over 0.35 s. With refreshTime 30, icons cycle about every 30 seconds. It stops
	/// by itself once no icon is showing.
	/// </summary>
	IEnumerator RefreshIcons ()
	{
		float lastTime = Time.realtimeSinceStartup;
		while (usedIcons.Count > 0) {
			yield return new WaitForEndOfFrame ();
			if (Time.realtimeSinceStartup - lastTime >= refreshTime) {
				lastTime = Time.realtimeSinceStartup;
				foreach (int iconId in usedIcons) {
					if (usedIconsDict.ContainsKey (iconId)) {
                        usedIconsDict[iconId].Hide(0.35f);
					}
				}
			}
		}
	}

    IEnumerator RefreshIconsForInstalledGames()
    {
        yield return new WaitForEndOfFrame();
        // Ids are collected first and hidden afterwards, so usedIcons is not being enumerated if
        // hiding removes an id from it.
        List<int> areaIdsToRefresh = new List<int>();
        foreach (int iconId in usedIcons)
        {
            if (usedIconsDict.ContainsKey(iconId))
            {
                if (PluginManager.AppIsInstalled(usedIconsDict[iconId].Appid))
                {
                    areaIdsToRefresh.Add(iconId);
                }
            }
        }
        for (int i = 0; i != areaIdsToRefresh.Count; i++)
        {
            if (usedIconsDict.ContainsKey(areaIdsToRefresh[i]))
                usedIconsDict[areaIdsToRefresh[i]].Hide(0.0f);
        }
    }

    /// <summary>
    /// Does nothing when no manager has awakened.
    /// </summary>
    public static void RepositionIcons()
    {
        if (Instance != null)
            Instance.RepositionScreenIcons (); 
    }

	/// <summary>
	/// Repositioning can change an icon's Id, so the dictionary is rebuilt and keyed by each icon's
	/// current Id. Afterwards only icons that were in use still count as in use. Scene icons keep their place.
	/// </summary>
	public void RepositionScreenIcons ()
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("RepositionScreenIcons", this);
		if (usedIconsDict.Count > 0) {
            // Pre-sized to the current count, since every icon is carried over under its new Id.
            Dictionary<int, IInteractiveIcon> iconsById = new Dictionary<int, IInteractiveIcon>(usedIconsDict.Count);
            HashSet<int> usedIconIds = new HashSet<int>();
			foreach (KeyValuePair<int, IInteractiveIcon> pair in usedIconsDict) {
                if (!pair.Value.IsSceneIcon)
                    pair.Value.RepositionIcon(screenResolution);
                // Dictionary.Add throws if two icons end up with the same Id after repositioning.
                iconsById.Add (pair.Value.Id, pair.Value);
                if (usedIcons.Contains (pair.Key))
                    usedIconIds.Add (pair.Value.Id);
			}
			usedIconsDict.Clear ();
			// we have to change a value string because id of icon is now calculated exactly like before resizing screen
			// so we can't find icon - it needs reseting
            usedIconsDict = iconsById;

            usedIcons.Clear ();
            usedIcons.UnionWith (usedIconIds);
		}
		
		// Stored after repositioning, so the next call passes this size as the previous one.
		screenResolution.x = Screen.width;
		screenResolution.y = Screen.height;
	}
	
	/// <summary>
	/// Marks every registered icon as showing by copying all keys of usedIconsDict.
	/// </summary>
	void RefreshUsedIconsSet ()
	{
		usedIcons.Clear ();
		usedIcons.UnionWith(usedIconsDict.Keys);
	}
	
	void ShowUsedIconsSet ()
	{
		if (!PM.Utils.PMLogger.DEBUG)
			return;
		PM.Utils.PMLogger.Log ("ShowUsedIconsSet: " + usedIcons.Count, this);
		foreach (int iconId in usedIcons) {
			PM.Utils.PMLogger.Log ("Used Icon: " + iconId, this);
		}
	}
	
	void ShowUsedIconsDict ()
	{
		if (!PM.Utils.PMLogger.DEBUG)
			return;
		PM.Utils.PMLogger.Log ("ShowUsedIconsDict: " + usedIconsDict.Count, this);
        foreach (KeyValuePair<int, IInteractiveIcon> pair in usedIconsDict) {
			PM.Utils.PMLogger.Log ("Used Icon from dict: " + pair.Key, this);
		}
	}
	
	/// <summary>
	/// Returns the first registered id that is not showing, or -1. The count comparison is a
	/// shortcut, and Dictionary gives no guaranteed order, so "first" means enumeration order.
	/// </summary>
	int GetNextAvailableIcon ()
	{
		if (usedIconsDict.Count <= 0) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("GetNextAvailableIcon - no icons available", PM.Utils.PMLogLevel.LOW, this);
			return -1;
		}
		if (usedIcons.Count >= usedIconsDict.Count) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("GetNextAvailableIcon - all icons in use", PM.Utils.PMLogLevel.LOW, this);
			return -1;
		}
		
		foreach (int iconId in usedIconsDict.Keys) {
			if (!usedIcons.Contains (iconId)) {
				if (PM.Utils.PMLogger.DEBUG)
					PM.Utils.PMLogger.Log ("GetNextAvailableIcon: There is icon " + iconId, this);
				return iconId;
			}
		}
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("GetNextAvailableIcon after WHILE", this);
		return -1;
	}
	
	/// <summary>
	/// A failed show is hidden as a failure, so its app goes to problematicAppIds rather than back
	/// into the queue, and then another free slot is tried. failCounter starts at -1, so three
	/// failures in a row (0, 1, 2) each retry and the fourth (3) stops.
	/// </summary>
	void ShowIconFail (GameObjectAnimationPMGUI goa, int iconId)
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("ShowIconFail: " + iconId, this);
		Hide (goa, iconId, true);
		failCounter++;
		if (failCounter < 3) {
			PMLogger.Log ("FAIL COUNTER IS: " + failCounter, PM.Utils.PMLogLevel.HIGHEST, this);
			int availableIconId = GetNextAvailableIcon ();
			if (availableIconId != -1) {
				ShowIcon (usedIconsDict [availableIconId]);
			}
		}
	}
	
    /// <summary>
    /// Waits one frame, then hides the clicked icon over 0.35 s if it is still showing.
    /// </summary>
    IEnumerator WaitAfterClick(int iconId)
    {
        yield return new WaitForEndOfFrame();
        if (usedIcons.Contains(iconId))
        {
            HideIcon(usedIconsDict[iconId], 0.35f);
        }
    }

    void IconClicked(int iconId)
    {
        // Reports the click with the app id and the icon's creative before the hide is scheduled.
        PMAdTracker.instance.TrackClick("II", PMAdType.interactive_icon, usedIconsDict[iconId].Appid, string.Empty, usedIconsDict[iconId].GetCreative());
        if (PM.Utils.PMLogger.DEBUG)
            PM.Utils.PMLogger.Log("IconClicked: " + iconId, this);
        StartCoroutine(WaitAfterClick(iconId));
    }

    /// <summary>
    /// A normal hide resets the failure streak and immediately fills the first free slot. That can
    /// be the slot just freed, because Hide has already taken it out of usedIcons unless it was
    /// unregistered.
    /// </summary>
    void IconHide(GameObjectAnimationPMGUI goa, int iconId)
	{
		Hide (goa, iconId, false);
		failCounter = -1;
		int availableIconId = GetNextAvailableIcon ();
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("IconHide " + iconId + " with NEXT ICON = " + availableIconId, this);
		if (availableIconId != -1) {
			ShowIcon (usedIconsDict [availableIconId]);
		}
	}
	
	void Hide (GameObjectAnimationPMGUI goa, int iconId, bool isIconFail)
	{
		// Ids no longer registered are ignored, so a late callback after pruning does nothing.
		if (!usedIconsDict.ContainsKey(iconId)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Can't hide icon: " + iconId + ", icon not shown.", this);
			return;
		}
		
		// A normal hide announces the freed coordinates and returns the app to the queue; a failed
		// hide keeps the app out of rotation.
		if (!isIconFail) {
			OnInteractiveIconWasHidden (usedIconsDict [iconId].X, usedIconsDict [iconId].Y);
			PutToQueue (usedIconsDict [iconId].Appid);
		} else {
			problematicAppIds.Enqueue (new PMPair<float, string> (Time.realtimeSinceStartup, usedIconsDict [iconId].Appid));
		}
		
		if (actualUsedAppIds.Contains (usedIconsDict [iconId].Appid))
			actualUsedAppIds.Remove (usedIconsDict [iconId].Appid);
		if (usedIcons.Contains (iconId))
			usedIcons.Remove (iconId);
		
		// Unregistering a showing icon is deferred until its hide finishes: its handlers are
		// detached and it is removed here. When the last icon goes, low-priority apps are moved to
		// the front of the queue.
		if (unregisteredIcons.Contains (iconId)) {
            usedIconsDict[iconId].IconClikedEvent -= IconClicked;
			usedIconsDict[iconId].IconHideEvent -= IconHide;
			usedIconsDict[iconId].ShowIconFailEvent -= ShowIconFail;
			usedIconsDict[iconId].IconShowEvent -= OnInteractiveIconWasShown;
			
			unregisteredIcons.Remove (iconId);
			usedIconsDict.Remove (iconId);
			if (usedIconsDict.Count == 0) {
				RefreshQueueAfterHidingPanel ();
			}
		}
		// The hidden GameObject is deactivated and pooled under the icon id, so the next show for
		// that id reuses it.
		if (goa != null) {
			goa.gameObject.SetActive (false);
			if (interactiveIconObjectsHidden == null)
				interactiveIconObjectsHidden = new Dictionary<int, GameObjectAnimationPMGUI> ();
			interactiveIconObjectsHidden [iconId] = goa;
		}
	}
	
	/// <summary>
	/// Reuses the pooled object for this id if present; otherwise it instantiates the prefab under
	/// this manager.
	/// </summary>
	public GameObjectAnimationPMGUI GetInteractiveIconObject (int iconId)
	{
		if (interactiveIconObjectsHidden == null || interactiveIconObjectsHidden.Count < 1 || !interactiveIconObjectsHidden.ContainsKey (iconId)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Try Instantiate prefab: " + interactiveIconPrefab + " for icon: " + iconId, this);
			GameObject go = Instantiate (interactiveIconPrefab);
			GameObjectAnimationPMGUI goa = go.GetComponent<GameObjectAnimationPMGUI> ();
			go.SetActive (true);
			go.transform.parent = transform;
			return goa;
		} else {
			GameObjectAnimationPMGUI goa = interactiveIconObjectsHidden [iconId];
			interactiveIconObjectsHidden.Remove (iconId);
			goa.gameObject.SetActive (true);
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("GetInteractiveIconObject: " + goa, this);
			return goa;
		}
	}
	
	/// <summary>
	/// Scans the scene when the id is not pooled, then hands out the pooled object, or null when no
	/// scene object carries that sceneIconId.
	/// </summary>
	public GameObjectAnimationPMGUI GetSceneInteractiveIcon (int iconId)
	{
		if (interactiveIconObjectsHidden == null || interactiveIconObjectsHidden.Count <= 0 || !interactiveIconObjectsHidden.ContainsKey (iconId))
			FindSceneInteractiveIcons ();
		
		GameObjectAnimationPMGUI goa;
		if (interactiveIconObjectsHidden != null && interactiveIconObjectsHidden.TryGetValue (iconId, out goa)) {
			interactiveIconObjectsHidden.Remove (iconId);
			goa.gameObject.SetActive (true);
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("GetSceneInteractiveIcon: " + goa, this);
			return goa;
		}
		return null;
	}
	
	/// <summary>
	/// Registration and unregistration call this first; it creates only the collections that are
	/// still null, so registered state is kept.
	/// </summary>
	void CheckThatEverythingExist ()
	{
		if (usedIconsDict == null)
			usedIconsDict = new Dictionary<int, IInteractiveIcon> ();
		if (usedIcons == null)
			usedIcons = new HashSet<int> ();
		if (appIds == null)
			appIds = new List<string> ();
		if (appIdsPriority == null)
			appIdsPriority = new Dictionary<string, int> ();
		if (usedAppIds == null)
			usedAppIds = new HashSet<string> ();
		if (problematicAppIds == null)
			problematicAppIds = new Queue<PMPair<float, string>> ();
		if (unregisteredIcons == null)
			unregisteredIcons = new HashSet<int> ();
	}
	
	/// <summary>
	/// Only showing icons are hidden; the bookkeeping happens later in the icon's hide callback.
	/// </summary>
	void HideIcon (IInteractiveIcon icon, float timeToHide)
	{
		if (usedIcons.Contains (icon.Id)) {
			icon.Hide (timeToHide);
		}
	}
	
	/// <summary>
	/// The checks run in order: camera present, slot free, an app available, app not already on
	/// screen. On success the app and slot are recorded and the camera is activated.
	/// </summary>
	bool ShowIcon (IInteractiveIcon icon)
	{
		if (pmCamera == null) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Can't Show Icon, there is no camera", this);
			return false;
		}
		
		if (usedIcons.Contains(icon.Id)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Can't Show Icon, " + icon.Id + " is still in use", this);
			return false;
		}
		
		string appId;
		if (!GetNextIconAppId (out appId)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Can't Show Icon, there is no icon to show", this);
			return false;
		}
		
		if (actualUsedAppIds.Contains (appId)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("Can't Show Icon, this icon is still shown", this);
			return false;
		}
		
		if (icon.Show (appId)) {
			actualUsedAppIds.Add (appId);
			usedIcons.Add (icon.Id);
			pmCamera.gameObject.SetActive (true);
            return true;
		} else { //something is wrong
			// If the icon refuses the app, the app goes back into the queue instead of being lost.
			PutToQueue (appId);
		}
        return false;
	}
	
	/// <summary>
	/// Keeps appIdsByPriority ordered by ascending priority number. A new app goes before the first
	/// entry with a higher number, or, at equal priority, before the first entry that is shorter or
	/// sorts before it. Example at equal priority: inserting "abc" into ["ab"] gives ["abc", "ab"].
	/// The app must already be in appIdsPriority.
	/// </summary>
	void PutToQueueByPriority (string appId)
	{
		int place = -1;
		for (int app = 0; app != appIdsByPriority.Count; app++) {
			if (appIdsPriority [appIdsByPriority [app]] == appIdsPriority [appId]) //ten sam priorytet, uzupelniaca aplikacja, bardziej rozbudowany appId
			{
				if (appId.Length > appIdsByPriority [app].Length) {
					place = app;
					break;
				} else if (appIdsByPriority [app].CompareTo (appId) < 0) { //Stara aplikacja, alphabetycznie do przodu
					place = app;
					break;
				}
			}
			if (appIdsPriority [appIdsByPriority [app]] > appIdsPriority [appId]) { //Nowa aplikacja ma wyzszy priorytet
				place = app;
				break;
			}
		}
		if (place != -1) {
			appIdsByPriority.Insert (place, appId);
		} else
			appIdsByPriority.Add (appId);
	}
	
	/// <summary>
	/// The waiting queue becomes the full priority order minus the apps on screen, which also
	/// brings back apps that were skipped as problematic.
	/// </summary>
	void RefreshQueue ()
	{
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("RefreshQueue.", PMLogLevel.LOW, this);
		if (appIds != null) {
			appIds.Clear ();
		} else {
			appIds = new List<string> ();
		}
		if (appIdsByPriority == null) {
			PM.Utils.PMLogger.LogWarning ("AppIdsByPriority is NULL!", this);
			return;
		}
		for (int app = 0; app != appIdsByPriority.Count; app++) {
			if (!actualUsedAppIds.Contains (appIdsByPriority [app])) {
				appIds.Add (appIdsByPriority [app]);
			}
		}
	}
	
	/// <summary>
	/// Pulls apps with priority 9 or lower out of the queue, then puts all of them that are not on
	/// screen back at the front in priority-list order. Example: list [a(1), b(5), c(20)] and queue
	/// [c, b] becomes [a, b, c].
	/// </summary>
	void RefreshQueueAfterHidingPanel ()
	{
		for (int app = 0; app < appIds.Count;) {
			if (appIdsPriority [appIds [app]] <= 9) { //remove small priority
				appIds.RemoveAt (app);
			} else
				app++;
		}
		// Walking backwards while inserting at index 0 keeps the list's original order.
		for (int app = appIdsByPriority.Count - 1; app >= 0; app--) {
			if (appIdsPriority [appIdsByPriority [app]] <= 9 && !actualUsedAppIds.Contains (appIdsByPriority [app])) {
				appIds.Insert (0, appIdsByPriority [app]);
			}
		}
	}
	
	/// <summary>
	/// Only apps from the current list return. An app with priority 3 or lower goes before the
	/// first queued app with a higher number, and others go to the end. Example: with queue [x(2),
	/// y(10)], z(3) gives [x, z, y], while w(12) is appended.
	/// </summary>
	void PutToQueue (string appId)
	{
		if (usedAppIds.Contains (appId)) {
			int place = -1;
			if (appIdsPriority [appId] <= 3) { //jestli apka ma priorytet (dla swapu) 0,1,2,3 to nie idzie na poczatek
				for (int app = 0; app != appIds.Count; app++) {
					if (appIdsPriority [appIds [app]] > appIdsPriority [appId]) {
						place = app;
						break;
					}
				}
			}
			if (place != -1) {
				appIds.Insert (place, appId);
			} else
				appIds.Add (appId);
		}
	}
	
	/// <summary>
	/// Drops queued apps that are not in the current list; the index advances only when nothing was
	/// removed.
	/// </summary>
	void VerifyQueue ()
	{
		for (int app = 0; app < appIds.Count;) {
			if (!usedAppIds.Contains (appIds [app])) {
				appIds.RemoveAt (app);
			}
			
			else
				app++;
		}
	}
	
	/// <summary>
	/// Re-places an app already in the queue using PutToQueue's rules; apps not in the queue are
	/// left alone.
	/// </summary>
	void UpdateQueueForApp (string appId)
	{
		int place = -1;
		for (int app = 0; app != appIds.Count; app++) {
			if (appIds [app] == appId) {
				place = app;
				break;
			}
		}
		if (place != -1) {
			appIds.RemoveAt (place);
			PutToQueue (appId);
		}
	}
	
	/// <summary>
	/// Pops the queue head, or returns an empty string when the queue is empty.
	/// </summary>
	string GetFromQueue ()
	{
		if (appIds.Count <= 0)
			return String.Empty;
		var appId = appIds [0];
		appIds.RemoveAt (0);
		return appId;
	}
	
	/// <summary>
	/// Ids whose unregistration is waiting for their hide to finish.
	/// </summary>
	HashSet<int> unregisteredIcons;
	/// <summary>
	/// Every registered icon, keyed by its Id.
	/// </summary>
	Dictionary<int,IInteractiveIcon> usedIconsDict;
	/// <summary>
	/// Ids of icons currently showing an app.
	/// </summary>
	HashSet<int> usedIcons;
	GameObject interactiveIconPrefab;
	
	/// <summary>
	/// All apps from the last parsed list, in priority order.
	/// </summary>
	List <string> appIdsByPriority;

	/// <summary>
	/// The waiting queue that icons take apps from.
	/// </summary>
	List <string> appIds;
	Dictionary<string, int> appIdsPriority; 
	List<string> helpList;
	Dictionary<string, int> alternativesCount;
	/// <summary>
	/// Apps in the latest remote list; PutToQueue accepts only these.
	/// </summary>
	HashSet<string> usedAppIds;
	/// <summary>
	/// Apps currently on screen, so no app is shown in two slots.
	/// </summary>
	HashSet<string> actualUsedAppIds;
	/// <summary>
	/// Apps skipped or failed, each stamped with realtimeSinceStartup.
	/// </summary>
	Queue<PMPair<float, string>> problematicAppIds;
	/// <summary>
	/// Pool of inactive icon GameObjects keyed by icon id.
	/// </summary>
	Dictionary<int, GameObjectAnimationPMGUI> interactiveIconObjectsHidden;
	/// <summary>
	/// Set by the first remote list; until then registrations do not show anything.
	/// </summary>
	bool haveConfig;
	Camera pmCamera;
	/// <summary>
	/// -1 means no failures in a row; see ShowIconFail.
	/// </summary>
	int failCounter = -1;
	/// <summary>
	/// -1 means no limit on registered icons.
	/// </summary>
	int limitOfInteractiveIcons = -1;
	/// <summary>
	/// -1 means automatic refreshing is off.
	/// </summary>
	float refreshTime = -1f;
	bool touchesOn = true;

	/// <summary>
	/// A positive value restarts RefreshIcons, which also resets its timer, when icons are showing.
	/// Zero or less stops it. The coroutine is started by name, so stopping it by name works.
	/// </summary>
	public void SetRefreshTime (float refreshTime)
	{
		if (refreshTime > 0) {
			this.refreshTime = refreshTime;
			if (usedIcons.Count > 0) {
				StopCoroutine ("RefreshIcons");
				StartCoroutine ("RefreshIcons");
			}
		} else {
			StopCoroutine ("RefreshIcons");
			this.refreshTime = -1f;
		}
	}
	
	/// <summary>
	/// Tries every registered slot; ShowIcon skips slots that are already showing. The refresh loop
	/// restarts if anything is shown.
	/// </summary>
	public void ShowIconsAgain ()
	{
		if (usedIconsDict == null)
			return;
		foreach (int key in usedIconsDict.Keys) {
			ShowIcon (usedIconsDict [key]);
		}
		if (usedIcons.Count > 0 && refreshTime > 0) {
			StopCoroutine ("RefreshIcons");
			StartCoroutine ("RefreshIcons");
		}
	}

	//  This method is needed to setup place for icon.
	//
	public void RegisterIconPlace (int x, int y)
	{
		// Size -1 is passed to PMInteractiveIconPlace for places registered without a size.
		RegisterIconPlace (x, y, -1);
	}

    public void RegisterIconPlace(int x, int y, int iconSize)
	{
		// The place's id comes from its coordinates and size; an id already registered or showing
		// is ignored.
		failCounter = -1;
		CheckThatEverythingExist ();
		
		PMInteractiveIconPlace iip = new PMInteractiveIconPlace (x, y, iconSize);
		
		if (usedIconsDict.ContainsKey (iip.GetId ()) || usedIcons.Contains (iip.GetId ())) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("CAN NOT Register icon place [" + x + ", " + y + "] - already registered!", this);
			return;
		}
		
		// Example with limit 2: a third registration is refused while two icons are registered.
		if (limitOfInteractiveIcons == -1 || (limitOfInteractiveIcons != -1 && usedIconsDict.Count < limitOfInteractiveIcons)) {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("RegisterIconPlace [" + x + ", " + y + "]", PMLogLevel.LOW, this);
            usedIconsDict.Add(iip.GetId(), new PMInteractiveIcon(iip, this));
            usedIconsDict[iip.GetId()].IconClikedEvent += IconClicked;
			usedIconsDict [iip.GetId ()].IconHideEvent += IconHide;
			usedIconsDict [iip.GetId ()].ShowIconFailEvent += ShowIconFail;
			usedIconsDict [iip.GetId ()].IconShowEvent += OnInteractiveIconWasShown;

			// Without a loaded config the slot waits, and ShowIconsAgain fills it after the first
			// remote list.
			if (haveConfig)
				ShowIcon (usedIconsDict [iip.GetId ()]);

			if (usedIcons.Count > 0 && refreshTime > 0) {
				StopCoroutine ("RefreshIcons");
				StartCoroutine ("RefreshIcons");
			}
		} 
		else {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("CAN NOT Register icon place [" + x + ", " + y + "], limit: " + limitOfInteractiveIcons
					+ ", registered: " + usedIconsDict.Count, this);
		}
	}
	
	/// <summary>
	/// Adds scene objects with sceneIconId 0 or above to the pool, keeping the first object found
	/// per id and warning about others in debug builds. FindObjectsOfType returns only active
	/// objects, and pooled hidden objects are already in the dictionary.
	/// </summary>
	public void FindSceneInteractiveIcons ()
	{
		GameObjectAnimationPMGUI[] allIcons = FindObjectsOfType<GameObjectAnimationPMGUI> ();
		if (interactiveIconObjectsHidden == null)
			interactiveIconObjectsHidden = new Dictionary<int, GameObjectAnimationPMGUI> (allIcons.Length);
        for (int i = 0; i < allIcons.Length; i++)
        {
			int sceneIconId = allIcons [i].sceneIconId;
			if (sceneIconId >= 0) {
				if (!interactiveIconObjectsHidden.ContainsKey (sceneIconId))
					interactiveIconObjectsHidden.Add (allIcons [i].sceneIconId, allIcons [i]);
				else if (PM.Utils.PMLogger.DEBUG && !allIcons [i].Equals (interactiveIconObjectsHidden [allIcons [i].sceneIconId])) {
					PM.Utils.PMLogger.LogWarning ("Duplicate icon ID: " + sceneIconId + " - " + allIcons [i].name + ". Change ID.", this);
				}
			}
		}
	}
	
	public void RegisterSceneInteractiveIcon (int iconID)
	{
		failCounter = -1;
		CheckThatEverythingExist ();
		
		// Same rules as RegisterIconPlace, but keyed by the given id.
		if (!usedIconsDict.ContainsKey (iconID) && !usedIcons.Contains (iconID)) {
			if (limitOfInteractiveIcons == -1 || (limitOfInteractiveIcons != -1 && usedIconsDict.Count < limitOfInteractiveIcons)) {
				if (PM.Utils.PMLogger.DEBUG)
					PM.Utils.PMLogger.Log ("RegisterSceneInteractiveIcon: " + iconID, this);
                usedIconsDict.Add(iconID, new PMInteractiveIcon(iconID, this));
                usedIconsDict [iconID].IconClikedEvent += IconClicked;
                usedIconsDict [iconID].IconHideEvent += IconHide;
				usedIconsDict [iconID].ShowIconFailEvent += ShowIconFail;
				usedIconsDict [iconID].IconShowEvent += OnInteractiveIconWasShown;
				
				// If config is loaded and the show fails, registration is rolled back so the id is
				// not kept as an idle slot; without config it stays registered.
				if (haveConfig && !ShowIcon (usedIconsDict [iconID])) {
                    usedIconsDict [iconID].IconClikedEvent -= IconClicked;
                    usedIconsDict [iconID].IconHideEvent -= IconHide;
					usedIconsDict [iconID].ShowIconFailEvent -= ShowIconFail;
					usedIconsDict [iconID].IconShowEvent -= OnInteractiveIconWasShown;
					
					usedIconsDict.Remove (iconID);
				}
				if (usedIcons.Count > 0 && refreshTime > 0) {
					StopCoroutine ("RefreshIcons");
					StartCoroutine ("RefreshIcons");
				}
			} else {
				if (PM.Utils.PMLogger.DEBUG)
					PM.Utils.PMLogger.Log ("CAN NOT register scene interactive icon. Why? Icon ID: " + iconID + ", limit: " + limitOfInteractiveIcons + ", icons count: "
					+ usedIconsDict.Count + ", used on scene? " + usedIconsDict.ContainsKey (iconID) + ":" + usedIcons.Contains (iconID), this);
			}
		} else {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("CAN NOT register scene interactive icon. Why? Icon ID: " + iconID + ", limit: " + limitOfInteractiveIcons + ", icons count: "
				+ usedIconsDict.Count + ", used on scene? " + usedIconsDict.ContainsKey (iconID) + ":" + usedIcons.Contains (iconID), this);
		}
	}
	
	public void RegisterCoreIcon (MonoBehaviour coreIconBehaviour)
	{
	    // The behaviour must implement IInteractiveIcon; otherwise icon is null and reading
	    // icon.Id throws.
	    IInteractiveIcon icon = coreIconBehaviour as IInteractiveIcon;
		
		failCounter = -1;
		CheckThatEverythingExist ();
		
		if (!usedIconsDict.ContainsKey (icon.Id) && !usedIcons.Contains (icon.Id)) {
			if (limitOfInteractiveIcons == -1 || (limitOfInteractiveIcons != -1 && usedIconsDict.Count < limitOfInteractiveIcons)) {
				PM.Utils.PMLogger.Log ("RegisterSceneInteractiveIcon: " + icon.Id);
                usedIconsDict.Add (icon.Id, icon);
                usedIconsDict [icon.Id].IconClikedEvent += IconClicked;
                usedIconsDict [icon.Id].IconHideEvent += IconHide;
				usedIconsDict [icon.Id].ShowIconFailEvent += ShowIconFail;
				usedIconsDict [icon.Id].IconShowEvent += OnInteractiveIconWasShown;
	
				if (haveConfig && !ShowIcon (usedIconsDict [icon.Id])) {
                    usedIconsDict[icon.Id].IconClikedEvent -= IconClicked;
                    usedIconsDict [icon.Id].IconHideEvent -= IconHide;
					usedIconsDict [icon.Id].ShowIconFailEvent -= ShowIconFail;
					usedIconsDict [icon.Id].IconShowEvent -= OnInteractiveIconWasShown;
					usedIconsDict.Remove (icon.Id);
				}
				if (usedIcons.Count > 0 && refreshTime > 0) {
					StopCoroutine ("RefreshIcons");
					StartCoroutine ("RefreshIcons");
				}
			} else {
				if (PM.Utils.PMLogger.DEBUG)
					PM.Utils.PMLogger.Log ("CAN NOT register scene interactive icon. Why? Icon ID: " + icon.Id + ", limit: " + limitOfInteractiveIcons + ", icons count: "
					+ usedIconsDict.Count + ", used on scene? " + usedIconsDict.ContainsKey (icon.Id) + ":" + usedIcons.Contains (icon.Id), this);
			}
		} else {
			if (PM.Utils.PMLogger.DEBUG)
				PM.Utils.PMLogger.Log ("CAN NOT register scene interactive icon. Why? Icon ID: " + icon.Id + ", limit: " + limitOfInteractiveIcons + ", icons count: "
				+ usedIconsDict.Count + ", used on scene? " + usedIconsDict.ContainsKey (icon.Id) + ":" + usedIcons.Contains (icon.Id), this);
		}
	}

	//  This method hide position with interactive icon
	//
	public void UnregisterIconPlace (int x, int y, float timeToHide)
	{
		// A showing slot is marked and hidden, and Hide finishes removing it when the hide
		// completes; a slot that is not showing is removed at once. The id is built with size -1.
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("UnregisterIconPlace: " + x + ", " + y, PMLogLevel.LOW, this);
		failCounter = -1;
		CheckThatEverythingExist ();
		
		PMInteractiveIconPlace iip = new PMInteractiveIconPlace (x, y, -1);
		if (usedIconsDict.ContainsKey (iip.GetId ())) {
			if (usedIcons.Contains (iip.GetId ())) {
				if (!unregisteredIcons.Contains (iip.GetId ()))
					unregisteredIcons.Add (iip.GetId ());
				HideIcon (usedIconsDict [iip.GetId ()], timeToHide);
			} else {
				usedIconsDict.Remove (iip.GetId ());
				if (usedIconsDict.Count == 0) {
					RefreshQueueAfterHidingPanel ();
				}
			}
		} else {
			if (PM.Utils.PMLogger.DEBUG) {
				PM.Utils.PMLogger.Log ("Unregister place <" + iip.x + ", " + iip.y + "> not possible, this place was never registered.", this);
			}				
			
		}
		// The refresh loop stops only once nothing is showing.
		if (usedIcons.Count <= 0)
			StopCoroutine ("RefreshIcons");
	}
	
	public void UnregisterSceneInteractiveIcon (int iconId, float timeToHide)
	{
		// Same flow as UnregisterIconPlace, keyed by the scene icon id.
		failCounter = -1;
		CheckThatEverythingExist ();

		if (usedIconsDict.ContainsKey (iconId)) {
			if (usedIcons.Contains (iconId)) {
				if (!unregisteredIcons.Contains (iconId))
					unregisteredIcons.Add (iconId);
				HideIcon (usedIconsDict [iconId], timeToHide);
			} else {
				usedIconsDict.Remove (iconId);
				if (usedIconsDict.Count == 0) {
					RefreshQueueAfterHidingPanel ();
				}
			}
		} else {
			if (PM.Utils.PMLogger.DEBUG) {
				PM.Utils.PMLogger.Log ("Unregister scene interactive icon: " + iconId + " not possible, this icon was never registered.", this);
			}				
		}
		if (usedIcons.Count <= 0)
			StopCoroutine ("RefreshIcons");
	}
	
	public void UnregisterCoreIcon (MonoBehaviour coreIconBehaviour, float timeToHide)
	{
        // Same flow, keyed by the core icon's Id; the behaviour must implement IInteractiveIcon.
        IInteractiveIcon icon = coreIconBehaviour as IInteractiveIcon;
		
		failCounter = -1;
		CheckThatEverythingExist ();
		if (usedIconsDict.ContainsKey (icon.Id)) {
			if (usedIcons.Contains (icon.Id)) {
				if (!unregisteredIcons.Contains (icon.Id))
					unregisteredIcons.Add (icon.Id);
				HideIcon (usedIconsDict [icon.Id], timeToHide);
			} else {
				usedIconsDict.Remove (icon.Id);
				if (usedIconsDict.Count == 0) {
					RefreshQueueAfterHidingPanel ();
				}
			}
		} else {
			if (PM.Utils.PMLogger.DEBUG) {
				PM.Utils.PMLogger.Log ("Unregister scene interactive icon: " + icon.Id + " not possible, this icon was never registered.", this);
			}				
		}
		if (usedIcons.Count <= 0)
			StopCoroutine ("RefreshIcons");
	}
	
	//  This method hide all icons
	//
	public void UnregisterAllIconPlaces (float timeToHide)
	{
		// Keys are copied first because entries are removed from usedIconsDict inside the loop.
		// The refresh loop stops unconditionally.
		if (PM.Utils.PMLogger.DEBUG)
			PM.Utils.PMLogger.Log ("UnregisterAllIconPlaces", this);
		failCounter = -1;
		CheckThatEverythingExist ();
		
		int[] keys = new int[usedIconsDict.Count];
		usedIconsDict.Keys.CopyTo (keys, 0);
		
		for (int i = 0; i != keys.Length; i++) {
			if (usedIcons.Contains (keys [i])) {
				if (!unregisteredIcons.Contains (keys [i]))
					unregisteredIcons.Add (keys [i]);
				HideIcon (usedIconsDict [keys [i]], timeToHide);
			} else {
				usedIconsDict.Remove (keys [i]);
				if (usedIconsDict.Count == 0) {
					RefreshQueueAfterHidingPanel ();
				}
			}
		}
		StopCoroutine ("RefreshIcons");
	}
	
	public void UnregisterAllInteractiveIcons (float timeToHide)
	{
		// Same as UnregisterAllIconPlaces; it covers places, scene icons and core icons alike.
		UnregisterAllIconPlaces (timeToHide);
	}
}
