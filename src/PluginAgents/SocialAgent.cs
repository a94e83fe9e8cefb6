/*
 * Wraps sharing, store rating and Facebook/Twitter page opening behind static calls on one private
 * instance, and pays one-time in-game currency rewards for rating, liking and following. Init must
 * run first, because it subscribes to the host's pause events and the plugin's rating-success
 * event. Opening a social page sets a wait flag and a timestamp, then launches a URL. When the app
 * resumes more than five seconds later, checkFBAndTwitter counts the trip as a like or follow and
 * pays the remotely configured reward, storing a flag in remote prefs so it is paid once. Static
 * events let other code react to sharing, liking and following.
 */
using System.Collections;
using ParkingGame;
using UnityEngine;

namespace PluginAgents
{
    public class SocialAgent
    {
        /// <summary>
        /// Eager singleton behind every static entry point; the fields below are state shared
        /// between the coroutines and the pause handler.
        /// </summary>
        private static readonly SocialAgent instance = new SocialAgent();
        private const string twitterAppUrl = "twitter://user?id=TWITTER_USER_ID";
        private const string twitterPageUrl = "https://twitter.com/intent/follow?screen_name=examplestudio";
        private const string facebookAppId = "FACEBOOK_PAGE_ID";
        private const string facebookPageUrl = "https://www.facebook.com/Example-Studio-FACEBOOK_PAGE_ID";

        /// <summary>
        /// The wait flags mark that a social page was opened and the next resume should be judged;
        /// leftApp records that a pause happened, so the coroutines can skip their web fallback.
        /// </summary>
        private bool waitForLike;
        private bool waitForFollow;
        private bool leftApp;
        /// <summary>
        /// Real-time stamp of the latest URL launch, compared with the resume time in
        /// checkFBAndTwitter.
        /// </summary>
        private float waitForLikeFollowTime;

        /// <summary>
        /// Handles to running coroutines, so a repeated open or a pause can stop the previous one.
        /// </summary>
        private IEnumerator openFacebook;
        private IEnumerator openTwitter;

        /// <summary>
        /// Prefix joined with the appId to build the store link in the share items.
        /// </summary>
        readonly string appstoreURL = "market://details?id=";

        public SocialAgent()
        {
        }

        /// <summary>
        /// Needed before pause-based reward detection can work; each call adds another subscription
        /// to both events.
        /// </summary>
        public static void Init()
        {
            instance.init();
        }

        private void init()
        {
            CoroutineHost.ApplicationPause += OnApplicationPause;
            PluginManager.RateThisAppSuccessEvent += RateThisAppSuccess;
        }

        /// <summary>
        /// Shares the app on social media.
        /// </summary>
        public static void OpenSharePanel(Vector3 buttonPosition = new Vector3())
        {
            instance.openSharePanel(buttonPosition);
        }

        /// <summary>
        /// With an appId the share items are the message plus the store link, otherwise only the
        /// message. If a camera exists, the world position is projected to a screen point and
        /// passed to the panel. OpeningSharePanel fires after the request in either case.
        /// </summary>
        private void openSharePanel(Vector3 buttonPosition)
        {
            string appId = PluginManager.GetLocalParameter("appId");
            string[] items;
            if (!string.IsNullOrEmpty(appId))
                items = new string[2] {MiscTexts.socialShareMessage, appstoreURL + appId};
            else
                items = new string[1] {MiscTexts.socialShareMessage};
            if (DragObserver.Instance.Cam != null)
            {
                Vector2 buttonScreenPosition =
                    DragObserver.Instance.Cam.WorldToScreenPoint(buttonPosition);
                PluginManager.OpenSharePanel(items, MiscTexts.socialMailTitle, buttonScreenPosition);
            }
            else
                PluginManager.OpenSharePanel(items, MiscTexts.socialMailTitle);
            OnOpeningSharePanel();
        }

        /// <summary>
        /// Opens the app's store page for rating.
        /// </summary>
        public static void RateThisApp()
        {
            instance.rateThisApp();
        }

        private void rateThisApp()
        {
            PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
        }

        /// <summary>
        /// A nonzero stored value means the rating reward was already paid.
        /// </summary>
        private bool RateThisAppRewardReceived()
        {
            return RemotePrefsAgent.GetInt(PrefNamesInt.RateMeCompleted.ToString(), 0) != 0;
        }

        /// <summary>
        /// Returns early if the reward was already paid or the device is offline. A remote reward
        /// of zero or less leaves the flag unset, so a later success can still pay once the value
        /// becomes positive.
        /// </summary>
        private void RateThisAppSuccess()
        {
            if (RateThisAppRewardReceived())
                return;
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            var rewardAmount = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.REWARD_RATE_ME, 0);
            if (rewardAmount > 0)
            {
                // Example: with 100 currency and a reward of 50 the count becomes 150, and the
                // flag then blocks further payouts.
                IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount + rewardAmount);
                RemotePrefsAgent.SetInt(PrefNamesInt.RateMeCompleted.ToString(), 1);
            }
        }

        /// <summary>
        /// Opens the Facebook page.
        /// </summary>
        public static void LikeFacebook()
        {
            instance.OpenFacebook();
        }

        /// <summary>
        /// Opens the Twitter page.
        /// </summary>
        public static void FollowTwitter()
        {
            instance.OpenTwitter();
        }

        /// <summary>
        /// Stopping the earlier coroutine first keeps only one open attempt running, so two quick
        /// taps do not queue two fallbacks.
        /// </summary>
        public void OpenFacebook()
        {
            if (openFacebook != null)
                CoroutineHost.StopHostedCoroutine(openFacebook);
            openFacebook = OpenFacebookPage();
            CoroutineHost.HostCoroutine(openFacebook);
        }

        public void OpenTwitter()
        {
            if (openTwitter != null)
                CoroutineHost.StopHostedCoroutine(openTwitter);
            openTwitter = OpenTwitterPage();
            CoroutineHost.HostCoroutine(openTwitter);
        }

        public static bool IsTwitterFollowed()
        {
            return RemotePrefsAgent.GetInt(PrefNamesInt.IsTwitterFollowed.ToString(), 0) != 0;
        }

        public static bool IsTwitterBribeEnabled()
        {
            var rewardAmount = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.REWARD_TWITTER, 0);
            return rewardAmount > 0;
        }

        /// <summary>
        /// Pays only when not yet followed, online and with a positive remote reward, then stores
        /// the flag and raises TwitterFollowed.
        /// </summary>
        private void Follow()
        {
            if (IsTwitterFollowed())
                return;
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            var rewardAmount = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.REWARD_TWITTER, 0);
            if (rewardAmount > 0)
            {
                IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount +
                                                           rewardAmount);
                RemotePrefsAgent.SetInt(PrefNamesInt.IsTwitterFollowed.ToString(), 1);
                OnTwitterFollowed();
            }
        }

        /// <summary>
        /// Tries the app link first. If a pause set leftApp within 0.5 seconds, the app link worked
        /// and nothing more is done. Otherwise it opens the web follow page and restarts the
        /// timestamp, so the five-second window counts from that launch.
        /// </summary>
        IEnumerator OpenTwitterPage()
        {
            leftApp = false;
            waitForFollow = true;

            waitForLikeFollowTime = Time.realtimeSinceStartup;
            Application.OpenURL(twitterAppUrl);

            yield return CoroutineHost.HostCoroutine(Util.WaitForSecondsRealTime(0.5f));
            if (leftApp)
                leftApp = false;
            else
            {
                waitForFollow = true;
                waitForLikeFollowTime = Time.realtimeSinceStartup;
                Application.OpenURL(twitterPageUrl);
            }
        }

        IEnumerator OpenFacebookPage()
        {
            var useSafariForFacebook =
                PluginManagerUtil.GetRemoteParamBool("PM_FB_LIKE_SAFARI", true);
            if (useSafariForFacebook)
            {
                waitForLike = true;
                waitForLikeFollowTime = Time.realtimeSinceStartup;
                // Adds a "?ref=0" query to the web page address.
                Application.OpenURL(string.Format("{0}?ref=0", facebookPageUrl));
                yield return new WaitForFixedUpdate();
            }
            else
            {
                leftApp = false;
                waitForLike = true;
                waitForLikeFollowTime = Time.realtimeSinceStartup;
                Application.OpenURL(string.Format("fb://page/{0}", facebookAppId));

                yield return CoroutineHost.HostCoroutine(Util.WaitForSecondsRealTime(0.5f));
                if (leftApp)
                    leftApp = false;
                else
                {
                    waitForLike = true;
                    waitForLikeFollowTime = Time.realtimeSinceStartup;
                    Application.OpenURL(facebookPageUrl);
                }
            }

            yield return new WaitForFixedUpdate();
        }

        public static bool IsFacebookLiked()
        {
            return RemotePrefsAgent.GetInt(PrefNamesInt.IsFacebookLiked.ToString(), 0) != 0;
        }

        public static bool IsFacebookBribeEnabled()
        {
            int rewardAmount =
                PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.REWARD_FACEBOOK, 0);
            return rewardAmount > 0;
        }

        private void Like()
        {
            if (IsFacebookLiked())
                return;
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return;

            var rewardAmount = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.REWARD_FACEBOOK, 0);
            if (rewardAmount > 0)
            {
                IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount +
                                                           rewardAmount);
                RemotePrefsAgent.SetInt(PrefNamesInt.IsFacebookLiked.ToString(), 1);
                OnFacebookLiked();
            }
        }

        /// <summary>
        /// Judges a pending reward first, then stops the open coroutines, so a fallback URL is not
        /// launched after the user has already left the app.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            checkFBAndTwitter(pause);
            if (openTwitter != null)
                CoroutineHost.StopHostedCoroutine(openTwitter);
            if (openFacebook != null)
                CoroutineHost.StopHostedCoroutine(openFacebook);
        }

        /// <summary>
        /// A pause only sets leftApp. A resume while a flag is set pays only if more than five
        /// seconds passed since the launch, with Like taking priority over Follow. Both flags then
        /// clear, so one trip gets one check. Example: launch at 10 s and resume at 14 s gives 15
        /// &lt; 14 false, so nothing is paid; a resume at 16 s pays.
        /// </summary>
        private void checkFBAndTwitter(bool pause)
        {
            if (pause)
                leftApp = true;

            if (waitForLike || waitForFollow)
            {
                if (!pause)
                {
                    // Also set on resume, so a coroutine still waiting on its 0.5-second check
                    // skips the fallback.
                    leftApp = true;
                    // If returning is too close to leaving the app, it's not gonna count as a "Like"
                    if (waitForLikeFollowTime + 5f < Time.realtimeSinceStartup)
                    {
                        if (waitForLike)
                            Like();
                        else if (waitForFollow)
                            Follow();
                    }
                    waitForLike = false;
                    waitForFollow = false;
                }
            }
        }

        /// <summary>
        /// Raised after every share request, whether or not a camera was found.
        /// </summary>
        public static event System.Action OpeningSharePanel;

        private void OnOpeningSharePanel()
        {
            if (OpeningSharePanel != null) OpeningSharePanel();
        }

        public static event System.Action OpeningRateThisApp;

        private void OnOpeningRateThisApp()
        {
            if (OpeningRateThisApp != null) OpeningRateThisApp();
        }

        /// <summary>
        /// Raised only when the follow reward is actually paid.
        /// </summary>
        public static event System.Action TwitterFollowed;

        private void OnTwitterFollowed()
        {
            if (TwitterFollowed != null) TwitterFollowed();
        }

        /// <summary>
        /// Raised only when the like reward is actually paid.
        /// </summary>
        public static event System.Action FacebookLiked;

        private void OnFacebookLiked()
        {
            if (FacebookLiked != null) FacebookLiked();
        }
    }
}
