/*
 * Provides a static facade, backed by a lazily created singleton MonoBehaviour, over one
 * IPlatformPluginManager that does the actual ad, store, social, analytics, cloud-save and
 * notification work. The first read of Instance runs StartPluginManager. That method adopts a
 * PluginManager found in the scene or builds one under a persistent root object, attaches an
 * EditorPluginManager as the platform manager, subscribes its On* handlers to that manager's
 * events and then initializes it. Platform callbacks arrive through those handlers and are
 * re-raised as this class's static events. Most public static methods check Instance, return a
 * fixed default when there is none, and otherwise forward to the platform manager, usually through
 * a private instance method. Once any PluginManager is destroyed, Instance stays null for the rest
 * of the run.
 */
using UnityEngine;

using PM.Utils;

using System;
using System.Collections;
using System.Collections.Generic;

using P31;

using Polenter.Serialization;

public class PluginManager : MonoBehaviour
{
	/// <summary>
	/// Set only in StartPluginManager, for a created manager and for one adopted from the scene.
	/// The private helpers use it without checking.
	/// </summary>
	private IPlatformPluginManager platformPluginManager;

	/// <summary>
	/// Holds a deep-link payload that arrived while FacebookDeepLinkingEvent had no subscribers.
	/// OnFacebookDeepLinking writes it, and the public property below hands it out once.
	/// </summary>
	private static string _FacebookDeepLinkingMessage = string.Empty;

	/// <summary>
	/// Read-once property: the getter returns the stored payload and resets it to empty. A payload
	/// "abc" is returned by the first read, and every later read returns an empty string until a
	/// new payload is stored.
	/// </summary>
	public static string FacebookDeepLinkingMessage
	{
		get
		{
			string message = _FacebookDeepLinkingMessage;
			// Clearing after the copy is what makes a second read empty. Moving this above the
			// copy would make every read return an empty string.
			_FacebookDeepLinkingMessage = string.Empty;
			return message;
		}
		set
        {
			// Overwrites any payload that has not been read yet, so only the latest one survives.
			_FacebookDeepLinkingMessage = value;
        }
	}


	#region Singleton
	/// <summary>
	/// Set by OnDestroy and never reset here. Once any PluginManager is destroyed, Instance returns
	/// null and StartPluginManager returns early for the rest of the run, so the manager is never
	/// rebuilt.
	/// </summary>
	private static bool wasDestroyed = false;

	/// <summary>
	/// Backing field for the singleton. StartPluginManager fills it either with a PluginManager
	/// adopted from the scene or with a newly created one.
	/// </summary>
	private static PluginManager instance = null;
	/// <summary>
	/// Lazily creates the manager: the first read with no instance runs StartPluginManager. Calling
	/// almost any facade method can therefore build GameObjects and initialize the platform manager
	/// as a side effect.
	/// </summary>
	public static PluginManager Instance
	{
		get 
		{
			// Checked before the null test, so reading Instance after destruction yields null
			// instead of rebuilding a fresh manager.
			if (wasDestroyed)
			{
				return null;
			}

			if (instance == null)
			{
				// StartPluginManager assigns instance synchronously, so the return below hands
				// back the object it just adopted or created.
				StartPluginManager();
			}

			return instance;
		}
	}
	#endregion

	#region Actions

	#region OnStartWithShortcutItem
	public static event PMActionString StartWithShortcutItemEvent;
	
	/// <summary>
	/// Most On* methods in this class follow one pattern. StartPluginManager subscribes them to the
	/// matching platform-manager event, and they re-raise the static event only when it has at
	/// least one subscriber. A callback nobody listens to is therefore dropped;
	/// OnFacebookDeepLinking is the exception.
	/// </summary>
	protected static void OnStartWithShortcutItem (string shortcutItem)
	{
		if (StartWithShortcutItemEvent != null)
		{
			StartWithShortcutItemEvent (shortcutItem);
		}
	}
	#endregion
	
	#region OnPluginManagerIsReady
	public static event PMAction PluginManagerIsReadyEvent;
	
	protected static void OnPluginManagerIsReady ()
	{
		if (PluginManagerIsReadyEvent != null)
		{
			PluginManagerIsReadyEvent ();
		}
	}
	#endregion

	#region OnPluginManagerMakePause
	public static event AdAction PluginManagerMakePauseEvent;
	
	protected static void OnPluginManagerMakePause ()
	{
		if (PluginManagerMakePauseEvent != null)
		{
			PluginManagerMakePauseEvent ();
		}
	}
	#endregion

	#region OnBackFromBackground
	/// <summary>
	/// Persisted flag kept in PlayerPrefs under PM_BACKGROUND_AD_ACTIVE. It does not touch
	/// Instance, so it can be read or written before any manager exists.
	/// </summary>
	public static bool IsBackgroundAdActive
	{
		get
		{
			// Defaults to 1 when the key was never written, so a fresh install reports true.
			int isBackgroundAdActive = PlayerPrefs.GetInt("PM_BACKGROUND_AD_ACTIVE", 1);

			// Only the exact stored value 1 counts as true. Any other integer, such as 2, reads as
			// false.
			return isBackgroundAdActive == 1 ? true : false;
		}
		set
		{
			// Writes 1 or 0 so that the getter's comparison with 1 round-trips the boolean.
			if (value == true)
			{
				PlayerPrefs.SetInt("PM_BACKGROUND_AD_ACTIVE", 1);
			}
			else
			{
				PlayerPrefs.SetInt("PM_BACKGROUND_AD_ACTIVE", 0);
			}
		}
	}

	public static event PMAction BackFromBackgroundEvent;

	/// <summary>
	/// Lets game code raise BackFromBackgroundEvent itself, through the same path the platform
	/// manager's callback takes. It does not read Instance, so it never creates the manager.
	/// </summary>
	public static void TriggerBackFromBackground()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("Trigger BackFromBackgroundEvent");
		}
		OnBackFromBackground();
	}

	protected static void OnBackFromBackground ()
	{
		if (BackFromBackgroundEvent != null)
		{
			BackFromBackgroundEvent ();
		}
	}
	#endregion

	#region OnCheckAppsInstalled
	public static event PMActionStrings CheckAppsInstalledEvent;

	/// <summary>
	/// The array reference from the platform manager is passed on as is. Every subscriber receives
	/// the same array instance.
	/// </summary>
	protected static void OnCheckAppsInstalled (string[] appIds)
	{
		if (CheckAppsInstalledEvent != null)
		{
			CheckAppsInstalledEvent (appIds);
		}
	}
	#endregion

	#region OnAdAction
	#region EndOfAdEvent
	public static event PMAction EndOfAdEvent;

	/// <summary>
	/// Logs only when PMLogger.DEBUG is set, and the log is written even when nobody is subscribed
	/// to EndOfAdEvent.
	/// </summary>
	protected static void OnEndOfAd ()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PM OnEndOfAd");
		}
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent ();
		}
	}
	#endregion
	
	#region AdFailEvent
	public static event PMAction AdFailEvent;

	protected static void OnAdFail ()
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("PM OnAdFail");
		}
		if (AdFailEvent != null)
		{
			AdFailEvent ();
		}
	}
	#endregion
	#endregion
	#region OnInterstitialAction
	#region InterstitialWillShowEvent
	public static event PMAction InterstitialWillShowEvent;
	
	protected static void OnInterstitialWillShow ()
	{
		if (InterstitialWillShowEvent != null)
		{
			InterstitialWillShowEvent ();
		}
	}
	#endregion
	#region InterstitialDisplayedEvent
	/// <summary>
	/// The provider string comes straight from the platform manager's event. This class neither
	/// checks nor normalizes it, and the same holds for the other provider-carrying ad events
	/// below.
	/// </summary>
	public static event PMActionString InterstitialDisplayedEvent;
	
	protected static void OnInterstitialDisplayed (string provider)
	{
		if (InterstitialDisplayedEvent != null)
		{
			InterstitialDisplayedEvent (provider);
		}
	}
	#endregion
	#region InterstitialClickedEvent
	public static event PMActionString InterstitialClickedEvent;
	
	protected static void OnInterstitialClicked (string provider)
	{
		if (InterstitialClickedEvent != null)
		{
			InterstitialClickedEvent (provider);
		}
	}
	#endregion
	#region VideoDisplayedEvent
	public static event PMActionString VideoDisplayedEvent;
	
	protected static void OnVideoDisplayed (string provider)
	{
		if (VideoDisplayedEvent != null)
		{
			VideoDisplayedEvent (provider);
		}
	}
	#endregion
	#region VideoClickedEvent
	public static event PMActionString VideoClickedEvent;
	
	protected static void OnVideoClicked (string provider)
	{
		if (VideoClickedEvent != null)
		{
			VideoClickedEvent (provider);
		}
	}
	#endregion
	#region InterstitialRequestedEvent
	public static event PMActionString InterstitialRequestedEvent;
	
	protected static void OnInterstitialRequested (string provider)
	{
		if (InterstitialRequestedEvent != null)
		{
			InterstitialRequestedEvent (provider);
		}
	}
	#endregion
	#region VideoRequestedEvent
	public static event PMActionString VideoRequestedEvent;
	
	protected static void OnVideoRequested (string provider)
	{
		if (VideoRequestedEvent != null)
		{
			VideoRequestedEvent (provider);
		}
	}
	#endregion
	#region InterstitialAvailableEvent
	public static event PMActionString InterstitialAvailableEvent;
	
	protected static void OnInterstitialAvailable (string provider)
	{
		if (InterstitialAvailableEvent != null)
		{
			InterstitialAvailableEvent (provider);
		}
	}
	#endregion
	#region VideoAvailableEvent
	public static event PMActionString VideoAvailableEvent;
	
	protected static void OnVideoAvailable (string provider)
	{
		if (VideoAvailableEvent != null)
		{
			VideoAvailableEvent (provider);
		}
	}
	#endregion
	#endregion
	#region OnVideoActions
	#region VideoWatchedWithSuccessEvent
	/// <summary>
	/// Carries the integer the platform manager reports for a successfully watched video, forwarded
	/// unchanged, including zero.
	/// </summary>
	public static event PMActionInt VideoWatchedWithSuccessEvent;
	
	protected static void OnVideoWatchedSuccess (int points)
	{
		if (VideoWatchedWithSuccessEvent != null)
		{
			VideoWatchedWithSuccessEvent (points);
		}
	}
	#endregion
	
	#region FailWhileWathchingVideoEvent
	public static event PMAction FailWhileWathchingVideoEvent;
	
	protected static void OnFailWhileWathchingVideo ()
	{
		if (FailWhileWathchingVideoEvent != null)
		{
			FailWhileWathchingVideoEvent ();
		}
	}
	#endregion

	#region VideoWatchingCancelledEvent
	public static event PMAction VideoWatchingCancelledEvent;

	protected static void OnVideoWatchingCancelled()
	{
		if (VideoWatchingCancelledEvent != null)
		{
			VideoWatchingCancelledEvent ();
		}
	}
	#endregion
	#endregion
	#region OnOfferWallActions

	#region FailWhileShowingOfferWallEvent
	public static event PMAction FailWhileShowingOfferWallEvent;
	
	protected static void OnFailWhileShowingOfferWall ()
	{
		if (FailWhileShowingOfferWallEvent != null)
		{
			FailWhileShowingOfferWallEvent ();
		}
	}
	#endregion
	
	#region EarnPointsByOfferWallEvent
	public static event PMActionInt EarnPointsByOfferWallEvent;
	
	protected static void OnEarnPointsByOfferWall (int points)
	{
		if (EarnPointsByOfferWallEvent != null)
		{
			EarnPointsByOfferWallEvent (points);
		}
	}
	#endregion
	
	#region GetOfferWallPointsEvent
	/// <summary>
	/// Reports an integer together with a tag string, both passed through unchanged from the
	/// platform manager.
	/// </summary>
	public static event PMAction<int, string> GetOfferWallPointsEvent;
	
	protected static void OnGetOfferWallPoints (int points, string tag)
	{
		if (GetOfferWallPointsEvent != null)
		{
			GetOfferWallPointsEvent (points, tag);
		}
	}
	#endregion
	
	#region GetAllOfferWallPointsEvent
	public static event PMActionInt GetAllOfferWallPointsEvent;
	
	protected static void OnGetAllOfferWallPoints (int points)
	{
		if (GetAllOfferWallPointsEvent != null)
		{
			GetAllOfferWallPointsEvent (points);
		}
	}
	#endregion
	
	#region FailToGetOfferWallPointsEvent
	public static event PMAction FailToGetOfferWallPointsEvent;
	
	protected static void OnFailToGetOfferWallPoints ()
	{
		if (FailToGetOfferWallPointsEvent != null)
		{
			FailToGetOfferWallPointsEvent ();
		}
	}
	#endregion

	#endregion
	#region OnScreenAdActions

	#region DisableAllTouchesEvent
	public static event PMAction DisableAllTouchesEvent;
	
	protected static void OnDisableAllTouches ()
	{
		if (DisableAllTouchesEvent != null)
		{
			DisableAllTouchesEvent ();
		}
	}
	#endregion
	#region EnableAllTouchesEvent
	public static event PMAction EnableAllTouchesEvent;
	
	protected static void OnEnableAllTouches ()
	{
		if (EnableAllTouchesEvent != null)
		{
			EnableAllTouchesEvent ();
		}
	}
	#endregion

	#endregion
	#region OnGameCenterActions

	#region LoginInGCSuccessfullEvent
	public static event PMAction LoginInGCSuccessfullEvent;

	/// <summary>
	/// Reads Unity's Social.localUser directly instead of going through the platform manager. It
	/// works without Instance and does not trigger lazy creation.
	/// </summary>
	public static string GetGameCenterID()
	{
		return Social.localUser.id;
	}

	protected static void OnLoginInGCSuccessfull ()
	{
		if (LoginInGCSuccessfullEvent != null)
		{
			LoginInGCSuccessfullEvent ();
		}

		// Written with Debug.Log regardless of PMLogger.DEBUG, and only after all subscribers have
		// run.
		Debug.Log("==== PM Game Center Player ID: " + Social.localUser.id);
	}
	#endregion
	
	#region LoginInGCFailEvent
	public static event PMAction LoginInGCFailEvent;
	
	protected static void OnLoginInGCFail ()
	{
		if (LoginInGCFailEvent != null)
		{
			LoginInGCFailEvent ();
		}
	}
	#endregion

	#region LoggedOutGC
	public static event PMAction LoggedOutGC;

	protected static void OnLoggedOutGC ()
	{
		if (LoggedOutGC != null)
		{
			LoggedOutGC ();
		}
	}
	#endregion

	#region GetWorldRankWithLeaderboardKeyEvent
	/// <summary>
	/// Two-string form that also carries the leaderboard. It is separate from the one-string
	/// GetWorldRankSucesfullEvent, and the two are fed by different platform events.
	/// </summary>
	public static event PMAction<string, string> GetWorldRankWithLeaderboardKeyEvent;

	/// <summary>
	/// Picked by overload resolution against the two-string delegate of
	/// GetWorldRankWithLeaderboardKeyEvent. The one-string overload further down serves
	/// GetWorldRankSucesfullEvent.
	/// </summary>
	protected static void OnGetWorldRankSucesfull (string score, string leaderboard)
	{
		if (GetWorldRankWithLeaderboardKeyEvent != null)
		{
			GetWorldRankWithLeaderboardKeyEvent (score, leaderboard);
		}
	}
	#endregion

	#region GetBestRankWithLeaderboardEvent
	public static event PMAction<string, string> GetBestRankWithLeaderboardEvent;

	/// <summary>
	/// Like the world-rank pair, this two-string overload is bound to
	/// GetBestRankWithLeaderboardEvent by delegate signature. The one-string OnGetBestRankSuccess
	/// serves GetBestRankSuccessEvent.
	/// </summary>
	protected static void OnGetBestRankSuccess (string score, string leaderboard)
	{
		if (GetBestRankWithLeaderboardEvent != null)
		{
			GetBestRankWithLeaderboardEvent (score, leaderboard);
		}
	}
	#endregion

	#region GetWorldRankSucesfullEvent
	public static event PMActionString GetWorldRankSucesfullEvent;
	
	protected static void OnGetWorldRankSucesfull (string score)
	{
		if (GetWorldRankSucesfullEvent != null)
		{
			GetWorldRankSucesfullEvent (score);
		}
	}
	#endregion
	
	#region GetWorldRankFailEvent
	public static event PMAction GetWorldRankFailEvent;
	
	protected static void OnGetWorldRankFail ()
	{
		if (GetWorldRankFailEvent != null)
		{
			GetWorldRankFailEvent ();
		}
	}
	#endregion
	
	#region GetBestRankSuccessEvent
	public static event PMActionString GetBestRankSuccessEvent;
	
	protected static void OnGetBestRankSuccess (string score)
	{
		if (GetBestRankSuccessEvent != null)
		{
			GetBestRankSuccessEvent (score);
		}
	}
	#endregion
	
	#region GetBestRankFailEvent
	public static event PMAction GetBestRankFailEvent;
	
	protected static void OnGetBestRankFail ()
	{
		if (GetBestRankFailEvent != null)
		{
			GetBestRankFailEvent ();
		}
	}
	#endregion

	#region CheckCloudSuccessEvent
	public static event PMActionInt CheckCloudSuccessEvent;

	/// <summary>
	/// listCount is forwarded exactly as the platform manager reports it. This class gives zero no
	/// special treatment.
	/// </summary>
	protected static void OnCheckCloudSuccess(int listCount)
	{
		if (CheckCloudSuccessEvent != null)
		{
			CheckCloudSuccessEvent (listCount);
		}
	}
	#endregion

	#region CheckCloudFailEvent
	public static event PMAction CheckCloudFailEvent;
	
	protected static void OnCheckCloudFail ()
	{
		if (CheckCloudFailEvent != null)
		{
			CheckCloudFailEvent ();
		}
	}
	#endregion

	#region LoadCloudSuccessEvent
	public static event PMAction<byte[]> LoadCloudSuccessEvent;
	
	/// <summary>
	/// The byte array is handed to subscribers by reference. A subscriber that modifies it changes
	/// what later subscribers see.
	/// </summary>
	protected static void OnLoadCloudSuccess(byte[] data)
	{
		if (LoadCloudSuccessEvent != null)
		{
			LoadCloudSuccessEvent (data);
		}
	}
	#endregion

	#region LoadCloudFailEvent
	public static event PMAction LoadCloudFailEvent;
	
	protected static void OnLoadCloudFail ()
	{
		if (LoadCloudFailEvent != null)
		{
			LoadCloudFailEvent ();
		}
	}
	#endregion

	#region SaveCloudSuccessEvent
	public static event PMAction SaveCloudSuccessEvent;
	
	protected static void OnSaveCloudSuccess()
	{
		if (SaveCloudSuccessEvent != null)
		{
			SaveCloudSuccessEvent ();
		}
	}
	#endregion
	
	#region SaveCloudFailEvent
	public static event PMAction SaveCloudFailEvent;
	
	protected static void OnSaveCloudFail ()
	{
		if (SaveCloudFailEvent != null)
		{
			SaveCloudFailEvent ();
		}
	}
	#endregion

	#region SelectCloudSuccessEvent
	public static event PMActionString SelectCloudSuccessEvent;
	
	protected static void OnSelectCloudSuccess(string fileName)
	{
		if (SelectCloudSuccessEvent != null)
		{
			SelectCloudSuccessEvent (fileName);
		}
	}
	#endregion
	
	#region SelectCloudFailEvent
	public static event PMAction SelectCloudFailEvent;
	
	protected static void OnSelectCloudFail ()
	{
		if (SelectCloudFailEvent != null)
		{
			SelectCloudFailEvent ();
		}
	}
	#endregion

	#endregion
	#region OnInappActions

	#region PurchaseInappSucesfullEvent
	public static event PMAction<string, bool> PurchaseInappSucesfullEvent;
	
	/// <summary>
	/// Delivers the value string and the isRestored flag received from the platform manager,
	/// unchanged and in that order.
	/// </summary>
	protected static void OnPurchaseSucesfull (string val, bool isRestored)
	{
		if (PurchaseInappSucesfullEvent != null)
		{
			PurchaseInappSucesfullEvent (val, isRestored);
		}
	}
	#endregion
	
	#region PurchaseInappFailEvent
	public static event PMActionString PurchaseInappFailEvent;
	
	protected static void OnPurchaseFail (string val)
	{
		if (PurchaseInappFailEvent != null)
		{
			PurchaseInappFailEvent (val);
		}
	}
	#endregion
	
	#region RestoreInappsSuccessfullEvent
	public static event PMAction RestoreInappsSuccessfullEvent;
	
	protected static void OnRestoreInappsSuccesssfull ()
	{
		if (RestoreInappsSuccessfullEvent != null)
		{
			RestoreInappsSuccessfullEvent ();
		}
	}
	#endregion
	
	#region RestoreInappsFailEvent
	public static event PMAction RestoreInappsFailEvent;
	
	protected static void OnRestoreInappsFail ()
	{
		if (RestoreInappsFailEvent != null)
		{
			RestoreInappsFailEvent ();
		}
	}
	#endregion
	#region InitInappsSuccessfullEvent
	public static event PMAction InitInappsSuccessfullEvent;
	
	protected static void OnInitInappsSuccessfull ()
	{
		// Logged through PMLogger.Log without checking PMLogger.DEBUG, unlike the ad and store
		// callbacks.
		PMLogger.Log("PluginManager OnInitInappsSuccessfull");
		if (InitInappsSuccessfullEvent != null)
		{
			InitInappsSuccessfullEvent ();
		}
	}
	#endregion
	
	#region InitInappsFailEvent
	public static event PMAction InitInappsFailEvent;
	
	protected static void OnInitInappsFail ()
	{
		PMLogger.Log("PluginManager OnInitInappsFail");
		if (InitInappsFailEvent != null)
		{
			InitInappsFailEvent ();
		}
	}
	#endregion
	#region StoreFailToOpenEvent
	public static event PMAction StoreFailToOpenEvent;
	
	/// <summary>
	/// Receives the app id but raises a parameterless event. The id reaches only the debug log, so
	/// subscribers cannot tell from the event which store page failed.
	/// </summary>
	protected static void OnStoreFailToOpen(string appid)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("OnStoreFailToOpen " + appid);
		}
		if (StoreFailToOpenEvent != null)
		{
			StoreFailToOpenEvent ();
		}
	}
	#endregion
	
	#region StoreIsOpenEvent
	public static event PMActionString StoreIsOpenEvent;
	
	/// <summary>
	/// Unlike OnStoreFailToOpen, this one passes the app id on to subscribers.
	/// </summary>
	protected static void OnStoreIsOpen(string appid)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("OnStoreIsOpen " + appid);
		}
		if (StoreIsOpenEvent != null)
		{
			StoreIsOpenEvent (appid);
		}
	}
	#endregion
	
	#region StoreWasClosedEvent
	public static event PMActionString StoreWasClosedEvent;
	
	protected static void OnStoreWasClosed(string appid)
	{
		if (PMLogger.DEBUG)
		{
			PMLogger.Log("OnStoreWasClosed " + appid);
		}
		if (StoreWasClosedEvent != null)
		{
			StoreWasClosedEvent (appid);
		}
	}
	#endregion

	#endregion
	#region OnAlertsAction

	#region PopupButtonClickEvent
	/// <summary>
	/// Alert and prompt events use the AdAction delegate family rather than PMAction, so
	/// subscribers must match those signatures.
	/// </summary>
	public static event AdActionString PopupButtonClickEvent;

	protected static void OnPopupClick(string button)
	{
		if (PopupButtonClickEvent != null)
		{
			PopupButtonClickEvent (button);
		}
	}
	#endregion
	#region PopupCancelledEvent
	public static event AdAction PopupCancelledEvent;
	
	protected static void OnPopupCancelled()
	{
		if (PopupCancelledEvent != null)
		{
			PopupCancelledEvent ();
		}
	}
	#endregion
	
	#region PromptWithOneFieldFinishedEvent
	public static event AdActionString PromptWithOneFieldFinishedEvent;
	
	/// <summary>
	/// Two OnPomptFinished overloads exist. StartPluginManager binds this one-string form to
	/// PromptWithOneFieldFinishedEvent and the two-string form to PromptWithTwoFieldFinishedEvent,
	/// chosen by each event's delegate type.
	/// </summary>
	protected static void OnPomptFinished(string text)
	{
		if (PromptWithOneFieldFinishedEvent != null)
		{
			PromptWithOneFieldFinishedEvent (text);
		}
	}
	#endregion
	#region PromptWithTwoFieldFinishedEvent
	public static event AdActionDoubleString PromptWithTwoFieldFinishedEvent;
	
	protected static void OnPomptFinished(string text1, string text2)
	{
		if (PromptWithTwoFieldFinishedEvent != null)
		{
			PromptWithTwoFieldFinishedEvent (text1, text2);
		}
	}
	#endregion
	
	#region PromptCancelledEvent
	public static event AdAction PromptCancelledEvent;
	
	protected static void OnPomptCancelled()
	{
		if (PromptCancelledEvent != null)
		{
			PromptCancelledEvent ();
		}
	}
	#endregion

	#endregion
	#region OnScreenshotActions

	#region ThumbnailReadyAtFilePathEvent
	public static event PMAction<string> ThumbnailReadyAtFilePathEvent;
	
	protected static void OnThumbnailReadyAtFilePath(string filePath)
	{
		if (ThumbnailReadyAtFilePathEvent != null)
		{
			ThumbnailReadyAtFilePathEvent(filePath);
		}
	}
	#endregion

	#region ThumbnailLoadErrorEvent
	public static event PMAction ThumbnailLoadErrorEvent;
	
	protected static void OnThumbnailLoadError()
	{
		if (ThumbnailLoadErrorEvent != null)
		{
			ThumbnailLoadErrorEvent ();
		}
	}
	#endregion

	#region ThumbnailLoadSuccessEvent
	public static event PMAction<Texture2D> ThumbnailLoadSuccessEvent;
	
	protected static void OnThumbnailLoadSuccess(Texture2D tex)
	{
		if (ThumbnailLoadSuccessEvent != null)
		{
			ThumbnailLoadSuccessEvent(tex);
		}
	}
	#endregion

	public static event PMAction StartRecordingVideoEvent;
	private static void OnStartRecordingVideo()
	{
		if(StartRecordingVideoEvent != null)
		{
			StartRecordingVideoEvent();
		}
	}

	public static event PMAction StopRecordingVideoEvent;
	private static void OnStopRecordingVideo()
	{
		if(StopRecordingVideoEvent != null)
		{
			StopRecordingVideoEvent();
		}
	}

	#endregion
	#region OnTwitterActions

	#region TwitterFollowFailEvent
	public static event AdActionString TwitterFollowFailEvent;

	/// <summary>
	/// The Twitter handlers are private rather than protected like most others. They are still
	/// reached through the subscriptions made in StartPluginManager.
	/// </summary>
	private static void OnTwitterFollowFail(string twitterUser)
	{
		if (TwitterFollowFailEvent != null)
		{
			TwitterFollowFailEvent(twitterUser);
		}
	}
	#endregion

	#region TwitterFollowSuccessEvent
	public static event AdActionString TwitterFollowSuccessEvent;
	
	private static void OnTwitterFollowSuccess(string twitterUser)
	{
		if (TwitterFollowSuccessEvent != null)
		{
			TwitterFollowSuccessEvent(twitterUser);
		}
	}
	#endregion

	#region TwitterCheckFollowFailEvent
	public static event AdActionString TwitterCheckFollowFailEvent;
	
	private static void OnTwitterCheckFollowFail(string twitterUser)
	{
		if (TwitterCheckFollowFailEvent != null)
		{
			TwitterCheckFollowFailEvent(twitterUser);
		}
	}
	#endregion

	#region TwitterCheckFollowSuccessEvent
	public static event AdAction<string, bool> TwitterCheckFollowSuccessEvent;
	
	/// <summary>
	/// isFollowing is the value the platform manager reports for twitterUser, forwarded with it.
	/// </summary>
	private static void OnTwitterCheckFollowSuccess(string twitterUser, bool isFollowing)
	{
		if (TwitterCheckFollowSuccessEvent != null)
		{
			TwitterCheckFollowSuccessEvent(twitterUser, isFollowing);
		}
	}
	#endregion

	#endregion
	#region OnFacebookActions

	public static event PMAction FacebookIsInitializedEvent;
	
	protected static void OnFacebookIsInitialized()
	{
		if (FacebookIsInitializedEvent != null)
		{
			FacebookIsInitializedEvent();
		}
	}

	#region LoginCompletedEvent
	public static event PMAction<PMFacebookInfo> FacebookLoginCompletedEvent;
	
	/// <summary>
	/// The PMFacebookInfo object is passed on as received. This class keeps no reference to it.
	/// </summary>
	protected static void OnFacebookLoginCompleted(PMFacebookInfo info)
	{
		if (FacebookLoginCompletedEvent != null)
		{
			FacebookLoginCompletedEvent(info);
		}
	}
	#endregion
	
	#region LoginFailEvent
	public static event PMAction FacebookLoginFailEvent;
	
	protected static void OnFacebookLoginFail()
	{
		if (FacebookLoginFailEvent != null)
		{
			FacebookLoginFailEvent();
		}
	}
	#endregion
	
	#region LogoutEvent
	public static event AdAction FacebookLogoutEvent;
	
	protected static void OnFacebookLogout()
	{
		if (FacebookLogoutEvent != null)
		{
			FacebookLogoutEvent();
		}
	}
	#endregion

	#region InvitationCompletedEvent
	public static event PMAction FacebookInviteCompletedEvent;
	
	protected static void OnFacebookInviteCompleted()
	{
		if (FacebookInviteCompletedEvent != null)
		{
			FacebookInviteCompletedEvent();
		}
	}
	#endregion
	
	#region InvitationFailEvent
	public static event PMAction FacebookInviteFailEvent;
	
	protected static void OnFacebookInviteFail()
	{
		if (FacebookInviteFailEvent != null)
		{
			FacebookInviteFailEvent();
		}
	}
	#endregion
	
	#region ShareCompletedEvent
	public static event PMAction FacebookShareCompletedEvent;
	
	protected static void OnFacebookShareCompleted()
	{
		if (FacebookShareCompletedEvent != null)
		{
			FacebookShareCompletedEvent();
		}
	}
	#endregion
	
	#region ShareFailEvent
	public static event PMAction FacebookShareFailEvent;
	
	protected static void OnFacebookShareFail()
	{
		if (FacebookShareFailEvent != null)
		{
			FacebookShareFailEvent();
		}
	}
	#endregion
	
	#region AppRequestCompletedEvent
	public static event PMAction FacebookAppRequestCompletedEvent;
	
	protected static void OnFacebookAppRequestCompleted()
	{
		if (FacebookAppRequestCompletedEvent != null)
		{
			FacebookAppRequestCompletedEvent();
		}
	}
	#endregion
	
	#region AppRequestFailEvent
	public static event PMAction FacebookAppRequestFailEvent;
	
	protected static void OnFacebookAppRequestFail()
	{
		if (FacebookAppRequestFailEvent != null)
		{
			FacebookAppRequestFailEvent();
		}
	}
	#endregion

	#region FacebookDeepLinkingEvent
	public static event PMActionString FacebookDeepLinkingEvent;
	
	/// <summary>
	/// Unlike the other handlers, this one does not drop an event nobody hears. With no subscriber,
	/// the payload is parked in FacebookDeepLinkingMessage, where a later read collects it once.
	/// With a subscriber, the payload goes only to the event, and any stored message is left as it
	/// was.
	/// </summary>
	protected static void OnFacebookDeepLinking(string payload)
	{
		if (FacebookDeepLinkingEvent != null)
		{
			FacebookDeepLinkingEvent(payload);
		}
		else
		{
			// Replaces any unread payload, so only the most recent unheard deep link is kept.
			PluginManager.FacebookDeepLinkingMessage = payload;
		}
	}
	#endregion

	#endregion
	#region OnNotificationAction

	#region LaunchAfterLocalNotificationEvent
	public static event PMAction<Dictionary<string, object>> LaunchAfterLocalNotificationEvent;
	
	/// <summary>
	/// The user-info dictionary from the platform manager is passed by reference to every
	/// subscriber.
	/// </summary>
	protected static void OnLaunchAfterLocalNotification(Dictionary<string, object> userInfo)
	{
		if (LaunchAfterLocalNotificationEvent != null)
		{
			LaunchAfterLocalNotificationEvent(userInfo);
		}
	}
	#endregion

	#region LaunchAfterRemoteNotificationEvent
	public static event PMAction LaunchAfterRemoteNotificationEvent;
	
	protected static void OnLaunchAfterRemoteNotification()
	{
		if (LaunchAfterRemoteNotificationEvent != null)
		{
			LaunchAfterRemoteNotificationEvent();
		}
	}
	#endregion

	#region LaunchAfterRemoteNotificationWithParamsEvent
	public static event PMAction<IDictionary> LaunchAfterRemoteNotificationWithParamsEvent;
	
	/// <summary>
	/// Uses the non-generic IDictionary, unlike the local-notification event, so subscribers cast
	/// keys and values themselves.
	/// </summary>
	protected static void OnLaunchAfterRemoteNotificationWithParams(IDictionary parameters)
	{
		if (LaunchAfterRemoteNotificationWithParamsEvent != null)
		{
			LaunchAfterRemoteNotificationWithParamsEvent(parameters);
		}
	}
	#endregion
	#endregion
	#region OnRefreshConfigAction

	#region RefreshConfigSuccessEvent
	public static event PMAction RefreshConfigSuccessEvent;
	
	protected static void OnRefreshConfigSuccess()
	{
		if (RefreshConfigSuccessEvent != null)
		{
			RefreshConfigSuccessEvent();
		}
	}
	#endregion

	#region RefreshConfigFailEvent
	public static event PMAction RefreshConfigFailEvent;
	
	protected static void OnRefreshConfigFail()
	{
		if (RefreshConfigFailEvent != null)
		{
			RefreshConfigFailEvent();
		}
	}
	#endregion
	#endregion
	#region OnRTAActions

	#region RateThisAppSuccessEvent
	public static event PMAction RateThisAppSuccessEvent;
	
	protected static void OnRTASuccess()
	{
		if (RateThisAppSuccessEvent != null)
		{
			RateThisAppSuccessEvent();
		}
	}
	#endregion

	#region RateThisAppFailEvent
	public static event PMAction RateThisAppFailEvent;
	
	protected static void OnRTAFail()
	{
		if (RateThisAppFailEvent != null)
		{
			RateThisAppFailEvent();
		}
	}
	#endregion

	#region RateThisAppWasOpenEvent
	public static event PMAction RateThisAppWasOpenEvent;
	
	protected static void OnRTAWasOpen()
	{
		if (RateThisAppWasOpenEvent != null)
		{
			RateThisAppWasOpenEvent();
		}
	}
	#endregion

	#endregion
	#region OnInteractiveIconActions

	#region InteractiveIconWasShownEvent
	public static event PMAction<int, int> InteractiveIconWasShownEvent;

	/// <summary>
	/// x and y are the coordinates the platform manager reports for the icon, passed on as given;
	/// the hidden event below carries them the same way.
	/// </summary>
	protected static void OnInteractiveIconWasShown(int x, int y)
	{
		if (InteractiveIconWasShownEvent != null)
		{
			InteractiveIconWasShownEvent(x, y);
		}
	}
	#endregion

	#region InteractiveIconWasHiddenEvent
	public static event PMAction<int, int> InteractiveIconWasHiddenEvent;

	protected static void OnInteractiveIconWasHidden(int x, int y)
	{
		if (InteractiveIconWasHiddenEvent != null)
		{
			InteractiveIconWasHiddenEvent(x, y);
		}
	}
	#endregion
	#region LaunchAfterFBNotificationEvent
	public static event AdAction LaunchAfterFBNotificationEvent;
	
	/// <summary>
	/// The only instance handler among the callbacks. StartPluginManager subscribes
	/// instance.LaunchAfterFBNotif, so the delegate keeps a reference to that particular
	/// PluginManager object.
	/// </summary>
	protected void LaunchAfterFBNotif()
	{
		if (LaunchAfterFBNotificationEvent != null)
		{
			LaunchAfterFBNotificationEvent();
		}
	}
	#endregion

	#endregion
	#region OnPushActions

	#region ReceivePushEvent
	public static event AdActionDoubleString ReceivePushEvent;

	/// <summary>
	/// Forwards the two strings from the platform manager in the order received.
	/// </summary>
	protected static void OnReceivePush(string json, string when)
	{
		if (ReceivePushEvent != null)
		{
			ReceivePushEvent(json, when);
		}
	}
	#endregion

	#region ReceivePushWithParamsEvent
	public static event AdActionTripleString ReceivePushWithParamsEvent;
	
	/// <summary>
	/// Forwards three strings in order: text, additionalData and type.
	/// </summary>
	protected static void OnReceivePushWithParams(string text, string additionalData, string type)
	{
		if (ReceivePushWithParamsEvent != null)
		{
			ReceivePushWithParamsEvent(text, additionalData, type);
		}
	}
	#endregion
	#endregion
	#region OnRewardActions

	#region FailToGetRewardEvent
	public static event AdActionString FailToGetRewardEvent;

	protected static void OnFailToGetReward(string failCode)
	{
		if (FailToGetRewardEvent != null)
		{
			FailToGetRewardEvent(failCode);
		}
	}
	#endregion

	#region GetRewardSuccessEvent
	public static event AdAction<string, int> GetRewardSuccessEvent;

	/// <summary>
	/// Carries a reward type string and a count. The count is forwarded unchanged, including zero
	/// or negative values.
	/// </summary>
	protected static void OnGetRewardSuccess(string rewardType, int count)
	{
		if (GetRewardSuccessEvent != null)
		{
			GetRewardSuccessEvent(rewardType, count);
		}
	}
	#endregion
	#endregion
	#endregion

	/// <summary>
	/// Facade pattern used from here on. Reading Instance can create and initialize the manager,
	/// and it yields null only after wasDestroyed is set. In that case the call is skipped or a
	/// fixed default is returned; otherwise the call forwards to a private method that calls
	/// platformPluginManager.
	/// </summary>
	public static void ChangeConsents()
	{
		if (Instance == null)
		{
			return;
		}
		
		// Instance is read a second time here. After the check above, it returns the same object
		// without running startup again.
		Instance.changeConsents();
	}
	
	public static bool IsAdVisible()
	{
		if (Instance == null)
		{
			return false;
		}

		// Goes straight to the platform manager field instead of through a private helper.
		return Instance.platformPluginManager.IsAdVisible();
	}
	
	public static bool IsPluginManagerReady
	{
		// Reports false when there is no manager, so code waiting for readiness keeps waiting
		// after destruction.
		get
		{
			if (Instance == null)
			{
				return false;
			}
			
			return Instance.isPluginManagerReady;
		}
	}
	
	public static bool IsFirstSession
	{
		get
		{
			if (Instance == null)
			{
				return false;
			}
			
			return Instance.isFirstSession;
		}
	}

	public static List<PMPush> PMPushes
	{
		// Returns null rather than an empty list when there is no manager, so callers must check
		// before iterating.
		get
		{
			if (Instance == null)
			{
				return null;
			}
			
			return Instance.pmPushes;
		}
	}

	/// <summary>
	/// Defaults to true with no manager, so a caller that gates an update prompt on this sees no
	/// update.
	/// </summary>
	public static bool DoIHaveNewestVersion()
	{
		if (Instance == null)
		{
			return true;
		}
		
		return Instance.doIHaveNewestVersion();
	}

	public static bool DisplayGameCenterIcon
	{
		// Also defaults to true when there is no manager.
		get
		{
			if (Instance == null)
			{
				return true;
			}
			
			return Instance.displayGameCenterIcon;
		}
	}
	
	public static void RegisterPush()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.registerPush();
	}
	
	/// <summary>
	/// These private members read platformPluginManager without a null check. They rely on
	/// StartPluginManager having assigned it.
	/// </summary>
	private bool isPluginManagerReady
	{
		get
		{
			return this.platformPluginManager.IsPluginManagerReady;
		}
	}
	
	private bool isFirstSession
	{
		get
		{
			return this.platformPluginManager.IsFirstSession;
		}
	}

	private List<PMPush> pmPushes
	{
		get
		{
			return this.platformPluginManager.PMPushes;
		}
	}
	
	private bool doIHaveNewestVersion()
	{
		return this.platformPluginManager.DoIHaveNewestVersion();
	}

	private bool displayGameCenterIcon
	{
		get
		{
			return this.platformPluginManager.displayGameCenterIcon;
		}
	}
	
	private void registerPush()
	{
		this.platformPluginManager.RegisterPush();
	}

	/// <summary>
	/// Unity calls this when this component is destroyed, including a PluginManager adopted from a
	/// scene that is later unloaded. Setting the static flag makes Instance null permanently.
	/// </summary>
	private void OnDestroy()
	{
		wasDestroyed = true;
	}

	/// <summary>
	/// Hard-coded to false, so StartPluginManager takes the branch that creates an
	/// EditorPluginManager.
	/// </summary>
	public static bool isAmazonBuild()
	{
		return false;
	}

	/// <summary>
	/// readonly fixes only the array reference; any caller can still overwrite its elements.
	/// </summary>
	public static readonly string[] kindleDeviceTypes = new string[]
	{
		"KFSAWA", "KFSAWI", "KFASWI", "KFARWI", "KFTHWA", "KFTHWI", "KFAPWA", "KFAPWI", "KFSOWI", "KFJWA", "KFJWI", "KFTT", "KFOT", "Kindle Fire"
	};
	
	/// <summary>
	/// Public and idempotent. It returns at once if the manager exists or was destroyed, so an
	/// early explicit call and the lazy call from Instance cannot build two managers or attach the
	/// handlers twice.
	/// </summary>
	public static void StartPluginManager()
	{
		if (wasDestroyed || instance != null)
		{
			return;
		}
		
		// A PluginManager already present in the scene is adopted; its platformPluginManager is
		// still created and wired below, as for a newly built one.
		GameObject obj = null;
		if (instance == null && isPluginManagerOnScene())
		{
			// FindObjectOfType returns a single PluginManager. If several are present, which one
			// is adopted is not specified.
			instance = FindPluginManagerOnScene();
		}
		
		if (PMLogger.DEBUG)
		{
			PMLogger.Log ("Start Plugin Manager Initialization");
		}
		
		// Creation path: a root named PluginManagerStuff holds the PluginManager and an XmlLoader
		// as children. An adopted scene object skips this block, so it gets no XmlLoader and no
		// DontDestroyOnLoad here.
		if (instance == null)
		{
			GameObject pluginManagerStuff = new GameObject ("PluginManagerStuff");
			
			// Passing the component type to the GameObject constructor adds the component at
			// creation, so GetComponent on the next lines finds it.
			obj = new GameObject ("PluginManager", typeof(PluginManager));
			obj.transform.parent = pluginManagerStuff.transform;
			instance = obj.GetComponent<PluginManager>();
			// Applied to the root so that its children survive scene loads. That includes the
			// EditorPluginManager parented under the PluginManager below.
			DontDestroyOnLoad (pluginManagerStuff.gameObject);

			obj = new GameObject ("XmlLoader", typeof(XmlLoader));
			obj.transform.parent = pluginManagerStuff.transform;
			// Runs before the platform manager is assigned below. Anything Init does through the
			// facade meets an unassigned platformPluginManager.
			obj.GetComponent<XmlLoader>().Init();
		}

        if (!isAmazonBuild())
        {
            // The obj variable is reused: from here it refers to the platform manager's
            // GameObject, which the next step parents under the PluginManager.
            obj = new GameObject("EditorPluginManager", typeof(EditorPluginManager));
            instance.platformPluginManager = obj.GetComponent<EditorPluginManager>();
        }
		
		// Parents the platform manager under the PluginManager's transform, so it shares that
		// object's lifetime. On the creation path, that includes the DontDestroyOnLoad root.
		obj.transform.parent = instance.transform;
		
		// Every subscription must be in place before Initialize below. An event the platform
		// manager raises during Initialize or IsInitialized reaches the static events only through
		// these handlers. Because this block runs once per manager, each handler is attached once.
		instance.platformPluginManager.StartWithShortcutItemEvent += OnStartWithShortcutItem;

		instance.platformPluginManager.AdFailEvent += OnAdFail;
		instance.platformPluginManager.EndOfAdEvent += OnEndOfAd;
		instance.platformPluginManager.InterstitialWillShowEvent += OnInterstitialWillShow;
		instance.platformPluginManager.InterstitialDisplayedEvent += OnInterstitialDisplayed;
		instance.platformPluginManager.InterstitialClickedEvent += OnInterstitialClicked;
		instance.platformPluginManager.InterstitialRequestedEvent += OnInterstitialRequested;
		instance.platformPluginManager.InterstitialAvailableEvent += OnInterstitialAvailable;
		instance.platformPluginManager.CheckAppsInstalledEvent += OnCheckAppsInstalled;
		instance.platformPluginManager.VideoDisplayedEvent += OnVideoDisplayed;
		instance.platformPluginManager.VideoClickedEvent += OnVideoClicked;
		instance.platformPluginManager.VideoRequestedEvent += OnVideoRequested;
		instance.platformPluginManager.VideoAvailableEvent += OnVideoAvailable;
		instance.platformPluginManager.VideoWatchedWithSuccessEvent += OnVideoWatchedSuccess;
		instance.platformPluginManager.FailWhileWathchingVideoEvent += OnFailWhileWathchingVideo;
		instance.platformPluginManager.VideoWatchingCancelledEvent += OnVideoWatchingCancelled;

		instance.platformPluginManager.DisableAllTouchesEvent += OnDisableAllTouches;
		instance.platformPluginManager.EnableAllTouchesEvent += OnEnableAllTouches;
		instance.platformPluginManager.LoginInGCSuccessfullEvent += OnLoginInGCSuccessfull;
		instance.platformPluginManager.LoginInGCFailEvent += OnLoginInGCFail;
		instance.platformPluginManager.LoggedOutGCEvent += OnLoggedOutGC;
		instance.platformPluginManager.GetWorldRankFailEvent += OnGetWorldRankFail;
		instance.platformPluginManager.GetWorldRankSucesfullEvent += OnGetWorldRankSucesfull;
		instance.platformPluginManager.GetBestRankFailEvent += OnGetBestRankFail;
		instance.platformPluginManager.GetBestRankSuccessEvent += OnGetBestRankSuccess;
		instance.platformPluginManager.CheckCloudSuccessEvent += OnCheckCloudSuccess;
		instance.platformPluginManager.CheckCloudFailEvent += OnCheckCloudFail;
		instance.platformPluginManager.LoadCloudSuccessEvent += OnLoadCloudSuccess;
		instance.platformPluginManager.LoadCloudFailEvent += OnLoadCloudFail;
		instance.platformPluginManager.SaveCloudSuccessEvent += OnSaveCloudSuccess;
		instance.platformPluginManager.SaveCloudFailEvent += OnSaveCloudFail;
		instance.platformPluginManager.SelectCloudSuccessEvent += OnSelectCloudSuccess;
		instance.platformPluginManager.SelectCloudFailEvent += OnSelectCloudFail;
		// Binds to the two-string OnGetBestRankSuccess overload because this event's delegate
		// takes two strings. The one-string overload is attached to GetBestRankSuccessEvent above.
		instance.platformPluginManager.GetBestRankWithLeaderboardEvent += OnGetBestRankSuccess;
		// Same resolution as the line above: the two-string OnGetWorldRankSucesfull overload,
		// distinct from the one-string handler attached to GetWorldRankSucesfullEvent.
		instance.platformPluginManager.GetWorldRankWithLeaderboardKeyEvent += OnGetWorldRankSucesfull;
		instance.platformPluginManager.BackFromBackgroundEvent += OnBackFromBackground;
		instance.platformPluginManager.PluginManagerMakePauseEvent += OnPluginManagerMakePause;
		instance.platformPluginManager.PluginManagerIsReadyEvent += OnPluginManagerIsReady;
		instance.platformPluginManager.PurchaseFailEvent += OnPurchaseFail;
		instance.platformPluginManager.PurchaseSucesfullEvent += OnPurchaseSucesfull;
		instance.platformPluginManager.RestoreInappsFailEvent += OnRestoreInappsFail;
		instance.platformPluginManager.RestoreInappsSuccessfullEvent += OnRestoreInappsSuccesssfull;
		instance.platformPluginManager.InitInappsSuccessfullEvent += OnInitInappsSuccessfull;
		instance.platformPluginManager.InitInappsFailEvent += OnInitInappsFail;
		instance.platformPluginManager.StoreIsOpenEvent += OnStoreIsOpen;
		instance.platformPluginManager.StoreFailToOpenEvent += OnStoreFailToOpen;
		instance.platformPluginManager.StoreWasClosedEvent += OnStoreWasClosed;
		instance.platformPluginManager.PopupButtonClickEvent += OnPopupClick;
		instance.platformPluginManager.PopupCancelledEvent += OnPopupCancelled;
		instance.platformPluginManager.PromptCancelledEvent += OnPomptCancelled;
		// Both this line and the next name OnPomptFinished. The compiler picks the one-string
		// overload here and the two-string overload on the next line, from each event's delegate
		// type.
		instance.platformPluginManager.PromptWithOneFieldFinishedEvent += OnPomptFinished;
		instance.platformPluginManager.PromptWithTwoFieldFinishedEvent += OnPomptFinished;
		instance.platformPluginManager.EarnPointsByOfferWallEvent += OnEarnPointsByOfferWall;
		instance.platformPluginManager.FailWhileShowingOfferWallEvent += OnFailWhileShowingOfferWall;
		instance.platformPluginManager.FailToGetOfferWallPointsEvent += OnFailToGetOfferWallPoints;
		instance.platformPluginManager.GetOfferWallPointsEvent += OnGetOfferWallPoints;
		instance.platformPluginManager.GetAllOfferWallPointsEvent += OnGetAllOfferWallPoints;
		instance.platformPluginManager.ThumbnailReadyAtFilePathEvent += OnThumbnailReadyAtFilePath;
		instance.platformPluginManager.ThumbnailLoadErrorEvent += OnThumbnailLoadError;
		instance.platformPluginManager.ThumbnailLoadSuccessEvent += OnThumbnailLoadSuccess;
		instance.platformPluginManager.RefreshConfigSuccessEvent += OnRefreshConfigSuccess;
		instance.platformPluginManager.RefreshConfigFailEvent += OnRefreshConfigFail;
		instance.platformPluginManager.LaunchAfterLocalNotificationEvent += OnLaunchAfterLocalNotification;
		instance.platformPluginManager.LaunchAfterRemoteNotificationEvent += OnLaunchAfterRemoteNotification;
		instance.platformPluginManager.LaunchAfterRemoteNotificationWithParamsEvent += OnLaunchAfterRemoteNotificationWithParams;
		instance.platformPluginManager.RateThisAppFailEvent += OnRTAFail;
		instance.platformPluginManager.RateThisAppSuccessEvent += OnRTASuccess;
		instance.platformPluginManager.RateThisAppWasOpenEvent += OnRTAWasOpen;
		instance.platformPluginManager.InteractiveIconWasShownEvent += OnInteractiveIconWasShown;
		instance.platformPluginManager.InteractiveIconWasHiddenEvent += OnInteractiveIconWasHidden;
		instance.platformPluginManager.TwitterCheckFollowFailEvent += OnTwitterCheckFollowFail;
		instance.platformPluginManager.TwitterCheckFollowSuccessEvent += OnTwitterCheckFollowSuccess;
		instance.platformPluginManager.TwitterFollowFailEvent += OnTwitterFollowFail;
		instance.platformPluginManager.TwitterFollowSuccessEvent += OnTwitterFollowSuccess;

		// An instance method group, so the delegate captures this particular PluginManager.
		instance.platformPluginManager.LaunchAfterFBNotificationEvent += instance.LaunchAfterFBNotif;

		instance.platformPluginManager.ReceivePushEvent += OnReceivePush;
		instance.platformPluginManager.ReceivePushWithParamsEvent += OnReceivePushWithParams;
		instance.platformPluginManager.GetRewardSuccessEvent += OnGetRewardSuccess;
		instance.platformPluginManager.FailToGetRewardEvent += OnFailToGetReward;

		// Starts the platform manager only after all handlers are attached.
		instance.platformPluginManager.Initialize();

		// Its return value is discarded, and the method goes on to log completion without checking
		// it.
		instance.platformPluginManager.IsInitialized();

		if (PMLogger.DEBUG)
		{
			PMLogger.Log ("Finish Plugin Manager Initialization");
		}
	}
	
	/// <summary>
	/// rateIsAppAvailable reaches the platform manager unchanged. The parameterless overload below
	/// passes false.
	/// </summary>
	public static void ShowAdIfPossible(bool rateIsAppAvailable)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showAdIfPossible(rateIsAppAvailable);
	}

	public static void ShowAdIfPossible()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showAdIfPossible(false);
	}

	public static void ShowAdWithVariant(AdManager.FullScreenVariant adVariant)
	{
		if (Instance == null)
		{
			return;
		}
		
		// The enum value becomes its member name via ToString, and showAdWithVariant then
		// upper-cases it. A member named Menu would therefore be sent as "MENU".
		Instance.showAdWithVariant(adVariant.ToString(), false);
	}

	public static void ShowAdWithVariant(string adVariant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showAdWithVariant(adVariant, false);
	}

	/// <summary>
	/// alwaysShow is forwarded to the platform manager, and the shorter overloads pass false.
	/// </summary>
	public static void ShowAdWithVariant(string adVariant, bool alwaysShow)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showAdWithVariant(adVariant, alwaysShow);
	}

	/// <summary>
	/// IsAdCached, CacheAdWithVariant and ShowCachedAdWithVariant pass the variant unchanged,
	/// whereas ShowAdWithVariant upper-cases it. A variant given as "menu" reaches the platform
	/// manager as "menu" here and as "MENU" there.
	/// </summary>
	public static bool IsAdCached(string adVariant)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isAdCached(adVariant);
	}

	public static void CacheAdWithVariant(string adVariant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.cacheAdWithVariant(adVariant);
	}

	public static void ShowCachedAdWithVariant(string adVariant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showCachedAdWithVariant(adVariant);
	}

	public static void ShowBanner()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showBanner(BannerPosition.bottom_center);
	}
	
	public static void ShowBanner(BannerPosition bannerPosition)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showBanner(bannerPosition);
	}

	public static void ShowBannerWithVariant (string bannerVariant, BannerPosition bannerPosition)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showBannerWithVariant(bannerVariant, bannerPosition);
	}

	public static void ShowBannerWithVariant (string bannerVariant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showBannerWithVariant(bannerVariant, BannerPosition.bottom_center);
	}

	public static void HideBanner()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.hideBanner();
	}

	public static void ShowScreenAd()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showScreenAd();
	}

	public static void HideScreenAd()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.hideScreenAd();
	}

	public static void ShowMoreGames()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showMoreGames();
	}

	/// <summary>
	/// Returns 0 when there is no manager.
	/// </summary>
	public static int CountMoreGames()
	{
		if (Instance == null)
		{
			return 0;
		}
		
		return Instance.countMoreGames();
	}

	public static void BlockAllAds()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.blockAllAds();
	}

	public static void UnlockAllAds()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.unlockAllAds();
	}

	/// <summary>
	/// Results of the cloud calls come back, if at all, through the platform manager's events, not
	/// through a return value.
	/// </summary>
	public static void CheckCloudSaves()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.checkCloudSaves();
	}

	public static void ShowSelectUI()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showSelectUI();
	}

	/// <summary>
	/// Two SaveGame overloads; the second adds a texture byte array and reaches the three-argument
	/// platform call.
	/// </summary>
	public static void SaveGame(string fileName, byte[] data)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.saveGame(fileName, data);
	}
	
	public static void SaveGame(string fileName, byte[] data, byte[] texture)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.saveGame(fileName, data, texture);
	}

	public static void DeleteGame(string fileName)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.deleteGame(fileName);
	}

	public static void LoadGameData(string fileName)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.loadGameData(fileName);
	}

	public static void SendView(string appScreen)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.sendView(appScreen);
	}

	public static void SendEvent(string category, string action, string label)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.sendEvent(category, action, label);
	}

	/// <summary>
	/// Extended form with a numeric value and a key/value pair, all forwarded in order to the
	/// platform manager's six-argument SendEvent.
	/// </summary>
	public static void SendEvent(string category, string action, string label, long value, string key, string val)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.sendEvent(category, action, label, value, key, val);
	}
	
	public static void SendTiming(string category, long intervalInMilliseconds)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.sendTiming(category, intervalInMilliseconds);
	}

	public static void SetKey(string key, string value)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setKey(key, value);
	}

	public static void EnableAdvertisingIdCollection()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.enableAdvertisingIdCollection();
	}

	public static void ClearKey(string key)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.clearKey(key);
	}

	public static void SetDryRun(bool mode)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setDryRun(mode);
	}

	public static void CreateTransaction(string transactionId, string affiliation, float revenue, float tax, float shipping, string currencyCode)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.createTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode);
	}

	public static void CreateItem(string transactionId, string name, string sku, string category, float price, int quantity, string currencyCode)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.createItem(transactionId, name, sku, category, price, quantity, currencyCode);
	}

	/// <summary>
	/// Defaults the time scope to LeaderboardTimeScope.all. The overload below takes it explicitly.
	/// </summary>
	public static void ShowLeaderboard(string leaderboardId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showLeaderboard(leaderboardId, LeaderboardTimeScope.all);
	}

	public static void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showLeaderboard(leaderboardId, timeScope);
	}

	public static void ShowLeaderboards(LeaderboardTimeScope timeScope)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showLeaderboards(timeScope);
	}

	public static bool IsAchievementReached(string achievementId)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isAchievementReached(achievementId);
	}

	/// <summary>
	/// percent is forwarded as given; this class does not clamp it to any range.
	/// </summary>
	public static void ReportAchievement(string achievemenetId, float percent)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.reportAchievement(achievemenetId, percent);
	}

	/// <summary>
	/// step is forwarded without validation, the same as percent above.
	/// </summary>
	public static void ReportAchievementStep(string achievemenetId, int step)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.reportAchievementStep(achievemenetId, step);
	}

	public static void ResetAchievements()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.resetAchievements();
	}

	public static void ShowAchievements()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showAchievements();
	}

	public static void ReportScore(int score, string leaderboardId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.reportScore(score, leaderboardId);
	}

	public static void GetWorldRank(string leaderboard)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.getWorldRank(leaderboard);
	}

	/// <summary>
	/// Like ShowLeaderboard, defaults the time scope to LeaderboardTimeScope.all.
	/// </summary>
	public static void GetLeaderboardBestScore(string leaderboardId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.getLeaderboardBestScore(leaderboardId, LeaderboardTimeScope.all);
	}

	public static void GetLeaderboardBestScore(string leaderboardId, LeaderboardTimeScope timeScope)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.getLeaderboardBestScore(leaderboardId, timeScope);
	}

	public static void ShowUpdatePopup()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showUpdatePopup();
	}

	public static void ShowPopup(string title, string message, string button)
	{
		if (Instance == null)
		{
			return;
		}
		
		// Wraps the single button in a one-element array, so both ShowPopup overloads reach the
		// same private showPopup.
		Instance.showPopup(title, message, new string[]{button});
	}

	public static void ShowPopup(string title, string message, string[] buttons)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showPopup(title, message, buttons);
	}

	public static void ShowPrompt(string title, string message, string placeHolder, bool autocomplete)
	{
		if (Instance == null)
		{
			return;
		}
		
		// The prompt overloads differ only in how many placeholders they pack into the array: one
		// element here, two in the overload below.
		Instance.showPrompt(title, message, new string[]{placeHolder}, autocomplete);
	}

	public static void ShowPrompt(string title, string message, string placeHolder1, string placeHolder2, bool autocomplete)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showPrompt(title, message, new string[]{placeHolder1, placeHolder2}, autocomplete);
	}

	/// <summary>
	/// Returns false with no manager; otherwise it returns the platform manager's result. The other
	/// composer and availability checks below follow the same rule.
	/// </summary>
	public static bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.showMailComposer(toAddress, subject, text, isHTML);
	}

	public static bool ShowMailComposer(string toAddress, string subject, string text, string imageUrl)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.showMailComposer(toAddress, subject, text, imageUrl);
	}

	public static bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename,
	                                                  string toAddress, string subject, string body, bool isHTML)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.showMailComposerWithAttachment(filePathToAttachment, attachmentMimeType, attachmentFilename, toAddress, subject, body, isHTML);
	}

	public static bool ShowSMSComposer(string body)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.showSMSComposer(body);
	}

	public static bool ShowSMSComposer(string[] recipients, string body)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.showSMSComposer(recipients, body);
	}

	public static bool IsSMSAvailable()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isSMSAvailable();
	}

	public static bool IsEmailAvaileable()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isEmailAvailable();
	}

	/// <summary>
	/// Returns an empty string when there is no manager.
	/// </summary>
	public static string GetGameCenterPlayerName()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getGameCenterPlayerName();
	}

	public static void GameCenterLogIn()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.gameCenterLogIn();
	}

	public static void GameCenterLogOut()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.gameCenterLogOut();
	}

	public static bool GameCenterIsSignedIn()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.gameCenterIsSignedIn();
	}

	private void gameCenterLogIn()
	{
		platformPluginManager.GameCenterLogIn();
	}

	private void gameCenterLogOut()
	{
		platformPluginManager.GameCenterLogOut();
	}

	private bool gameCenterIsSignedIn()
	{
		return platformPluginManager.GameCenterIsSignedIn();
	}

	/// <summary>
	/// An empty result can mean no manager, no remote parameters loaded, or no such key. Callers
	/// cannot tell these apart from a stored empty value.
	/// </summary>
	public static string GetRemoteParameter(string key)
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getRemoteParameter(key);
	}

	/// <summary>
	/// Same empty-string convention as GetRemoteParameter, applied to the local parameter
	/// dictionary.
	/// </summary>
	public static string GetLocalParameter(string key)
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getLocalParameter(key);
	}

	/// <summary>
	/// Reverse lookup: given a value, returns a key that maps to it in the local parameters, or an
	/// empty string.
	/// </summary>
	public static string GetLocalParameterKey(string value)
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getLocalParameterKey(value);
	}

	/// <summary>
	/// The remote value wins; the local value is used only when the remote lookup comes back empty.
	/// For example, if remote has no "speed" and local maps "speed" to "5", the result is "5". If
	/// remote maps "speed" to "7", the result is "7". A remote entry holding an empty string also
	/// falls back to local.
	/// </summary>
	public static string GetParameter(string key)
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		// The remote lookup is repeated on the next line instead of reusing this result, so a hit
		// goes through getRemoteParameter twice.
		if (GetRemoteParameter(key) != string.Empty)
		{
			return GetRemoteParameter(key);
		}
		
		return GetLocalParameter(key);
	}

	/// <summary>
	/// keys is passed through unchanged; with no manager, nothing is initialized and no callback
	/// follows.
	/// </summary>
	public static void InitInapps(string[] keys)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.initInapps(keys);
	}
	
	/// <summary>
	/// The three BuyInapp overloads map one-to-one onto the platform manager's BuyInapp overloads
	/// with the same arguments.
	/// </summary>
	public static void BuyInapp(string key)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.buyInapp(key);
	}
	
	public static void BuyInapp(string key, string type, string offerName)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.buyInapp(key, type, offerName);
	}
	
	public static void BuyInapp(string key, bool isConsumable)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.buyInapp(key, isConsumable);
	}
	
	public static void ConsumeInapp(string key)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.consumeInapp(key);
	}

	/// <summary>
	/// IsInappBought, IsInappInited, InappBoughtForRealMoney and IsInappLock all report false when
	/// there is no manager.
	/// </summary>
	public static bool IsInappBought(string key)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isInappBought(key);
	}

	public static bool IsInappInited(string key)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isInappInited(key);
	}

	public static bool InappBoughtForRealMoney(string key)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.inappBoughtForRealMoney(key);
	}

	public static bool IsInappLock(string key)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isInappLock(key);
	}

	/// <summary>
	/// Three DisplayAppInStore overloads; each forwards its own argument set to the matching
	/// platform overload.
	/// </summary>
	public static void DisplayAppInStore(string appId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.displayAppInStore(appId);
	}

	public static void DisplayAppInStore(string appId, string campaignId, string affiliateId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.displayAppInStore(appId, campaignId, affiliateId);
	}

	public static void DisplayAppInStore(string appId, string banner)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.displayAppInStore(appId, banner);
	}

	public static void OpenWebView(string url)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openWebView(url);
	}

	public static void OpenSupport()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openSupport();
	}

	public static void DisplayAppReviewPage(string appId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.displayAppReviewPage(appId);
	}

	public static void RequestReview()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.requestReview();
	}
	
	public static void RestoreInapps()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.restoreInapps();
	}

	public static string GetInappCurrencyCode(string key)
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getInappCurrencyCode(key);
	}
	
	/// <summary>
	/// Returns the string "0" rather than an empty string when there is no manager, so a caller
	/// parsing it as a number gets zero.
	/// </summary>
	public static string GetInappPriceWithoutSpecialCharacters(string key)
	{
		if (Instance == null)
		{
			return "0";
		}
		
		return Instance.getInappPriceWithoutSpecialCharacters(key);
	}
	
	
	public static string GetAppLink()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getAppLink();
	}

	public static void RefreshConfig()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.refreshConfig();
	}

	public static void RefreshConfig(string configUrl)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.refreshConfig(configUrl);
	}

	/// <summary>
	/// The three RefreshConfig overloads take no argument, a URL or a ready dictionary, and each
	/// forwards to the matching RefreshConfig on the platform manager.
	/// </summary>
	public static void RefreshConfig(Dictionary<string, string> config)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.refreshConfig(config);
	}

	public static bool IsInReview()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isInReview();
	}

	public static void UnlockInapp(string key)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.unlockInapp(key);
	}

	public static void CheckThatAppsAreInstalled(string[] appIds)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.checkThatAppsAreInstalled(appIds);
	}

	public static bool AppIsInstalled(string appId)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.appIsInstalled(appId);
	}

	/// <summary>
	/// Reports false with no manager, so no video is offered after destruction.
	/// </summary>
	public static bool IsAnyVideoAdAvaileable(string variant)
	{
		if (Instance == null)
		{
			return false;
		}
	
		return Instance.isAnyVideoAdAvailable(variant);
	}
	
	public static void ShowVideoForCoin (string variant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showVideoForCoin(variant, false);
	}

    public static void CacheVideo(string variant)
    {
        // Written as a positive check instead of an early return, with the same effect as the
        // other wrappers. The private cacheVideo checks Instance once more before forwarding.
        if (Instance != null)
        {
            Instance.cacheVideo (variant);
        }
    }

	/// <summary>
	/// ignoreBlockAllAds is forwarded, and the one-argument overload passes false.
	/// </summary>
	public static void ShowVideoForCoin (string variant, bool ignoreBlockAllAds)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showVideoForCoin(variant, ignoreBlockAllAds);
	}

	public static void ShowOfferWall(string variant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showOfferWall(variant);
	}

	public static void GetOfferWallPoints(string variant)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.getOfferWallPoints(variant);
	}

	public static void LogEvent(string eventName)
	{
		if (Instance == null)
		{
			return;
		}
		
		// Passes null parameters. The two-argument overload forwards its dictionary as given.
		Instance.logEvent(eventName, null);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logEvent(eventName, parameters);
	}

	public static void LogGAEvent(string[] parameters)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGAEvent(parameters);
	}

	/// <summary>
	/// Routes to the platform manager's LogGAEventWithValue rather than LogGAEvent.
	/// </summary>
	public static void LogGAEvent(string[] parameters, float value)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGAEventWithValue(parameters, value);
	}

	/// <summary>
	/// The overloads with and without score reach different platform overloads. No default score is
	/// filled in for the shorter one.
	/// </summary>
	public static void LogGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3, int score)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGAProgressionEvent(progressionStatus, progression1, progression2, progression3, score);
	}
	
	public static void LogGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGAProgressionEvent(progressionStatus, progression1, progression2, progression3);
	}

	public static void LogGAResourcessEvent(GAResourceFlowType flowType, string currency, int amount, string itemType, string itemId)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGAResourcessEvent(flowType, currency, amount, itemType, itemId);
	}

	public static void LogGABusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logGABusinessEvent(currency, amount, itemType, itemId, cartType, receipt);
	}

	/// <summary>
	/// The three SetGADimension wrappers forward to public instance methods of the same name, which
	/// then call the platform manager.
	/// </summary>
	public static void SetGADimension1(GADimensionDef1 value)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setGADimension1(value);
	}

	public static void SetGADimension2(GADimensionDef2 value)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setGADimension2(value);
	}

	public static void SetGADimension3(GADimensionDef3 value)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setGADimension3(value);
	}

	public static void LogFiksuEvent(string eventName)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.logFiksuEvent(eventName);
	}

	public static bool IsOpenGL2Enabled()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isOpenGL2Enabled();
	}
	
	/// <summary>
	/// Returns PMDeviceType.Unknown when there is no manager.
	/// </summary>
	public static PMDeviceType GetDeviceType()
	{
		if (Instance == null)
		{
			return PMDeviceType.Unknown;
		}
		
		return Instance.getDeviceType();
	}

	public static string GetDeviceTypeString()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getDeviceTypeString();
	}

	/// <summary>
	/// Returns true without consulting Instance or the platform manager, so it never creates the
	/// manager.
	/// </summary>
	public static bool IsGoodDevice(bool showDescription = false)
	{
		return true;
	}
	
	public static void RegisterInteractiveIconPlace(int x, int y)
	{
		if (Instance == null)
		{
			return;
		}
		
		// Passes -1 as the icon size. The three-argument overload forwards a caller-chosen size.
		Instance.registerInteractiveIconPlace(x, y, -1);
	}

	public static void RegisterInteractiveIconPlace(int x, int y, int iconSize)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.registerInteractiveIconPlace(x, y, iconSize);
	}

	public static void RegisterSceneInteractiveIcon(int iconID)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.registerSceneInteractiveIcon(iconID);
	}
	
	/// <summary>
	/// timeToHide is forwarded unchanged, as in the other unregister calls below.
	/// </summary>
	public static void UnregisterInteractiveIconPlace(int x, int y, float timeToHide)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.unregisterInteractiveIconPlace(x, y, timeToHide);
	}

	public static void UnregisterSceneInteractiveIcon(int iconId, float timeToHide)
	{
		// Same guard as the other wrappers, written as a positive check.
		if (Instance != null)
		{
			Instance.unregisterSceneInteractiveIcon(iconId, timeToHide);
		}
	}
	
	public static void UnregisterAllInteractiveIconPlaces(float timeToHide)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.unregisterAllInteractiveIconPlaces(timeToHide);
	}

	public static void UnregisterAllInteractiveIcons(float timeToHide)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.unregisterAllInteractiveIcons(timeToHide);
	}
	
	/// <summary>
	/// CanShowRateThisApp reports false with no manager, so no rating prompt is offered after
	/// destruction.
	/// </summary>
	public static bool CanShowRateThisApp()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.canShowRateThisApp();
	}
	
	public static void ShowRateThisApp()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.showRateThisApp();
	}
	
	public static void CloseRateThisApp()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.closeRateThisApp();
	}

	public static bool IsFunctionalityEnableInReview(PMFunctionality functionality)
	{
		if (Instance == null)
		{
			return false;
		}
	
		return Instance.isFunctionalityEnableInReview(functionality);
	}

	public static bool IsFunctionalityEnable(PMFunctionality functionality)
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isFunctionalityEnable(functionality);
	}

	/// <summary>
	/// The OpenSharePanel overloads differ only in the extras they carry: a mail title, a screen
	/// position, a texture, or a single message string instead of an item array.
	/// </summary>
	public static void OpenSharePanel(string[] items)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openSharePanel(items);
	}
	
	public static void OpenSharePanel(string[] items, string mailTitle)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openSharePanel(items, mailTitle);
	}
	
	public static void OpenSharePanel(string[] items, Vector2 position)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openSharePanel(items, position);
	}
	

	public static void OpenSharePanel(string[] items, Texture2D tex, string mailTitle)
    {
        if (Instance == null)
        {
            return;
        }
        
        Instance.openSharePanel(items, tex, mailTitle);
    }

    public static void OpenSharePanel(string message, Texture2D tex, string mailTitle)
    {
        if (Instance == null)
        {
            return;
        }
        
        Instance.openSharePanel(message, tex, mailTitle);
    }

    public static void OpenSharePanel(string[] items, string mailTitle, Vector2 position)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openSharePanel(items, mailTitle, position);
	}

	/// <summary>
	/// The gif path is forwarded as given; this class does not check that the file exists.
	/// </summary>
	public static void OpenShareWithGif(string[] items, string gifPath)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openShareWithGif(items, gifPath);
	}

	public static void OpenShareWithGif(string[] items, string gifPath, Vector2 position)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.openShareWithGif(items, gifPath, position);
	}

	public static void ChangeNotificationText(string text)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.changeNotificationText(text);
	}

	/// <summary>
	/// The Facebook wrappers below forward directly. Outcomes arrive through the Facebook events
	/// declared earlier, not through return values.
	/// </summary>
	public static void FacebookLogin()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookLogin();
	}

	public static void FacebookLike()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookLike();
	}

	public static void FacebookLike(string fbPageUrl)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookLike(fbPageUrl);
	}

	public static void FacebookLike(PMFBSite site)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookLike(site);
	}

	public static void FacebookInvite(string subject, string inviteMessage, string inviteLink)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookInvite(subject, inviteMessage, inviteLink);
	}

	public static void FacebookInvite(string subject, string inviteMessage, string inviteLink, List<string> toFBUsers)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookInvite(subject, inviteMessage, inviteLink, toFBUsers);
	}

	public static void FacebookShare(string subject, string link, string picture, string shareMessage)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookShare(subject, link, picture, shareMessage);
	}

	public static void FacebookShareWithTexture(string subject, string link, Texture2D picture, string shareMessage)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookShareWithTexture(subject, link, picture, shareMessage);
	}
	
	public static void FacebookShareForMacOS(string shareMessage, string shareLink)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookShareForMacOS(shareMessage, shareLink);
	}

	public static void FacebookShareForMacOS(string subject, string link, string picture, string shareMessage, string redirectLink)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookShareForMacOS(subject, link, picture, shareMessage, redirectLink);
	}

	public static void FacebookLogout()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookLogout();
	}

	/// <summary>
	/// The completion handler is handed to the platform manager, which decides when it is invoked.
	/// With no manager, the call returns without ever calling it.
	/// </summary>
	public static void FacebookGraphRequest(string path, HTTPMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookGraphRequest(path, httpMethod, parameters, completionHandler);
	}

	public static void FacebookGraphRequest(string path, HTTPMethod httpMethod, Action<string, object> completionHandler)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookGraphRequest(path, httpMethod, completionHandler);
	}

	public static void FacebookGraphRequest(string path, Action<string, object> completionHandler)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookGraphRequest(path, completionHandler);
	}

	/// <summary>
	/// As with the graph requests, completionHandler is never invoked when there is no manager.
	/// </summary>
	public static void FacebookAppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.facebookAppRequest(message, to, data, title, excludeIds, maxRecipents, completionHandler);
	}

	/// <summary>
	/// FacebookUserId and FacebookAccessToken return an empty string when there is no manager.
	/// </summary>
	public static string FacebookUserId()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.facebookUserId();
	}

	public static bool IsFacebookLoggedIn()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isFacebookLoggedIn();
	}

	public static string FacebookAccessToken()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.facebookAccessToken();
	}

	public static bool IsFacebookInitialized()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isFacebookInitialized();
	}

	/// <summary>
	/// Reports false when there is no manager.
	/// </summary>
	public static bool CanUserTweet()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.canUserTweet();
	}

	public static void Tweet(string status)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.tweet(status);
	}

	public static void Tweet(string status, string pathToImage)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.tweet(status, pathToImage);
	}

	public static void Tweet(string status, string pathToImage, string link)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.tweet(status, pathToImage, link);
	}

	public static void TweetWithTexture(string status, Texture2D texture, string link)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.tweetWithTexture(status, texture, link);
	}

	public static void TweetWithUrlGraphic(string status, string urlToImage, string link)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.tweetWithUrlGraphic(status, urlToImage, link);
	}
	
	public static void TwitterFollow(string twitterUser)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.twitterFollow(twitterUser);
	}

	public static void CheckTwitterFollow(string twitterUser)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.checkTwitterFollow(twitterUser);
	}
	
	public static void CopyToClipboard(string text)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.copyToClipboard(text);
	}

	/// <summary>
	/// Returns an empty string with no manager, the same as an empty clipboard.
	/// </summary>
	public static string PasteFromClipboard()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.pasteFromClipboard();
	}

	public static void SetPushNotificationAlert(bool enable)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setPushNotificationAlert(enable);
	}

	public static bool IsWhatsAppAvailable()
	{
		if (Instance == null)
		{
			return false;
		}
		
		return Instance.isWhatsAppAvailable();
	}

	public static void SendWhatsAppMessage(string message)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.sendWhatsAppMessage(message);
	}

	public static void SetInGameplay(bool inGameplay)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setInGameplay(inGameplay);
	}

	public static void BlockAdsAfterBuyingInapp()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.blockAdsAfterBuyingInapp();
	}

	/// <summary>
	/// fireDate and repeatInterval are forwarded as given; this class does not adjust the DateTime
	/// kind.
	/// </summary>
	public static void ScheduleNotificationForDailyBonus(string message, DateTime fireDate, PMCalendarUnit repeatInterval)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.scheduleNotificationForDailyBonus(message, fireDate, repeatInterval);
	}

	public static void ScheduleGameNotification(string message, DateTime fireDate)
	{
		if (Instance == null)
		{
			return;
		}
		
		// Passes null parameters. The overload below forwards an IDictionary.
		Instance.scheduleGameNotification(message, fireDate, null);
	}

	public static void ScheduleGameNotification(string message, DateTime fireDate, IDictionary parameters)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.scheduleGameNotification(message, fireDate, parameters);
	}

	public static void ClearNotificationForDailyBonus()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.clearNotificationForDailyBonus();
	}

	public static void ClearGameNotifications()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.clearGameNotifications();
	}

	public static void ClearReceivedLocalNotifications()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.clearReceivedLocalNotifications();
	}

	public static void GetRewardForCode()
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.getRewardForCode();
	}
	
	/// <summary>
	/// Returns 0 when there is no manager.
	/// </summary>
	public static int GetAvailableIconsCount()
	{
		if (Instance == null)
		{
			return 0;
		}
		
		return Instance.getAvailableIconsCount();
	}

	/// <summary>
	/// The two device-locale getters return an empty string when there is no manager.
	/// </summary>
	public static string GetDeviceLocalization()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getDeviceLocalization();
	}

	public static string GetDeviceLanguage()
	{
		if (Instance == null)
		{
			return string.Empty;
		}
		
		return Instance.getDeviceLanguage();
	}

	public static void SetGameState(PMGameState state)
	{
		if (Instance == null)
		{
			return;
		}
		
		Instance.setGameState(state);
	}
	
	public static PMGameState GetGameState()
	{
		if (Instance == null)
		{
			// Returns PMGameState.main_menu when there is no manager, so callers see the menu
			// state after destruction.
			return PMGameState.main_menu;
		}
		
		return Instance.getGameState();
	}

	#region Methods_Implementation
	/// <summary>
	/// Private forwarders: each calls the matching member on platformPluginManager, which
	/// StartPluginManager assigns before returning.
	/// </summary>
	private void changeConsents()
	{
		platformPluginManager.ChangeConsents();
	}
	private void showUpdatePopup()
	{
		platformPluginManager.ShowUpdatePopup();
	}

	private void showPopup(string title, string message, string[] buttons)
	{
		platformPluginManager.ShowPopup(title, message, buttons);
	}
	
	private void showPrompt(string title, string message, string[] placeHolders, bool autocomplete)
	{
		platformPluginManager.ShowPrompt(title, message, placeHolders, autocomplete);
	}

	private string getRemoteParameter(string key)
	{
		// A null dictionary is treated as "no parameters at all", and the warning blames a failed
		// server read.
		if (platformPluginManager.RemoteParameters == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have any parameters from server,probably connections problem, parameters are not readed in xml", PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		// A missing key yields an empty string, the same result as a null dictionary.
		if (!platformPluginManager.RemoteParameters.ContainsKey(key))
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have parameter with key=" + key + " in server xml", PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		// The stored value is converted with ToString through object, whatever type the dictionary
		// holds. A stored integer 5 would come back as "5".
		return ((object)platformPluginManager.RemoteParameters[key]).ToString();
	}
	
	/// <summary>
	/// Same null-then-missing-key checks as getRemoteParameter, but LocalParameters yields strings,
	/// which are returned directly.
	/// </summary>
	private string getLocalParameter(string key)
	{
		if (platformPluginManager.LocalParameters == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have any parameters", PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		
		if (!platformPluginManager.LocalParameters.ContainsKey(key))
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have parameter with key=" + key, PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		
		return platformPluginManager.LocalParameters[key];
	}
	
	/// <summary>
	/// Linear reverse lookup over LocalParameters.
	/// </summary>
	private string getLocalParameterKey(string value)
	{
		if (platformPluginManager.LocalParameters == null)
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have any parameters", PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		
		// ContainsValue scans the values first, so a hit costs two passes over the dictionary.
		if (!platformPluginManager.LocalParameters.ContainsValue(value))
		{
			if (PMLogger.DEBUG)
			{
				PMLogger.Log("WARNING: Plugin Manager dont have parameter with value=" + value, PMLogLevel.LOW);
			}
			
			return string.Empty;
		}
		
		// Returns the first key whose value matches, in enumeration order. With {a: "1", b: "1"},
		// either a or b can come back, since Dictionary does not guarantee its enumeration order.
		foreach (KeyValuePair<string, string> pair in platformPluginManager.LocalParameters)
		{
			if (pair.Value == value)
			{
				return pair.Key;
			}
		}

		return string.Empty;
	}

	private void showAdIfPossible(bool rateIsAppAvailable)
	{
		platformPluginManager.ShowAdIfPossible(rateIsAppAvailable);
	}

	private void showAdWithVariant(string adVariant, bool alwaysShow)
	{
		// Upper-casing happens here, so all three public ShowAdWithVariant overloads send an
		// upper-case variant. ToUpper uses the current culture, so the result follows the device
		// locale's casing rules.
		platformPluginManager.ShowAdWithVariant(adVariant.ToUpper(), alwaysShow);
	}

	private bool isAdCached(string adVariant)
	{
		return platformPluginManager.IsAdCached(adVariant);
	}
	
	private void cacheAdWithVariant(string adVariant)
	{
		platformPluginManager.CacheAdWithVariant(adVariant);
	}

	private void showCachedAdWithVariant(string adVariant)
	{
		platformPluginManager.ShowCachedAdWithVariant(adVariant);
	}

	private void showBanner(BannerPosition bannerPosition)
	{
	}
	
	private void showBannerWithVariant(string bannerVariant, BannerPosition bannerPosition)
	{
	}

	private void hideBanner()
	{
	}

	private void showScreenAd()
	{
	}

	private void hideScreenAd()
	{
		platformPluginManager.HideScreenAd();
	}

	private void blockAllAds()
	{
		platformPluginManager.BlockAllAds();
	}

	private void unlockAllAds()
	{
		platformPluginManager.UnlockAllAds();
	}

	private void showMoreGames()
	{
		platformPluginManager.ShowMoreGames();
	}

	private int countMoreGames()
	{
		return platformPluginManager.CountMoreGames();
	}

	private void checkCloudSaves()
	{
		platformPluginManager.CheckCloudSaves();
	}

	private void showSelectUI()
    {
        platformPluginManager.ShowSelectUI();
    }

	private void saveGame(string fileName, byte[] data)
    {
        platformPluginManager.SaveGame(fileName, data);
    }
	
	private void saveGame(string fileName, byte[] data, byte[] texture)
	{
		platformPluginManager.SaveGame(fileName, data, texture);
	}

	private void deleteGame(string fileName)
    {
        platformPluginManager.DeleteGame(fileName);
    }

	private void loadGameData(string fileName)
    {
        platformPluginManager.LoadGameData(fileName);
    }

	private void sendView(string appScreen)
	{
		platformPluginManager.SendView(appScreen);
	}

	private void sendEvent(string category, string action, string label)
	{
		platformPluginManager.SendEvent (category, action, label);
	}


	private void sendEvent(string category, string action, string label, long value, string key, string val)
	{
		platformPluginManager.SendEvent (category, action, label, value, key, val);
	}
	
	private void sendTiming(string category, long intervalInMilliseconds)
	{
		platformPluginManager.SendTiming (category, intervalInMilliseconds);
	}

	private void setKey(string key, string value)
	{
		platformPluginManager.SetKey (key, value);
	}

	private void enableAdvertisingIdCollection()
	{
		platformPluginManager.EnableAdvertisingIdCollection();
	}

	private void clearKey(string key)
	{
		platformPluginManager.ClearKey (key);
	}

	private void setDryRun(bool mode)
	{
		platformPluginManager.SetDryRun (mode);
	}

	private void createTransaction(string transactionId, string affiliation, float revenue, float tax, float shipping, string currencyCode)
	{
		platformPluginManager.CreateTransaction(transactionId, affiliation, revenue, tax, shipping, currencyCode);
	}

	private void createItem(string transactionId, string name, string sku, string category, float price, int quantity, string currencyCode)
	{
		platformPluginManager.CreateItem(transactionId, name, sku, category, price, quantity, currencyCode);
	}

	private void showLeaderboard(string leaderboard, LeaderboardTimeScope timeScope)
	{
		this.platformPluginManager.ShowLeaderboard(leaderboard, timeScope);
	}

	private void showLeaderboards(LeaderboardTimeScope timeScope)
	{
		this.platformPluginManager.ShowLeaderboards(timeScope);
	}

	private bool isAchievementReached(string achievementId)
	{
		return this.platformPluginManager.IsAchievementReached(achievementId);
	}

	private void reportAchievement(string achevemenetId, float percent)
	{
		this.platformPluginManager.ReportAchievement(achevemenetId, percent);
	}

	private void reportAchievementStep(string achevemenetId, int step)
	{
		this.platformPluginManager.ReportAchievementStep(achevemenetId, step);
	}

	private void resetAchievements()
	{
		this.platformPluginManager.ResetAchievements();
	}
	
	private void showAchievements()
	{
		this.platformPluginManager.ShowAchievements();
	}
	
	private void reportScore(int score, string leaderboard)
	{
		this.platformPluginManager.ReportScore(score, leaderboard);
	}

	private void getWorldRank(string leaderboard)
	{
		this.platformPluginManager.GetWorldRank(leaderboard);
	}

	private void getLeaderboardBestScore(string leaderboardId, LeaderboardTimeScope timeScope)
	{
		this.platformPluginManager.GetLeaderboardBestScore(leaderboardId, timeScope);
	}

	private string getGameCenterPlayerName()
	{
		return this.platformPluginManager.GetGameCenterPlayerName();
	}

	private void initInapps(string[] keys)
	{
		this.platformPluginManager.InitInapps(keys);
	}
	
	private void buyInapp(string key)
	{
		this.platformPluginManager.BuyInapp(key);
	}
	
	private void buyInapp(string key, string type, string offerName)
	{
		this.platformPluginManager.BuyInapp(key, type, offerName);
	}

	private void buyInapp(string key, bool isConsumable)
	{
		this.platformPluginManager.BuyInapp(key, isConsumable);
	}
	
	private void consumeInapp(string key)
	{
		this.platformPluginManager.ConsumeInapp(key);
	}

	private bool isInappBought(string key)
	{
		return this.platformPluginManager.IsInappBought(key);
	}

	private bool isInappInited(string key)
	{
		return this.platformPluginManager.IsInappInited(key);
	}

	private bool inappBoughtForRealMoney(string key)
	{
		return this.platformPluginManager.InappBoughtForRealMoney(key);
	}
	
	private void restoreInapps()
	{
		this.platformPluginManager.RestoreInapps();
	}

	private bool isInappLock(string key)
	{
		return this.platformPluginManager.IsInappLock(key);
	}

	private void displayAppInStore(string appId)
	{
		this.platformPluginManager.DisplayAppInStore(appId);
	}

	private void displayAppInStore(string appId, string campaignId, string affiliateId)
	{
		this.platformPluginManager.DisplayAppInStore(appId, campaignId, affiliateId);
	}

	private void displayAppInStore(string appId, string banner)
	{
		this.platformPluginManager.DisplayAppInStore(appId, banner);
	}

	private void openWebView(string url)
	{
		this.platformPluginManager.OpenWebView(url);
	}

	private void openSupport()
	{
		this.platformPluginManager.OpenSupport();
	}

	private void displayAppReviewPage(string appId)
	{
		this.platformPluginManager.DisplayAppReviewPage(appId);
	}

	private void requestReview()
	{
		this.platformPluginManager.RequestReview();
	}

	private bool showMailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		return this.platformPluginManager.ShowMailComposer(toAddress, subject, text, isHTML);
	}

	private bool showMailComposer(string toAddress, string subject, string text, string imageUrl)
	{
		return this.platformPluginManager.ShowMailComposer(toAddress, subject, text, imageUrl);
	}

	private bool showMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename,
	                                            string toAddress, string subject, string body, bool isHTML)
    {
        return this.platformPluginManager.ShowMailComposerWithAttachment(filePathToAttachment, attachmentMimeType, attachmentFilename,
		                                                                                        toAddress, subject, body, isHTML);
    }

	private bool showSMSComposer(string body)
	{
		return this.platformPluginManager.ShowSMSComposer(body);
	}

	private bool showSMSComposer(string[] recipients, string body)
    {
        return this.platformPluginManager.ShowSMSComposer(recipients, body);
    }

	private bool isSMSAvailable()
	{
		return this.platformPluginManager.IsSMSAvailable();
	}

	private bool isEmailAvailable()
	{
		return this.platformPluginManager.IsEmailAvaileable();
	}


	private string getInappCurrencyCode(string key)
	{
		return this.platformPluginManager.GetInappCurrencyCode(key);
	}

	private string getInappPrice(string key, bool getFormattedPrice, out string priceSymbol)
	{
		return this.platformPluginManager.GetInappPrice(key, getFormattedPrice, out priceSymbol);
	}

    private string getInappPriceWithoutSpecialCharacters(string key)
	{
        return this.platformPluginManager.GetInappPriceWithoutSpecialCharacters(key);
    }


	private string getAppLink()
	{
		return this.platformPluginManager.GetAppLink();
	}

	private void refreshConfig()
	{
		this.platformPluginManager.RefreshConfig();
	}

	private void refreshConfig(string configUrl)
	{
		this.platformPluginManager.RefreshConfig(configUrl);
	}

	private void refreshConfig(Dictionary<string, string> config)
	{
		this.platformPluginManager.RefreshConfig(config);
	}

	private bool isInReview()
	{
		return this.platformPluginManager.IsInReview();
	}

	private void unlockInapp(string key)
	{
		this.platformPluginManager.UnlockInapp(key);
	}

	private void checkThatAppsAreInstalled(string[] appIds)
	{
		this.platformPluginManager.CheckThatAppsAreInstalled(appIds);
	}
	
	private bool appIsInstalled(string appId)
	{
		return this.platformPluginManager.AppIsInstalled(appId);
	}

	private bool isAnyVideoAdAvailable(string variant)
	{
		return this.platformPluginManager.IsAnyVideoAdAvaileable(variant);
	}

	private void showVideoForCoin(string variant, bool ignoreBlockAllAds)
	{
		this.platformPluginManager.ShowVideoForCoin(variant, ignoreBlockAllAds);
	}

	private void cacheVideo(string variant)
	{
        // Checks Instance again even though the public caller already did. If wasDestroyed was set
        // in between, the video is not cached.
        if (Instance != null)
        {
            this.platformPluginManager.CacheVideo(variant);
        }
	}

	private void showOfferWall(string variant)
	{
		this.platformPluginManager.ShowOfferWall(variant);
	}

	private void getOfferWallPoints(string variant)
	{
		this.platformPluginManager.GetOfferWallPoints(variant);
	}

	private void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		this.platformPluginManager.LogEvent(eventName, parameters);
	}

	private void logGAEvent(string[] parameters)
	{
		this.platformPluginManager.LogGAEvent(parameters);
	}

	private void logGAEventWithValue(string[] parameters, float value)
	{
		this.platformPluginManager.LogGAEventWithValue(parameters, value);
	}

	private void logGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3, int score)
	{
		this.platformPluginManager.LogGAProgressionEvent(progressionStatus, progression1, progression2, progression3, score);
	}

	private void logGAProgressionEvent(GAProgressionStatus progressionStatus, string progression1, string progression2, string progression3)
	{
		this.platformPluginManager.LogGAProgressionEvent(progressionStatus, progression1, progression2, progression3);
	}

	private void logGAResourcessEvent(GAResourceFlowType flowType,string currency, int amount, string itemType, string itemId)
	{
		this.platformPluginManager.LogGAResourcessEvent(flowType, currency, amount, itemType, itemId);
	}

	/// <summary>
	/// These four GA members are public, so callers can reach them on Instance directly. That path
	/// skips the null check the static wrappers perform.
	/// </summary>
	public void logGABusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
	{
		this.platformPluginManager.LogGABusinessEvent(currency, amount, itemType, itemId, cartType, receipt);
	}

	public void setGADimension1(GADimensionDef1 value)
	{
		this.platformPluginManager.SetGADimension1(value);
	}

	public void setGADimension2(GADimensionDef2 value)
	{
		this.platformPluginManager.SetGADimension2(value);
	}

	public void setGADimension3(GADimensionDef3 value)
	{
		this.platformPluginManager.SetGADimension3(value);
	}

	private void logFiksuEvent(string eventName)
	{
		this.platformPluginManager.LogFiksuEvent(eventName);
	}

	private bool isOpenGL2Enabled()
	{
		return this.platformPluginManager.IsOpenGL2Enabled();
	}
	
	private PMDeviceType getDeviceType()
	{
		return platformPluginManager.GetDeviceType();
	}

	private string getDeviceTypeString()
	{
		return platformPluginManager.GetDeviceTypeString();
	}

	private void registerInteractiveIconPlace(int x, int y, int iconSize)
	{
		platformPluginManager.RegisterInteractiveIconPlace(x, y, iconSize);
	}

	private void registerSceneInteractiveIcon(int iconID)
	{
		platformPluginManager.RegisterSceneInteractiveIcon(iconID);
	}

	private void unregisterInteractiveIconPlace(int x, int y, float timeToHide)
	{
		platformPluginManager.UnregisterInteractiveIconPlace(x, y, timeToHide);
	}

	private void unregisterSceneInteractiveIcon(int iconId, float timeToHide)
	{
		platformPluginManager.UnregisterSceneInteractiveIcon(iconId, timeToHide);
	}

	private void unregisterAllInteractiveIconPlaces(float timeToHide)
	{
		platformPluginManager.UnregisterAllInteractiveIconPlaces(timeToHide);
	}

	private void unregisterAllInteractiveIcons(float timeToHide)
	{
		platformPluginManager.UnregisterAllInteractiveIcons(timeToHide);
	}

	private bool canShowRateThisApp()
	{
		return platformPluginManager.CanShowRateThisApp();
	}

	private void showRateThisApp()
	{
		platformPluginManager.ShowRateThisApp();
	}

	private void closeRateThisApp()
	{
		platformPluginManager.CloseRateThisApp();
	}

	private bool isFunctionalityEnableInReview(PMFunctionality functionality)
	{
		return platformPluginManager.IsFunctionalityEnableInReview(functionality);
	}

	private bool isFunctionalityEnable(PMFunctionality functionality)
	{
		return platformPluginManager.IsFunctionalityEnable(functionality);
	}

	private void openSharePanel(string[] items)
	{
		platformPluginManager.OpenSharePanel(items);
	}

    private void openSharePanel(string shareMsg, Texture2D tex, string mailTitle)
    {
        platformPluginManager.OpenSharePanel(shareMsg, tex, mailTitle);
    }

    private void openSharePanel(string[] items, string mailTitle)
	{
		platformPluginManager.OpenSharePanel(items, mailTitle);
	}
	
	private void openSharePanel(string[] items, Vector2 position)
	{
		platformPluginManager.OpenSharePanel(items, position);
	}

	private void openSharePanel(string[] items, string mailTitle, Vector2 position)
	{
		platformPluginManager.OpenSharePanel(items, mailTitle, position);
	}

	private void openSharePanel(string[] items, Texture2D tex, string mailTitle)
	{
		platformPluginManager.OpenSharePanel(items, tex, mailTitle);
	}

	private void openShareWithGif(string[] items, string gifPath)
	{
		platformPluginManager.OpenShareWithGif(items, gifPath);
	}

	private void openShareWithGif(string[] items, string gifPath, Vector2 position)
	{
		platformPluginManager.OpenShareWithGif(items, gifPath, position);
	}

	private void changeNotificationText(string text)
	{
		platformPluginManager.ChangeNotificationText(text);
	}

	private void facebookLogin()
	{
		platformPluginManager.FacebookLogin();
	}

	private void facebookLike()
	{
		platformPluginManager.FacebookLike();
	}

	private void facebookLike(string fbPageUrl)
	{
		platformPluginManager.FacebookLike(fbPageUrl);
	}

	private void facebookLike(PMFBSite site)
	{
		platformPluginManager.FacebookLike(site);
	}

	private void facebookInvite(string subject, string inviteMessage, string inviteLink)
	{
		platformPluginManager.FacebookInvite(subject, inviteMessage, inviteLink);
	}
	
	private void facebookInvite(string subject, string inviteMessage, string inviteLink, List<string> toFBUsers)
	{
		platformPluginManager.FacebookInvite(subject, inviteMessage, inviteLink, toFBUsers);
	}

	private void facebookShare(string subject, string link, string picture, string shareMessage)
	{
		platformPluginManager.FacebookShare(subject, link, picture, shareMessage);
	}
	
	private void facebookShareWithTexture(string subject, string link, Texture2D picture, string shareMessage)
	{
		platformPluginManager.FacebookShareWithTexture(subject, link, picture, shareMessage);
	}
	
	private void facebookShareForMacOS(string shareMessage, string shareLink)
	{
		platformPluginManager.FacebookShareForMacOS(shareMessage, shareLink);
	}

	private void facebookShareForMacOS(string subject, string link, string picture, string shareMessage, string redirectUrl)
	{
		platformPluginManager.FacebookShareForMacOS(subject, link, picture, shareMessage, redirectUrl);
	}

	private void facebookLogout()
	{
		platformPluginManager.FacebookLogout();
	}

	private void facebookGraphRequest(string path, HTTPMethod httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		platformPluginManager.FacebookGraphRequest(path, httpMethod, parameters, completionHandler);
	}

	private void facebookGraphRequest(string path, HTTPMethod httpMethod, Action<string, object> completionHandler)
	{
		platformPluginManager.FacebookGraphRequest(path, httpMethod, completionHandler);
	}

	private void facebookGraphRequest(string path, Action<string, object> completionHandler)
	{
		platformPluginManager.FacebookGraphRequest(path, completionHandler);
	}

	private void facebookAppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, Action<string, object> completionHandler)
	{
		platformPluginManager.FacebookAppRequest(message, to, data, title, excludeIds, maxRecipents, completionHandler);
	}

	private string facebookUserId()
	{
		return platformPluginManager.FacebookUserId();
	}

	private bool isFacebookLoggedIn()
	{
		return platformPluginManager.IsFacebookLoggedIn();
	}

	private string facebookAccessToken()
	{
		return platformPluginManager.FacebookAccessToken();
	}

	private bool isFacebookInitialized()
	{
		return platformPluginManager.IsFacebookInitialized();
	}

	private bool canUserTweet()
	{
		return platformPluginManager.CanUserTweet();
	}

	private void tweet(string status)
	{
		platformPluginManager.Tweet(status);
	}

	private void tweet(string status, string pathToImage)
	{
		platformPluginManager.Tweet(status, pathToImage);
	}

	private void tweet(string status, string pathToImage, string link)
	{
		platformPluginManager.Tweet(status, pathToImage, link);
	}

	private void tweetWithTexture(string status, Texture2D texture, string link)
	{
		platformPluginManager.TweetWithTexture(status, texture, link);
	}

	private void tweetWithUrlGraphic(string status, string url, string link)
	{
		platformPluginManager.TweetWithUrlGraphic(status, url, link);
	}

	private void twitterFollow(string twitterUser)
	{
		platformPluginManager.TwitterFollow(twitterUser);
	}

	private void checkTwitterFollow(string twitterUser)
	{
		platformPluginManager.CheckTwitterFollow(twitterUser);
	}

	private void copyToClipboard(string clipboard)
	{
		platformPluginManager.CopyToClipboard(clipboard);
	}

	private string pasteFromClipboard()
	{
		return platformPluginManager.PasteFromClipboard();
	}

	private void setPushNotificationAlert(bool enable)
	{
		platformPluginManager.SetPushNotificationAlert(enable);
	}

	private bool isWhatsAppAvailable()
	{
		return platformPluginManager.IsWhatsAppAvailable();
	}
	
	private void sendWhatsAppMessage(string message)
	{
		platformPluginManager.SendWhatsAppMessage(message);
	}

	private void setInGameplay(bool inGameplay)
	{
		platformPluginManager.SetInGameplay(inGameplay);
	}

	private void blockAdsAfterBuyingInapp()
	{
		platformPluginManager.BlockAdsAfterBuyingInapp();
	}

	private void scheduleNotificationForDailyBonus(string message, DateTime fireDate, PMCalendarUnit repeatInterval)
	{
		platformPluginManager.ScheduleNotificationForDailyBonus(message, fireDate, repeatInterval);
	}

	private void scheduleGameNotification(string message, DateTime fireDate, IDictionary parameters)
	{
		platformPluginManager.ScheduleGameNotification(message, fireDate, parameters);
	}

	private void clearNotificationForDailyBonus()
	{
		platformPluginManager.ClearNotificationForDailyBonus();
	}

	private void clearGameNotifications()
	{
		platformPluginManager.ClearGameNotifications();
	}

	private void clearReceivedLocalNotifications()
	{
		platformPluginManager.ClearReceivedLocalNotifications();
	}

	private void getRewardForCode()
	{
		platformPluginManager.GetRewardForCode();
	}

	private int getAvailableIconsCount()
	{
		return platformPluginManager.GetAvailableIconsCount();
	}

	private string getDeviceLocalization()
	{
		return platformPluginManager.GetDeviceLocalization();
	}

	private string getDeviceLanguage()
	{
		return platformPluginManager.GetDeviceLanguage();
	}

	private void setGameState(PMGameState state)
	{
		platformPluginManager.SetGameState(state);
	}

	private PMGameState getGameState()
	{
		return platformPluginManager.GetGameState();
	}
	#endregion

	private static bool isPluginManagerOnScene()
	{
		// Unity's FindObjectsOfType returns only active objects, so an inactive PluginManager in
		// the scene is not found and not adopted.
		UnityEngine.Object[] pluginManagerInstances = FindObjectsOfType(typeof(PluginManager));
		
		if (pluginManagerInstances.Length == 0)
		{
			return false;
		}
		
		return true;
	}
	
	private static PluginManager FindPluginManagerOnScene()
	{
		// Called only after isPluginManagerOnScene found at least one instance, so at that point
		// the cast result is non-null.
		return (PluginManager) FindObjectOfType(typeof(PluginManager));
	}
	
	/// <summary>
	/// Changes the screen resolution, then makes four helpers recalculate their sizes. It does not
	/// read Instance, so it never creates the manager.
	/// </summary>
	public static void SetResolution (int width, int height, bool fullScreen, int preferredRefreshRate = 0)
	{
		// Unity applies a resolution switch when the current frame finishes, not at the moment of
		// this call.
		Screen.SetResolution(width, height, fullScreen, preferredRefreshRate);
		ValvitixCameraScript.RecalculateCameraSize ();
		PMTesterGUI.RecalculateScreenSize ();
		PMFPS.RecalculateScreenSize ();
		Console.RecalculateScreenSize ();
	}
}
