using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using PM.Utils;
using PM.iOS;

namespace PM.MoreGames {
	/// <summary>
	/// Full-screen "more games" window: filters the remote app list, creates one icon per app every
	/// iconLoadDelay seconds, and activates icons strictly in list order as they finish loading.
	/// </summary>
	public class ValvitixMoreGamesWindowManager : MonoBehaviour {
		public Canvas AMMoreGamecCanvas;
		public ScrollRect ScrollView;
		public RectTransform MoreGamesListTransform;
		public Image Dimmer;
		public EventSystem EventSystem;
		public RectTransform MoreGamesParent;
		public LayoutElement ScrollViewLayout;
        public GameObject exitButton;
        public AppBanner banner;


        /// <summary>
        /// Read once when the object is created, so a later rotation does not change the layout
        /// branch or which icon prefab is loaded.
        /// </summary>
        protected readonly bool isLandscape = Screen.width > Screen.height;
        public bool isValtaro = true;

        public event AdAction MoreGamesOpened;
		public event AdAction MoreGamesFailed;
		public event AdAction MoreGamesClosed;

		bool showBannersForInstalledApps{
			get{
				var show = false;
				var paramValue = PluginManager.GetRemoteParameter ("PM_SHOW_BANNERS_INSTALLED_APPS");
				if (!string.IsNullOrEmpty (paramValue)) {
					bool.TryParse (paramValue, out show);
				}
				return show;
			}
		}

		/// <summary>
		/// A missing, unparsable or negative value means "all banners". TryParse writes 0 on
		/// failure, so a bad string gives 0 banners, not all of them.
		/// </summary>
		int maximumBannersToShow{
			get{
				var max = -1;
				var paramValue = PluginManager.GetRemoteParameter ("PM_MG_MAX_BANNERS");
				if (!string.IsNullOrEmpty (paramValue)) {
					int.TryParse (paramValue, out max);
				}
				if (max < 0) {
					max = PMMGAppList.mgBannerList.Count;
				}
				return max;
			}
		}

		bool showInstalledApps{
			get{
				var show = true;
				var paramValue = PluginManager.GetRemoteParameter ("PM_MG_SHOW_INSTALLED_APPS");
				if (!string.IsNullOrEmpty (paramValue)) {
					bool.TryParse (paramValue, out show);
				}
				return show;
			}
		}

		bool showNotInstalledAppsFirst{
			get{
				var show = true;
				var paramValue = PluginManager.GetRemoteParameter ("PM_MG_SHOW_NOT_INSTALLED_APPS_FIRST");
				if (!string.IsNullOrEmpty (paramValue)) {
					bool.TryParse (paramValue, out show);
				}
				return show;
			}
		}

		/// <summary>
		/// Zero or negative means no limit in LoadApps and CountAppsToShow. TryParse writes 0 on a
		/// bad string, which also means no limit.
		/// </summary>
		int maximumAppsToShow{
			get{
				var max = -1;
				var paramValue = PluginManager.GetRemoteParameter ("PM_MG_MAX_APPS");
				if (!string.IsNullOrEmpty (paramValue)) {
					int.TryParse (paramValue, out max);
				}
				return max;
			}
		}

		public static ValvitixMoreGamesWindowManager Instance{
			get{
				return GetInstance ();
			}
		}

		/// <summary>
		/// Reset only in RemoveAppIcons. ShowMoreGamesWindow waits until this is above 0 or the
		/// banner is set up.
		/// </summary>
		int loadedIcons = 0; //Only loads icons of currently installed apps and existing banners
		/// <summary>
		/// Cached by CountMoreGamesAppsToShow while positive, set in LoadApps and decremented when
		/// installed icons are removed. It drives the row count in UpdateAppWindowHeight.
		/// </summary>
		int appsToLoad = 0; //Apps to load according to filters, this overrides loadedIcons when opening More Games window
		int iconsFailedToLoad = 0;


		public void ShowMoreGames(){
			if(PMLogger.DEBUG) PMLogger.Log("ShowMoreGames", this);
            if (PMLogger.DEBUG) PMLogger.Log("Screen width x height: " + Screen.width + " x " + Screen.height);

			AMMoreGamecCanvas.gameObject.SetActive(true);

			// Fails only when both the app list and the banner list are empty or null. A
			// banner-only window still opens.
			if (PMMGAppList.mgAppList == null || PMMGAppList.mgAppList.Count == 0) {
				if (PMMGAppList.mgBannerList == null || PMMGAppList.mgBannerList.Count == 0) {
					OnMoreGamesFailed ();
					return;
				}
			}
			SetupBanner ();
            			
            //Wait for new apps list when opening this window if no loaded apps yet
			if (appIconsCreated == null) {
				LoadApps ();
			} else { //Already have more games apps loaded - just open
				OnMoreGamesOpened ();
			}
		}

		/// <summary>
		/// A cached value of 0 is never kept, so an empty result is recounted on every call.
		/// </summary>
		public int CountMoreGamesAppsToShow(){
			if (appsToLoad <= 0) {
				appsToLoad = CountAppsToShow ();
			}
			return appsToLoad;
		}

		public void Exit(){
			AMMoreGamecCanvas.enabled = false;
			OnMoreGamesClosed ();
		}
	
		public void Initialize(Transform parent){
			if (parent != null) {
				transform.SetParent (parent, false);
			}
		}

		IEnumerator processMGList;
		internal void UpdateContentPanel(AppIcon appIcon){
			//move list to selected object position
			var targetPos = MoreGamesListTransform.transform.InverseTransformPoint (appIcon.transform.position);
			targetPos.x = 0;
			// 193 is an offset in list-local units. Negating y and capping it at content height
			// minus viewport height keeps the scroll from passing the list bottom.
			targetPos.y =  targetPos.y += 193;
			targetPos.y = Mathf.Min (-targetPos.y, MoreGamesListTransform.rect.height - ScrollViewLayout.preferredHeight);
			if(processMGList != null)
				StopCoroutine (processMGList);
			processMGList = ProcessMGListFocus (targetPos);
			StartCoroutine (processMGList);
		}

		IEnumerator ProcessMGListFocus(Vector3 targetPos){
			var t = 0f;
			// t reaches 1 after about 0.5 s. Lerp starts from the current position each frame, so
			// the motion eases out and ends exactly on the target.
			while (t < 1f) {
				t += Time.deltaTime / 0.5f;// until t = 1.0f
				MoreGamesListTransform.anchoredPosition = Vector3.Lerp (MoreGamesListTransform.anchoredPosition, targetPos, t);
				yield return null;
			}
		}

		const float iconLoadDelay = 0.01f; //each 0.01 seconds a new icon is created
		List<AppIcon> appIconsCreated; //existing app icons gameObjects
		HashSet<string> appIconsReadyToActivate; //loaded icons waiting to be activated

        /// <summary>
        /// Icons are shown only in creation order. An icon becomes active only when every icon
        /// before it is already active. Otherwise its id is parked in appIconsReadyToActivate until
        /// TryActivateWaitingIcons reaches it.
        /// </summary>
        internal void AppIconLoaded(AppIcon appIcon){
			loadedIcons++; //loaded apps, installed apps, new apps, banners - no need to load again
			//Only shows icons if previous icons are active. Otherwise waits for previous icons to load and activates them in order.
			for (int i = 0; i < appIconsCreated.Count; i++) {
				if (appIcon.AppId == appIconsCreated [i].AppId) {
					appIcon.SetActive (true);
					if(PMLogger.DEBUG) PMLogger.Log ("AppIconLoaded - SetActive: " + appIcon.AppId + " - " + appIcon.appName.text, PMLogLevel.LOW, this);
					if (appIconsReadyToActivate.Count > 0) {
						TryActivateWaitingIcons (i);
					}
					break;
				} else {
					if (appIconsCreated [i].IsActive ()) {
						continue; //previous icon is already active. It is okay to continue setting this icon active
					} else {
						if (PMLogger.DEBUG) PMLogger.Log ("AppIconLoaded - Not activated: " + appIcon.AppId + " - " + appIcon.appName.text, PMLogLevel.LOW, this);
						break;//previous icon is NOT active. Abort.
					}
				}
			}

			// Covers both the blocked case and the case where the icon was not found in
			// appIconsCreated.
			if (!appIcon.isActiveAndEnabled) {
				appIconsReadyToActivate.Add (appIcon.AppId);
				if (PMLogger.DEBUG) PMLogger.Log("Icons waiting to activate: " + appIconsReadyToActivate.Count, PMLogLevel.LOW, this);
			}
		}

		/// <summary>
		/// Failed icons are removed from the list, so the ordering check in AppIconLoaded skips
		/// them instead of waiting on them forever.
		/// </summary>
		internal void AppIconFailed(AppIcon appIcon){
			iconsFailedToLoad++; //at the end, if all loaded icons failed => failsafe
			if(PMLogger.DEBUG) PMLogger.Log("App icon FAILED to load: " + appIcon.appName + ". DESTROY object. Total failed: " + iconsFailedToLoad, this);
			appIconsCreated.Remove (appIcon);
			Destroy (appIcon.gameObject);
		}

		void OnMoreGamesOpened(){
			EventSystem.gameObject.SetActive (true);
			UpdateAppWindowHeight ();
			AMMoreGamecCanvas.enabled = true;
			MoreGamesListTransform.anchoredPosition = Vector2.zero; //move list to original position
			if (MoreGamesOpened != null) {
				MoreGamesOpened ();
			}
			PMLogger.Log("[More Games] More games showed");
		}

		void UpdateAppWindowHeight(){
			if(PMLogger.DEBUG) PMLogger.Log("UpdateAppWindowHeight - Screen.height: " + Screen.height + ", Screen.width: " + Screen.width);

            float canvasHeight = AMMoreGamecCanvas.GetComponent<RectTransform>().rect.height;
            var bannerHeight = banner.CalculateBannerTargetHeight();
			// Icons are laid out three per row, so 7 apps give CeilToInt(7/3) = 3 rows at 270
			// units each, which is 810.
			int rowCount = Mathf.CeilToInt (appsToLoad / 3f);

			// Wide landscape, with an aspect ratio of at least 1.8 (for example 2340x1080 gives
			// about 2.17), sizes the list to fit under the banner and title, with at least
			// minScrollViewHeight.
			if (isLandscape && Screen.width / (float)Screen.height >= 1.8f) {
				ScrollViewLayout.preferredHeight = Mathf.Min (canvasHeight - bannerHeight - titleAndMarginHeight, rowCount * 270f);
				if(PMLogger.DEBUG) PMLogger.Log("UpdateAppWindowHeight - Canvas height: " + canvasHeight + ", bannerHeight: " + bannerHeight + ", scrollViewHeight: " + ScrollViewLayout.preferredHeight + ", titleAndMarginHeight: " + titleAndMarginHeight, this);
				if (ScrollViewLayout.preferredHeight < minScrollViewHeight) {
					PMLogger.LogWarning ("FAILSAFE! Setting preferred height to " + minScrollViewHeight);
					ScrollViewLayout.preferredHeight = minScrollViewHeight;
				}
			} else if (isValtaro) {
                if (isLandscape) {
                    ScrollViewLayout.preferredHeight = Mathf.Min(470, rowCount * 270f);
                } else {
                    ScrollViewLayout.preferredHeight = Mathf.Min(933, rowCount * 270f);
                }
            }else if (isLandscape) {
                ScrollViewLayout.preferredHeight = (float)Mathf.Min(490, rowCount * 290);
            }
		}

		void OnMoreGamesFailed(){
			EventSystem.gameObject.SetActive (false);
			AMMoreGamecCanvas.gameObject.SetActive (false);
			if(processMGList != null)
				StopCoroutine (processMGList);
			if(showMoreGames != null)
				StopCoroutine (showMoreGames);
			RemoveAppIcons ();
			if (MoreGamesFailed != null) {
				MoreGamesFailed ();
			}
			PMLogger.LogWarning("More Games failed!", this);
		}

		void OnMoreGamesClosed(){
			EventSystem.gameObject.SetActive (false);
			if(createAppObjects != null)
				StopCoroutine (createAppObjects);
			if(processMGList != null)
				StopCoroutine (processMGList);

			banner.StopBannerSequence ();
			PMIOSApplicationInfo.RegisteredAppsUpdatedEvent -= OnInstalledAppsUpdated; //when app resumes and checks installed apps, update app icons
			if(processMGList != null)
				StopCoroutine (processMGList);
			if(showMoreGames != null)
				StopCoroutine (showMoreGames);

			AMMoreGamecCanvas.gameObject.SetActive (false);
			RemoveAppIcons ();
			if (MoreGamesClosed != null) {
				MoreGamesClosed ();
			}
			PMLogger.Log("More Games closed", this);
		}

		/// <summary>
		/// Walks forward from the icon just activated and turns on parked icons until it reaches
		/// one that has not loaded yet. This keeps the on-screen order the same as the creation
		/// order.
		/// </summary>
		void TryActivateWaitingIcons(int lastActivatedIconIndex){
			for (int i = lastActivatedIconIndex + 1; i < appIconsCreated.Count; i++) {
				if (appIconsCreated [i].isActiveAndEnabled)
					continue;
				var id = appIconsCreated [i].AppId;
				if (!appIconsReadyToActivate.Contains (id)) {
					break;
				}
				appIconsCreated [i].SetActive (true);
				if (PMLogger.DEBUG)
					PMLogger.Log ("Activating waiting icon: " + id, PMLogLevel.LOW, this);
				appIconsReadyToActivate.Remove (id);
				if (appIconsReadyToActivate.Count == 0)
					break;
			}
		}

		/// <summary>
		/// Setting the list back to null makes the next ShowMoreGames call LoadApps again.
		/// </summary>
		void RemoveAppIcons(){
			if (appIconsCreated == null) {
				return;
			}
			//jusr destroy app game objects
			foreach (var appIcon in appIconsCreated) {
				Destroy (appIcon.gameObject);
			}
			appIconsCreated.Clear ();
			loadedIcons = 0;

			appIconsCreated = null;
		}

		bool SetupBanner(){
			if(PMLogger.DEBUG) PMLogger.Log("SetupBanner - filter apps.", this);

			var appsToShow = new List<PMMGAppInfo> ();
			if (PMMGAppList.mgBannerList != null && PMMGAppList.mgBannerList.Count > 0) {
				// Take is applied before OrderBy, so the banner cap picks the first banners in
				// list order. Priority only orders the ones that were kept.
				appsToShow = PMMGAppList.mgBannerList
					.Where (x => (x.appId != PluginManager.GetLocalParameter ("appId") //not this app
						&& (showBannersForInstalledApps || !PluginManager.AppIsInstalled (x.appId)))) //not installed apps unless show installed apps is true
					.Take (maximumBannersToShow)
					.OrderBy (x => x.priority).ToList ();
			}

            banner.StartBannerSequence (appsToShow, AMMoreGamecCanvas.transform.GetComponent<RectTransform>());
			return true;
		}

		void SetDimness(){
			var dimAlpha = 0.8f;
			var dimness = PluginManager.GetRemoteParameter ("PM_MG_DIMNESS");
			if(!string.IsNullOrEmpty(dimness))
				float.TryParse (dimness, out dimAlpha);
			dimAlpha = Mathf.Clamp01 (dimAlpha);
			// iconLoadDelay doubles as the fade time, so the dimmer reaches its alpha almost at
			// once. The alpha is clamped to 0..1 and defaults to 0.8.
			Dimmer.CrossFadeAlpha (dimAlpha, iconLoadDelay, true);
			PMLogger.Log ("[More Games] Set dimness: " + dimAlpha);
		}




		IEnumerator showMoreGames;
		IEnumerator ShowMoreGamesWindow(){
			// The loop below also ends as soon as the banner is set up, even when no icon has
			// loaded yet.
			yield return new WaitForEndOfFrame ();
			if (PMMGAppList.mgAppList == null && PMMGAppList.mgBannerList == null) {
				OnMoreGamesFailed ();
				yield break;
			}

            // Wait til there are icons to show
            while (loadedIcons <= 0 && !banner.isSetUp) {
                yield return new WaitForSecondsRealtime(0.1f);
            }

			OnMoreGamesOpened ();
		}

		IEnumerator createAppObjects;
		void LoadApps(){
			// With no apps the list is hidden, and the window opens once the banner is set up.
			if (PMMGAppList.mgAppList == null || PMMGAppList.mgAppList.Count < 1) { // no list
				if (PMLogger.DEBUG)
					PMLogger.Log ("Can't LoadApps, mgAppList is empty.", this);
				ScrollViewLayout.gameObject.SetActive (false);
				showMoreGames = ShowMoreGamesWindow ();
				StartCoroutine (showMoreGames);
				return;
			}
			if(PMLogger.DEBUG) PMLogger.Log("LoadApps/filter: " + PMMGAppList.mgAppList.Count, this);

			//Apply filters
			var appsToShow = new List<PMMGAppInfo> ();
			iconsFailedToLoad = 0;
			// Sorted by priority before the split, so both the installed and not-installed groups
			// keep priority order.
			var orderedApps = PMMGAppList.mgAppList
				.Where (x => x.appId != PluginManager.GetLocalParameter ("appId"))
				.OrderBy (t => t.priority).ToList ();
			// AppIsInstalled is called once per app here. The not-installed list is the complement
			// by reference.
			var installedApps = orderedApps.Where (x => PluginManager.AppIsInstalled (x.appId)).ToList ();
			var notInstalledApps = orderedApps.Where (x => !installedApps.Contains (x)).ToList ();
			// With a cap, the first group fills as many slots as it can and the second group gets
			// the rest. For example, a cap of 5 with 3 not-installed and 4 installed apps shows 3
			// + 2.
			if (maximumAppsToShow > 0) {
				//Order: not installed apps, installed apps
				if (!showInstalledApps) {
					appsToShow.AddRange (notInstalledApps.Take (maximumAppsToShow).ToList ());
				} else if (showNotInstalledAppsFirst) {
					appsToShow.AddRange (notInstalledApps.Take (maximumAppsToShow).ToList ());
					if (maximumAppsToShow - appsToShow.Count > 0) {
						appsToShow.AddRange (installedApps.Take (maximumAppsToShow - appsToShow.Count).ToList ());
					}
				//Order: installed first, then not installed apps
				} else {
					appsToShow.AddRange (installedApps.Take (maximumAppsToShow).ToList ());
					if (maximumAppsToShow - appsToShow.Count > 0) {
						appsToShow.AddRange (notInstalledApps.Take (maximumAppsToShow - appsToShow.Count).ToList ());
					}
				}
			} else {
				//Order: not installed apps, installed apps
				if (!showInstalledApps) {
					appsToShow.AddRange (notInstalledApps);
				} else {
					//Order: not installed apps, installed apps
					if (showNotInstalledAppsFirst) {
						appsToShow.AddRange (notInstalledApps);
						appsToShow.AddRange (installedApps);
					} else { //Order: installed first, then not installed apps
						appsToShow.AddRange (installedApps);
						appsToShow.AddRange (notInstalledApps);
					}

				}
			}

			if (appsToShow.Count == 0) {
				OnMoreGamesFailed ();
				return;
			}
				
			appIconsCreated = new List<AppIcon>();
			appIconsReadyToActivate = new HashSet<string>();
			// Overwrites any cached count with the real size of the filtered list.
			appsToLoad = appsToShow.Count;
			// The open coroutine and the icon creation run side by side. The window opens once the
			// first icon loads or the banner is ready.
			showMoreGames = ShowMoreGamesWindow ();
			StartCoroutine (showMoreGames);
			createAppObjects = CreateAppObjects (appsToShow);
			StartCoroutine (createAppObjects);
		}

		//Filter apps to show - count 
		int CountAppsToShow(){
			if(PMLogger.DEBUG) PMLogger.Log("CountAppsToShow", PMLogLevel.LOW, this);
			if (PMMGAppList.mgAppList == null || PMMGAppList.mgAppList.Count < 1) {
				return 0;
			}

			var orderedApps = PMMGAppList.mgAppList
				.Where (x => x.appId != PluginManager.GetLocalParameter ("appId"))
				.OrderBy (t => t.priority).ToList ();
			var installedApps = orderedApps.Where (x => PluginManager.AppIsInstalled (x.appId)).ToList ();
			var notInstalledApps = orderedApps.Where (x => !installedApps.Contains (x)).ToList ();
			var totalNotInstalledApps = notInstalledApps.Count;
			var totalInstalledApps = installedApps.Count;

			int totalAppsToLoad;
			if (maximumAppsToShow > 0) {
				totalAppsToLoad = totalNotInstalledApps < maximumAppsToShow ? totalNotInstalledApps : maximumAppsToShow; //add all not installed or however many slots allow

				if (showInstalledApps) { //if can and wants to add installed apps
					if (totalAppsToLoad < maximumAppsToShow) {
						if(totalAppsToLoad + totalInstalledApps < maximumAppsToShow) {
							totalAppsToLoad += totalInstalledApps; //add the remaining installed apps
						} else { //chekc if not enough space to add all installed apps
							totalAppsToLoad = maximumAppsToShow;
						}
					}
				}
			} else { //no restriction on apps to show
				totalAppsToLoad = totalNotInstalledApps; //add all not installed

				if (showInstalledApps) { //add all installed
					totalAppsToLoad += totalInstalledApps;
				}
			}
			return totalAppsToLoad;
		}

		//Instantiate each app object sequentially
		IEnumerator CreateAppObjects(List<PMMGAppInfo> appsToShow){
			// The prefab is chosen from isLandscape, which was captured when this object was
			// created.
			var appPrefab = UnityEngine.Resources.Load<GameObject>( "PluginManager/ValvitixMoreGames/App" + (isLandscape ? "Landscape" : "Portrait")	 );
			for (int i = 0; i < appsToShow.Count; i++) {
				GameObject newApp = Instantiate (appPrefab);
				newApp.transform.SetParent (MoreGamesListTransform);
				newApp.transform.localScale = Vector3.one;
				AppIcon appIcon = newApp.GetComponent<AppIcon> ();
				// Starts hidden. AppIconLoaded or AppIconFailed later shows it or destroys it.
				appIcon.SetActive (false);
				appIconsCreated.Add (appIcon);
				appIcon.SetAndLoad (appsToShow [i]);
				yield return new WaitForSecondsRealtime(iconLoadDelay);
			}
		}



		/// <summary>
		/// Resuming while the window is open rechecks install state, because the user may have
		/// installed a promoted app meanwhile.
		/// </summary>
		void OnApplicationPause(bool pause){
			//Not enabled = app icons weren't initialized
			if (!AMMoreGamecCanvas.enabled) {
				return;
			}
			//Do something if application was closed while More Games window was open
			// Update list of currently installed games
			if (pause == false) {
				waitForInstalledAppsUpdate = WaitForInstalledAppsUpdate ();
				StartCoroutine (waitForInstalledAppsUpdate);
			}
		}

		/// <summary>
		/// Reuses any manager already in the scene. Otherwise it loads a canvas prefab picked by
		/// the current orientation and sets the dimmer only for that new instance.
		/// </summary>
		static ValvitixMoreGamesWindowManager GetInstance(){
			//Find exists object
			ValvitixMoreGamesWindowManager instance = FindObjectOfType (typeof(ValvitixMoreGamesWindowManager)) as ValvitixMoreGamesWindowManager;

			// Not found - make object
			if (instance == null) {
				GameObject gameObject = (GameObject)Instantiate (Resources.Load ("PluginManager/ValvitixMoreGames/ValvitixMoreGamesCanvas" + (Screen.width < Screen.height ? "Portrait" : "Landscape") ));
				instance = gameObject.GetComponent<ValvitixMoreGamesWindowManager> ();
				instance.SetDimness ();
			}
			return instance;

		}

		const int titleAndMarginHeight = 220; //size in pixels from top margin to above application icon list in the canvas
		const int minScrollViewHeight = 200; //minimum scroll view height
		IEnumerator waitForInstalledAppsUpdate;
		IEnumerator WaitForInstalledAppsUpdate (){
			// Deferred one frame so other OnApplicationPause handlers, such as the installed-apps
			// refresh, run first.
			yield return new WaitForEndOfFrame (); //Only after other OnApplicationPause code was executed
			OnInstalledAppsUpdated ();
		}

		void OnInstalledAppsUpdated(){
			if(PMLogger.DEBUG) PMLogger.Log("OnInstalledAppsUpdated", this);
			if (!AMMoreGamecCanvas.enabled || appIconsCreated == null) {
				return;
			}
			//Check appIconsCreated & update installed apps if needed
			List<AppIcon> iconsToRemove = new List<AppIcon> ();
			for (int i = 0; i < appIconsCreated.Count; i++) {
				// Newly installed apps are removed only when installed apps are hidden. Otherwise
				// their graphics switch to the installed state.
				if (appIconsCreated [i].IsAppInstalled () && !showInstalledApps) {
					iconsToRemove.Add (appIconsCreated [i]);
				} else {
					appIconsCreated[i].SetInstalledAppGraphics ();
				}
			}
			if (iconsToRemove.Count == 0) {
				return;
			}
			for (int i = 0; i < iconsToRemove.Count; i++) {
				iconsToRemove[i].AppWasInstalled (false);
				appsToLoad--;
			}
			UpdateAppWindowHeight ();
		}

		// Update function for when the canvas is active, e.g. to hide it again
		void Update(){
			if (!AMMoreGamecCanvas.enabled) {
				return;
			}
			if (Input.GetKeyUp (KeyCode.Escape)) {
				Exit ();
			}
		}
	}
}
