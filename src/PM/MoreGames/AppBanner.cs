/*
 * Shows a rotating banner for other apps and animates the parent's LayoutElement height open to
 * fit it. StartBannerSequence hands a queue of app infos to MainLoop. Each cycle, MainLoop asks
 * the shared resource manager for the next app that is not installed and waits until a load or
 * fail callback clears a flag. It then draws the first texture, or slides the next one in using
 * two reused RawImage children, and waits for the refresh interval or a click. Loaded banners sit
 * in three index-aligned lists walked by a wrapping index. StopBannerSequence stops the loop and
 * releases the loaded resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using PM.Params;
using PM.Utils;
using PM.Configuration;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace PM.MoreGames
{
    public class AppBanner : AppButton
    {
        /// <summary>
        /// This is the app of the banner most recently put on screen, set when SetBannerTexture or
        /// SlideInNextBanner assigns a texture, and used for impressions and the base class's store
        /// link.
        /// </summary>
        protected override string appId
        {
            get
            {
                return _appId;
            }
        }

        #region Local Variables

        public bool			isSetUp;

        private RectTransform   canvasRectTransform;
        /// <summary>
        /// This is the caller's list itself, so apps are removed from it as they are requested or
        /// found installed.
        /// </summary>
        private List<PMMGAppInfo> apps;
        /// <summary>
        /// Both callbacks ignore events for any other id, because the resource events are static
        /// and shared with other listeners such as AppIcon.
        /// </summary>
        private string          currentRequestedResource;
        private string          currentRequestedBannerId;
        /// <summary>
        /// This is the size of the most recently loaded texture, which CalculateBannerTargetHeight
        /// uses even when another banner is on screen.
        /// </summary>
        private Vector2         bannerTextureSize;

        private RectTransform   thisRectTransform;
        private RectTransform   bannerImgRoot;
        private LayoutElement   parentLayoutElement;

        /// <summary>
        /// Image 0 holds the banner at rest, and image 1 receives the incoming banner during a
        /// slide.
        /// </summary>
        private List<RawImage>  bannerChildObjectsImages = new List<RawImage>();
        /// <summary>
        /// This list, bannersTexture and loadedBanners stay index-aligned: entry i of each
        /// describes the same banner, so a removal must hit all three at the same index.
        /// </summary>
        private List<string>    registeredResources = new List<string>();
        private List<Texture2D> bannersTexture = new List<Texture2D>();
        private List<string>    loadedBanners = new List<string>();

        private IEnumerator     mainLoop;
        private IEnumerator     waitBeforeLoadNextBanner;
        

        private int _currentBanner = (-1);
        /// <summary>
        /// The index starts at -1 so that the first increment gives 0, and it wraps past the end.
        /// With three textures and index 2, currentBanner++ reads 2 and writes 3, which the setter
        /// turns into 0. The getter also resets to 0 if removals shrank the list below the stored
        /// index.
        /// </summary>
        private int currentBanner {
            get{
                if (_currentBanner >= bannersTexture.Count)
                {
                    _currentBanner = 0;
                }
                return _currentBanner;
            }
            set{
                if (value >= bannersTexture.Count)
                {
                    _currentBanner = 0;
                }
                else
                {
                    _currentBanner = value;
                }
            }
        }

        /// <summary>
        /// MainLoop waits while this is set; either callback clears it, or RequestBannerResource
        /// does when nothing is left to request.
        /// </summary>
        private bool isWaitingForBannerToLoad;
        private bool settingBannerGraphic;
        /// <summary>
        /// ShowBannerTexture checks this so it does not overwrite the height while an expansion is
        /// running.
        /// </summary>
        private bool animatingBanner;
        private bool bannerClicked;

        /// <summary>
        /// ReleaseResources sets this back to true, so each new sequence expands once.
        /// </summary>
        private bool isBannerCollapsed = true;
        private bool enableBannerStartAnimation = true;

        float       bannerTargetHeight;

        string _appId = string.Empty;

        private int bannerExpandAnimFrames = 5;

        /// <summary>
        /// This is read on every wait and defaults to 20 seconds when the remote value is empty. A
        /// value that is present but does not parse makes TryParse write 0, which gives a
        /// zero-length wait.
        /// </summary>
        private float bannerRefreshRate
        {
            get
            {
                float timeBetweenRefresh = 20f;
                string paramValue = PluginManager.GetRemoteParameter("PM_MG_REFRESH_RATE");
                if (!string.IsNullOrEmpty(paramValue))
                {
                    Single.TryParse(paramValue, out timeBetweenRefresh);
                }

                return timeBetweenRefresh;
            }
        }

        #endregion

        #region Methods

        #region Main

        protected override void Awake()
        {
            // Parent is supposed to be a Layout Element
            base.Awake();

            // The first child must be the banner root that slides and is hidden or shown, and the
            // parent must carry the LayoutElement whose minHeight sizes the banner.
            bannerImgRoot = this.transform.GetChild(0).GetComponent<RectTransform>(); // The rectTransform of the the GO called Banner.
            parentLayoutElement = this.transform.parent.GetComponent<LayoutElement>();
            thisRectTransform = this.GetComponent<RectTransform>();
        }




        /// <summary>
        /// Reuses or creates the two images, resets the index and flag, reads the animation
        /// setting, collapses and hides the banner until the first show, then restarts MainLoop; it
        /// relies on the references cached in Awake.
        /// </summary>
        public void StartBannerSequence(List<PMMGAppInfo> pMMGAppInfo, RectTransform canvasRectTransform)
        {
            this.canvasRectTransform = canvasRectTransform;
            apps                     = pMMGAppInfo;

            CreateBannerObjects();
            // This goes through the setter; -1 is never at or above the count, so the next
            // increment lands on 0.
            currentBanner = -1;
            isWaitingForBannerToLoad = false;

            SetBannerFirstAnimation();
           
            parentLayoutElement.minHeight = 0f;
            bannerImgRoot.gameObject.SetActive(false);
            StartMainLoop();
        }




        /// <summary>
        /// Releases every loaded banner; the images keep their textures until the next
        /// StartBannerSequence clears them.
        /// </summary>
        public void StopBannerSequence()
        {
            if (mainLoop != null)
            {
                StopCoroutine(mainLoop);
            }
            ReleaseResources();
        }

        #endregion // Main

        #region Banner

        void StartMainLoop()
        {
            if (mainLoop != null)
            {
                StopCoroutine(mainLoop);
            }
            mainLoop = MainLoop();
            StartCoroutine(mainLoop);
        }

        /// <summary>
        /// Repeats cycles: fetch at most one banner, show or slide it in, then wait for the refresh
        /// time or a click. It loops until stopped.
        /// </summary>
        IEnumerator MainLoop()
        {
            while (true)
            {
                // With an empty queue no request is made, and the loop keeps cycling the banners
                // already loaded.
                if (apps.Count > 0)
                {
                    isWaitingForBannerToLoad = true;		
                    RequestBannerResource();

                    if (PMLogger.DEBUG)
                        PMLogger.Log("Start waiting for BANNER to load: " + isWaitingForBannerToLoad, PMLogLevel.LOW, this);

                    yield return new WaitWhile(()=>isWaitingForBannerToLoad);
                    if (PMLogger.DEBUG)
                        PMLogger.Log("Finished waiting for BANNER to load", PMLogLevel.LOW, this);
                    // Initial banner has finished downloading
                }
                settingBannerGraphic = true;
                SetBannerTexture();

                // SetBannerTexture may clear this flag itself or leave it to SlideInNextBanner,
                // which clears it after the animation.
                yield return new WaitWhile(()=>settingBannerGraphic);
                ShowBannerTexture();

                waitBeforeLoadNextBanner = WaitBeforeLoadNextBanner();
                yield return StartCoroutine(waitBeforeLoadNextBanner);
            }
        }

        void CreateBannerObjects()
        {
            // This function exists to make sure we don't create dozens of game objects each time MoreGames is opened
            if (bannerChildObjectsImages.Count == 2)
            {
                // This resets a root that a stopped sequence may have left mid-slide; clearing
                // image 0 makes SetBannerTexture treat the next banner as the first.
                bannerImgRoot.anchoredPosition = Vector2.zero;

                bannerChildObjectsImages[0].texture = null;
                bannerChildObjectsImages[1].texture = null;

                bannerChildObjectsImages[0].rectTransform.anchoredPosition = Vector2.zero;
                bannerChildObjectsImages[0].rectTransform.localScale = Vector3.one;

                bannerChildObjectsImages[1].rectTransform.anchoredPosition = Vector2.zero;
                bannerChildObjectsImages[1].rectTransform.localScale = Vector3.one;
            }
            else
            {
                // Create the two images we will shuffle between
                for (int i=0; i<2; i++)
                {
                    GameObject      bannerObject    = new GameObject("banner");
                    RectTransform   rectTransform   = bannerObject.AddComponent<RectTransform>();
                    rectTransform.SetParent(bannerImgRoot, false);
                    rectTransform.anchoredPosition  = Vector2.zero;
                    rectTransform.localScale        = Vector3.one;

                    LayoutElement   layout          = bannerObject.AddComponent<LayoutElement>();
                    layout.minWidth                 = thisRectTransform.rect.width;
                    layout.minHeight                = parentLayoutElement.minHeight;

                    RawImage        img             = bannerObject.AddComponent<RawImage>();
                    bannerChildObjectsImages.Add(img);
                }
            }

        }

        /// <summary>
        /// Keeps both images at this rect's width and the parent's current minHeight, so they
        /// follow the expand animation.
        /// </summary>
        void UpdateBannerSize()
        {
            foreach (RawImage tmpBanner in bannerChildObjectsImages)
            {
                LayoutElement tmpLayout = tmpBanner.GetComponent<LayoutElement>();

                tmpLayout.minWidth = thisRectTransform.rect.width;
                tmpLayout.minHeight = parentLayoutElement.minHeight;
            }
        }

        void RequestBannerResource()
        {
            // Forward remove apps alredy installed untill reach the end of the list (for cross promo)
            while (apps.Count > 0 && IsAppInstalled(apps[0].appId))
            {
                apps.RemoveAt(0);
            }

            // If we have run out of apps, we can't request any banners, so we apparently aren't waiting for any more, and we're done.
            if (apps.Count == 0)
            {
                if (PMLogger.DEBUG)
                    PMLogger.Log("Can't request next banner resource. All resources requested.", this);
                isWaitingForBannerToLoad = false;
                return;
            }

            // Request more banners 

            PMNewResourceManager.ResourceLoadedEvent        += OnBannerLoaded;
            PMNewResourceManager.FailToLoadResourceEvent    += OnBannerFailToLoad;

            // The app leaves the queue before loading, so a failed load is not retried.
            currentRequestedResource        = apps[0].iconInResources;
            currentRequestedBannerId        = apps[0].appId;
            apps.RemoveAt(0);
            PMNewResourceManager.LoadResource(currentRequestedResource, true);
        }

        /// <summary>
        /// Adds nothing, so MainLoop moves on and shows whatever is already queued.
        /// </summary>
        void OnBannerFailToLoad(string resourceId)
        {
            if (resourceId != currentRequestedResource)
            {
                return;
            }
            if (PMLogger.DEBUG)
                PMLogger.LogWarning("FAILED to load banner: " + resourceId, this);

            PMNewResourceManager.ResourceLoadedEvent     -= OnBannerLoaded;
            PMNewResourceManager.FailToLoadResourceEvent -= OnBannerFailToLoad;

            isWaitingForBannerToLoad = false;

            // We will not request the banner anymore, because the gameObject was removed.
            // We could think about ways of presenting other apps if this happens.
        }

        /// <summary>
        /// Appends the texture, resource id and app id at the same index, then releases MainLoop;
        /// the cast throws if the object is not a Texture2D.
        /// </summary>
        void OnBannerLoaded(UnityEngine.Object data, string resourceId)
        {
            if (resourceId != currentRequestedResource)
            {
                return;
            }
            PMNewResourceManager.ResourceLoadedEvent     -= OnBannerLoaded;
            PMNewResourceManager.FailToLoadResourceEvent -= OnBannerFailToLoad;

            Texture2D newTexture            = (Texture2D)data;

            if (PMLogger.DEBUG)
                PMLogger.Log("OnBannerLoaded: " + resourceId + ", size: " + newTexture.width + ", " + newTexture.height, this);

            bannerTextureSize.x = newTexture.width;
            bannerTextureSize.y = newTexture.height;

            registeredResources.Add(resourceId);
            bannersTexture.Add(newTexture);
            loadedBanners.Add(currentRequestedBannerId);

            isWaitingForBannerToLoad = false;
        }

        /// <summary>
        /// When nothing is drawn yet, the first banner goes straight into image 0. An empty queue
        /// changes nothing, and one banner with no apps left goes into both images. Otherwise a
        /// slide starts. Each direct path clears settingBannerGraphic; the slide path leaves that
        /// to the coroutine.
        /// </summary>
        void SetBannerTexture()
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("SetBannerTexture", PMLogLevel.LOW, this);
            UpdateBannerSize();

            if (bannerChildObjectsImages[0].texture == null && bannersTexture.Count > 0)
            {
                // If nothing is drawn, just draw first banner
                currentBanner++;
                bannerChildObjectsImages[0].texture = bannersTexture[currentBanner];
                _appId                              = loadedBanners[currentBanner];

                isSetUp = true;
                settingBannerGraphic = false;
            }
            else
            {
                currentBanner++;
                // Removing an entry shifts the next banner into the same index, so the loop
                // re-checks that index without advancing.
                while (bannersTexture.Count > 0 && currentBanner < bannersTexture.Count && IsAppInstalled(loadedBanners[currentBanner]))
                {
                    RemoveCurrentInstalledAppFromQueue(currentBanner);
                }

                if (bannersTexture.Count == 0)
                {
                    // No more textures to draw. Just let the last banner display.
                    if (PMLogger.DEBUG)
                        PMLogger.LogWarning("SetBannerTexture - NO MORE TEXTURES! Not changing texture.", this);
                    settingBannerGraphic = false;
                    return;
                }

                if (bannersTexture.Count == 1 && apps.Count == 0)
                {
                    // If no more apps to request, then just set the texture to both images
                    bannerChildObjectsImages[0].texture = bannersTexture[0];
                    bannerChildObjectsImages[1].texture = bannersTexture[0];
                    settingBannerGraphic = false;
                    return;
                }

                if (bannersTexture.Count > 0)
                {
                    // Banners are in the queue. Slide banner to next banner
                    StartCoroutine(SlideInNextBanner());
                }
            }
        }

        /// <summary>
        /// Loads image 1, moves the root left by its own width over 0.3 s of unscaled time (about
        /// 18 frames at 60 fps), then snaps the root back and copies the texture into image 0. At
        /// rest, image 0 always shows the current banner, and the slide still runs when timeScale
        /// is 0.
        /// </summary>
        IEnumerator SlideInNextBanner()
        {
            float   lerp    = 0f;
            Vector2 from    = bannerImgRoot.anchoredPosition;
            Vector2 to      = bannerImgRoot.anchoredPosition - new Vector2(bannerImgRoot.rect.width, 0f);
            bannerChildObjectsImages[1].texture = bannersTexture[currentBanner];
            _appId                              = loadedBanners[currentBanner];

            while (lerp < 1f)
            {
                // lerp can pass 1 on the last frame, but Vector2.Lerp clamps its factor, so the
                // root stops exactly at the target.
                lerp += Time.unscaledDeltaTime / 0.3f; // 300ms
                bannerImgRoot.anchoredPosition = Vector2.Lerp(from, to, lerp);
                yield return null;
            }
            bannerImgRoot.anchoredPosition = Vector2.zero;
            bannerChildObjectsImages[0].texture = bannerChildObjectsImages[1].texture;

            settingBannerGraphic = false;
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            // The click is flagged before the base handler logs the event and opens the store for
            // this banner's app.
            bannerClicked = true;
            base.OnSubmit(eventData);
        }

        /// <summary>
        /// The index must be within range.
        /// </summary>
        void RemoveCurrentInstalledAppFromQueue(int bannerIndex)
        {
            if (bannersTexture.Count > 0)
            {
                bannersTexture.RemoveAt(bannerIndex);
                loadedBanners.RemoveAt(bannerIndex);
                PMNewResourceManager.ReleaseResource(registeredResources[bannerIndex]);
                registeredResources.RemoveAt(bannerIndex);
            }
        }

        bool IsAppInstalled(string appId)
        {
            return PluginManager.AppIsInstalled(appId);
        }
		
        /// <summary>
        /// The apps queue is left as it is.
        /// </summary>
        void ReleaseResources()
        {
            bannersTexture.Clear();
            loadedBanners.Clear();

            if (registeredResources != null && registeredResources.Count > 0)
            {
                foreach (string id in registeredResources)
                {
                    PMNewResourceManager.ReleaseResource(id);
                }
            }
            registeredResources.Clear();
            isBannerCollapsed = true;
        }

        /// <summary>
        /// Logs an impression and reveals the root. The first show of a sequence animates the
        /// height open when animation is enabled. Later shows set the height directly unless the
        /// expansion is still running. With animation disabled, the height is always set directly.
        /// </summary>
        void ShowBannerTexture()
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("ShowBannerTexture - texture size: " + bannerTextureSize + ". Rect size: " + thisRectTransform.rect.size, PMLogLevel.NORMAL, this);

			if (!string.IsNullOrEmpty(appId))
			{
				PMActivityTracker.TrackAppImpression(appId, PMImpressionType.more_games_banner);
			}

            bannerImgRoot.gameObject.SetActive(true);

            bannerTargetHeight = CalculateBannerTargetHeight();

            if (PMLogger.DEBUG)
                PMLogger.Log("Target height: " + bannerTargetHeight, this);

            if (enableBannerStartAnimation)
            {
                if (isBannerCollapsed)
                {
                    StartCoroutine(AnimateExpandBanner());
                }
                else
                {
                    if (!animatingBanner)
                    {
                        parentLayoutElement.minHeight = bannerTargetHeight;
                    }
                }
                isBannerCollapsed = false;
            }
            else
            {
                // Do not animate banner  
                parentLayoutElement.minHeight = bannerTargetHeight;
            }

            UpdateBannerSize();
        }

        /// <summary>
        /// Keeps the texture's aspect ratio: a 1024×256 texture in a 512-wide rect gives 256 × 0.5
        /// = 128. When either width is zero, portrait returns the raw texture height. Landscape
        /// returns a third of the larger of the canvas height and Screen.height, for example 1080 /
        /// 3 = 360.
        /// </summary>
        public float CalculateBannerTargetHeight()
        {
            if (thisRectTransform.rect.width != 0 && bannerTextureSize.x != 0)
            {
                return bannerTextureSize.y * (thisRectTransform.rect.width / bannerTextureSize.x);
            }
            else
            {
                if (!PMUtils.IsLandscape)
                {
                    return bannerTextureSize.y;
                }
                else
                {
                    if (canvasRectTransform.rect.height > Screen.height)
                    {
                        return canvasRectTransform.rect.height / 3f;
                    }
                    else
                    {
                        return Screen.height / 3f;
                    }
                }
            }
        }

        /// <summary>
        /// A value of "true" in any letter case enables the expand animation, and any other
        /// non-empty value disables it. An empty value keeps the previous setting, which is true at
        /// first because the field is never reset here.
        /// </summary>
        private void SetBannerFirstAnimation()
        {
            string paramValue = PluginManager.GetParameter("PM_MG_FIRST_BANNER_ANIM");
            if (!string.IsNullOrEmpty(paramValue))
            {
                if (string.Equals("TRUE", paramValue, StringComparison.OrdinalIgnoreCase))
                {
                    enableBannerStartAnimation = true;
                }
                else
                {
                    enableBannerStartAnimation = false;
                }
            }
        }

        /// <summary>
        /// Waits in real time, unaffected by timeScale. The click flag is checked before each yield
        /// and then cleared, so one click ends one wait, and a click made earlier ends the next
        /// wait at once.
        /// </summary>
        IEnumerator WaitBeforeLoadNextBanner()
        {
            float bannerAppThreshold = bannerRefreshRate;
            float startWaitTime      = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup - startWaitTime < bannerAppThreshold)
            {
                if (bannerClicked)
                {
                    bannerClicked = false;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Grows the height from 0 by target / frames at each end of frame and clamps the last
        /// step: a target of 200 over 5 frames goes 40, 80, …, 200. A target of 0 or less, or zero
        /// frames, skips the loop and lands on the final assignment.
        /// </summary>
        IEnumerator AnimateExpandBanner()
        {
            if (PMLogger.DEBUG)
                PMLogger.Log("AnimateExpandBanner", PMLogLevel.LOW, this);
            animatingBanner = true;
            if (bannerExpandAnimFrames > 0)
            {
                parentLayoutElement.minHeight = 0;
                while (parentLayoutElement.minHeight < bannerTargetHeight)
                {
                    parentLayoutElement.minHeight += bannerTargetHeight / bannerExpandAnimFrames;
                    if (parentLayoutElement.minHeight > bannerTargetHeight)
                    {
                        parentLayoutElement.minHeight = bannerTargetHeight;
                    }
                    UpdateBannerSize();
                    yield return new WaitForEndOfFrame();
                }
            }
            if (parentLayoutElement.minHeight != bannerTargetHeight)
            {
                parentLayoutElement.minHeight = bannerTargetHeight;
            }

            UpdateBannerSize();
            animatingBanner = false;
        }

        #endregion // Banner

        #endregion // Methods

    }
}
