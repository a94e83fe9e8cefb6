/*
 * Shows one app in the More Games list with its title, rating stars, installed or not-installed
 * frame, and icon texture. SetAndLoad fills these in, records an impression, and requests the icon
 * through the resource manager's static events, which AppBanner also uses. The matching callback
 * detaches both handlers and reports to the window manager singleton as loaded or failed. Awake
 * must run first, because it finds the frame children that SetAndLoad toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using PM.Utils;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PM.MoreGames
{
    public class AppIcon : AppButton
    {
        #region Local variables
        public RawImage icon;
        public Image shadow;
        public Text appName;
        public Text price;
        public List<Image> stars = new List<Image>();

		public string AppId { get { return _appid; } }

        private string _appid;
        private string currentRequestetdResource;

        public GameObject HasApp, DontHaveApp;
        private GameObject appFrame;

        #endregion //Local variables


        #region Constants

        public static readonly float _focusedShadowAlpha = 0.5f;
        #endregion //Constants

		protected override string appId
		{
			get
			{
                return _appid;
            }
		}

        #region Overrides
        public override void OnUpdateSelected(BaseEventData eventData)
        {
            base.OnUpdateSelected(eventData);
        }

        protected override void Awake()
        {
            base.Awake();
            if (shadow != null)
                shadow.CrossFadeAlpha(0f, 0.01f, true);

            // Expects a first child holding HasApp and DontHaveApp; this overwrites the public
            // fields.
            appFrame = transform.GetChild(0).gameObject;
            HasApp = appFrame.transform.Find("HasApp").gameObject;
            DontHaveApp = appFrame.transform.Find("DontHaveApp").gameObject;


        }
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            transform.localScale = Vector3.one;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
		}
        #endregion //Overrides

		/// <summary>
		/// This toggles only the frame child, not this GameObject.
		/// </summary>
		public void SetActive(bool active)
		{
			appFrame.SetActive(active);
		}

        #region Public Functions

        public void SetAndLoad(PMMGAppInfo pMMGAppInfo)
        {
			if (pMMGAppInfo == null)
				return;
				
			_appid = pMMGAppInfo.appId;
            appName.text = pMMGAppInfo.title;

            if (!PluginManager.AppIsInstalled(_appid))
            {
                DontHaveApp.SetActive(true);
                HasApp.SetActive(false);
            }
            else
            {
                HasApp.SetActive(true);
                DontHaveApp.SetActive(false);
            }

			PMActivityTracker.TrackAppImpression(_appid, PMImpressionType.more_games_icon);

            setStars(pMMGAppInfo.rating);

			RequestIconResource(pMMGAppInfo.iconInResources);

        }

        public bool IsAppInstalled()
        {
            return PluginManager.AppIsInstalled(_appid);
        }

        public void SetInstalledAppGraphics()
        {
            if (!IsAppInstalled())
            {
                DontHaveApp.SetActive(true);
                HasApp.SetActive(false);
            }
            else
            {
                HasApp.SetActive(true);
                DontHaveApp.SetActive(false);
            }
        }

		/// <summary>
		/// Reports itself to the window manager as failed, then destroys itself; OnDestroy detaches
		/// the resource handlers.
		/// </summary>
		public void AppWasInstalled(bool updateButton)
		{
            ValvitixMoreGamesWindowManager.Instance.AppIconFailed(this);
			GameObject.Destroy(gameObject);
		}
        #endregion //Public Functions

		/// <summary>
		/// Only the images at child index i+5 of Stars for stars above the rating change. A rating
		/// of 3.4 leaves stars 0–2 alone and gives star 3 a fill of 0.4. Star 4 gets 3.4 − 4 =
		/// −0.6, which Image.fillAmount clamps to 0. A rating of 0 or less hides all the stars.
		/// </summary>
		void setStars(float rating)
		{
			//Rating to Stars

			Transform starsRoot = gameObject.transform.GetChild(0).Find("Stars");

			if (rating <= 0)
			{
				starsRoot.gameObject.SetActive(false);
				return;
			}

			for (int i = 0; i < 5; i++)
			{
				if (rating < i + 1)
				{
					Image star = starsRoot.GetChild(i+5).GetComponent<Image>();
					if (i - rating >= 1)
					{
						star.fillAmount = 0;
					}
					else
					{
						star.fillAmount = rating - i;
					}
				}
			}
		}

        #region Texture Resources

        /// <summary>
        /// The handlers are attached for each request and removed by whichever callback matches
        /// currentRequestetdResource.
        /// </summary>
        void RequestIconResource(string iconInResources)
        {
            currentRequestetdResource = iconInResources;
            PMNewResourceManager.ResourceLoadedEvent += OnIconLoaded;
            PMNewResourceManager.FailToLoadResourceEvent += OnIconFailed;
            PMNewResourceManager.LoadResource(currentRequestetdResource, true);
        }

        /// <summary>
        /// Reports to the window manager only when an icon image is assigned; this assumes the
        /// object is a Texture2D.
        /// </summary>
        void OnIconLoaded(Object data, string resourceId)
        {
            if (resourceId != currentRequestetdResource)
            {
                return;
            }
            PMNewResourceManager.ResourceLoadedEvent -= OnIconLoaded;
            PMNewResourceManager.FailToLoadResourceEvent -= OnIconFailed;

            if (PMLogger.DEBUG)
                PMLogger.Log("Loaded: " + resourceId, this);

            if (icon != null)
            {
                icon.texture = (Texture2D)data;
                icon.enabled = true;
                ValvitixMoreGamesWindowManager.Instance.AppIconLoaded(this);	
            }
        }

        void OnIconFailed(string resourceId)
        {
            if (resourceId != currentRequestetdResource)
            {
                return;
            }
            PMNewResourceManager.ResourceLoadedEvent -= OnIconLoaded;
            PMNewResourceManager.FailToLoadResourceEvent -= OnIconFailed;
            if (PMLogger.DEBUG)
                PMLogger.Log("Failed to load: " + resourceId, this);
            ValvitixMoreGamesWindowManager.Instance.AppIconFailed(this);
        }

        /// <summary>
        /// Detaches both handlers in case the icon is destroyed while a request is pending.
        /// </summary>
        protected override void OnDestroy()
        {
            PMNewResourceManager.ResourceLoadedEvent     -= OnIconLoaded;
            PMNewResourceManager.FailToLoadResourceEvent -= OnIconFailed;
        }
        #endregion
    }
}
