/*
 * Holds the shared state, events and abstract platform hooks for an abstract MonoBehaviour behind
 * IPlatformPluginManager. Concrete subclasses supply the store, leaderboard, achievement, popup,
 * mail and ad-showing methods, while the fields here hold configuration dictionaries, ad timing
 * values, sequence readers and flags for those methods to read and update. Callers reach
 * configuration through RemoteParameters, LocalParameters and PMPushes, which return the live
 * collections themselves. The static GetLocalParameters also works without a reference, but it
 * depends on the static instance field having been set. The field initializers run when Unity
 * constructs the component, so their defaults are in place before any Unity lifecycle method runs.
 */
using UnityEngine;
using PM.RateThisApp;
using System.Collections;
using System.Collections.Generic;
using System;
using PM.NotificationCenter;
using PM.FreePoints;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	#region Variables
	#region ConstVariables
	
	#endregion
	
	#region SingletonVariables
	/// <summary>
	/// Single static reference used by GetLocalParameters. It is null until something assigns it,
	/// and GetLocalParameters checks for that case.
	/// </summary>
	private static PlatformPluginManager instance;
	#endregion
	
	#region EventVariables
	/// <summary>
	/// These are field-like events, so outside code can only add or remove handlers. Each
	/// underlying delegate stays null until the first handler is added, so any raise needs a null
	/// check or a null-conditional call.
	/// </summary>
	public event AdActionString StartWithShortcutItemEvent;

	public event AdActionStrings CheckAppsInstalledEvent;

	public event AdAction EndOfAdEvent;

	public event AdAction AdFailEvent;

	public event AdAction DisableAllTouchesEvent;

	/// <summary>
	/// The private delegate fields from here down are hidden from debugger variable views by
	/// DebuggerBrowsableState.Never, but they still exist at runtime. Each starts null and remains
	/// null until a handler is assigned, so calling one directly without a check throws
	/// NullReferenceException.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzd;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bze;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzf;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzg;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionDoubleString bzh;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionDoubleString bzi;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString bzj;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzk;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString bzl;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzm;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionInt bzn;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzo;

	/// <summary>
	/// Unlike the parameterless fields around it, this delegate hands its handler a byte array. A
	/// handler can receive null if the invoker passes null.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<byte[]> bzp;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzq;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzr;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzs;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzt;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzu;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString bzv;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzw;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzx;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzy;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction bzz;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction caa;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cab;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cac;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cad;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cae;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString caf;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PMActionString cag;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PMActionString cah;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PMActionString cai;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PMActionString caj;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cak;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cal;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString can;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionDoubleString cao;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cap;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString caq;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cas;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cat;
	
	/// <summary>
	/// A two-argument delegate whose handler receives a string together with a bool. The field at
	/// 251 has the same shape.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<string, bool> cau;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cav;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction caw;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cax;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cay;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction caz;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionInt cba;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbb;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbc;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbd;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionInt cbe;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<int, string> cbf;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionInt cbg;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbh;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cbi;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbj;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<UnityEngine.Texture2D> cbk;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbl;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbm;

	/// <summary>
	/// Carries a typed Dictionary&lt;string, object&gt;, while the field at 218 carries the
	/// non-generic IDictionary. Handlers for the two are not interchangeable without a cast.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<Dictionary<string, object>> cbn;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbo;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<System.Collections.IDictionary> cbp;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbq;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbr;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbs;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbt;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cbu;
	
	/// <summary>
	/// Both this field and the next take two ints. Only their names tell them apart, so a handler
	/// wired to the wrong one still compiles.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<int, int> cbv;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<int, int> cbw;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cbx;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cby;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString cbz;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<string, bool> cca;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccb;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<PMFacebookInfo> ccc;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccd;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cce;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccf;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccg;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cch;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cci;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccj;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction cck;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString ccl;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction ccm;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionDoubleString ccn;
	
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionTripleString cco;
	
	/// <summary>
	/// The reward-result delegates have readable names and differ in shape. The failure delegate
	/// passes one string, and the success delegate passes a string and an int.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdActionString failToGetRewardEvent;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private AdAction<string, int> getRewardSuccessEvent;
	
	/// <summary>
	/// This is a public static delegate field, not an event. Any code can replace every handler
	/// with = or invoke it directly. It belongs to the type rather than to the component, so its
	/// handlers stay attached after the component is destroyed until someone clears them.
	/// </summary>
	public static AdAction ConfigurationWasChangedEvent;
	#endregion
	
	#region PublicVariables
	
	/// <summary>
	/// Returns the protected dictionary itself, so changes a caller makes are seen by every other
	/// reader. The property yields null until remoteParameters has been assigned.
	/// </summary>
	public Dictionary<string, string> RemoteParameters
	{
		get
		{
			return this.remoteParameters;
		}
	}
	
	/// <summary>
	/// Unity serializes a public array field on a MonoBehaviour, so its contents can come from the
	/// Inspector as well as from code.
	/// </summary>
	public string[] BlockedProviders;
	#endregion
	
	#region PublicProtectedVariables
	/// <summary>
	/// Exposes pushesQueue directly. Adding or removing through this property changes the queue the
	/// class itself uses.
	/// </summary>
	public List<PMPush> PMPushes
	{
		get
		{
			return this.pushesQueue;
		}
	}
	
	/// <summary>
	/// Static read-only view of the protected static xmlUrl. Only this class and its subclasses can
	/// set the value, and it is shared by all instances.
	/// </summary>
	public static string XmlUrl
	{
		get
		{
			return PlatformPluginManager.xmlUrl;
		}
	}
	#endregion
	
	#region ProtectedVariables
	protected Dictionary<string, string> remoteParameters;
	
	protected Dictionary<string, string> localXML;
	
	protected Dictionary<string, string> localParameters;

	/// <summary>
	/// Instance counterpart to GetLocalParameters. It returns the same dictionary reference, not a
	/// snapshot.
	/// </summary>
	public Dictionary<string, string> LocalParameters
	{
		get
		{
			return this.localParameters;
		}
	}

	/// <summary>
	/// Gives code without a component reference the local parameters. If instance is null the
	/// method returns null. If instance exists but its localParameters was never assigned, the
	/// result is also null, so callers must handle null in both cases.
	/// </summary>
	public static Dictionary<string, string> GetLocalParameters()
	{
		if (instance != null)
			return instance.localParameters;
		return null;
	}
	
	protected PMProvidersManager providers;
	
	protected string appstoreLang;
	
	protected string androidLang;
	
	protected bool isCachedAd;
	
	protected int failCounter;
	
	protected int failBannerCounter;
	
	protected bool isInitialized;
	
	protected bool isXMLReaded;
	
	protected bool readingXML;
	
	/// <summary>
	/// Unlike the plain bools around it, ad-shown state is held in a PMSemafor object. Code that
	/// touches it needs a non-null instance first.
	/// </summary>
	protected PMSemafor adShowed;
	
	protected bool moreGamesShowed;
	
	protected bool buyingInAppInProgress;
	
	protected bool gameCenterDisplayed;
	
	protected bool etceteraDisplayed;
	
	private int backdoorSemafor;
	
	protected bool blockAllAds;

	protected bool inGameplay;
	/// <summary>
	/// These two private fields are visible only to this class, not to subclasses, unlike most of
	/// the state in this region.
	/// </summary>
	private float tryRTATime;
	private bool waitForRTA;

	protected string dailyBonusMessage;
	
	protected DateTime dailyBonusData;
	
	protected PMCalendarUnit dailyBonusRepeat;

	protected List<PMGameNotif> gameNotifications;

	protected List<PMPair<string, DateTime>> gameConfigNotifications;
	
	protected PMBannersMechanism bannersMechanism;

	protected ConsentManager consentManager;
	
	protected PMFreePointsEarning freePoints;
	
	protected PMInteractiveIconsManager interactiveIcons;
	
	protected PMRTA rta;
	
	protected List<PMPush> pushesQueue;

	protected PMAdTracker adTracker;
	
	protected PMAdSemafor interstitialSemafor;
	
	protected bool firstFirstLaunch;
	
	protected bool isPMReady;
	protected bool isLandscape;
	
	protected static string xmlUrl;
	
	protected float delayBetweenAds;
	
	protected float delayBeforeFirstAdInFirstSession;
	
	protected bool noAdsInFirstSession;
	
	protected float delayBeforeFirstAd;
	
	protected float sessionTime;
	
	protected float sessionStartTime;
	
	protected System.DateTime timeOfChangeVersion;
	
	protected string updateString;
	
	protected bool doubleAdsOn;
	
	/// <summary>
	/// Because this is a stack, the most recently pushed configuration dictionary is the one that
	/// Peek or Pop returns first.
	/// </summary>
	private Stack<Dictionary<string, string>> xmlConfigs;
	
	protected AdSequenceReader adSequence;
	
	protected AdSequenceReader saveAdsSequence;
	
	protected AdSequenceReader doubleAdsSequence;
	
	protected AdSequenceReader saveBannersSequence;
	
	protected AdSequenceReader moreGamesSequence;
	
	/// <summary>
	/// The dictionary is keyed by string, so a lookup with a key that was never added throws on the
	/// indexer and returns false from TryGetValue.
	/// </summary>
	protected Dictionary<string, AdSequenceReader> adSequences;

	private bool consentReady;
	#endregion
	
	#region PrivateVariables
	/// <summary>
	/// Both timestamps come from DateTime.Now when the component is constructed. They are therefore
	/// in local time, and elapsed-time checks start from creation rather than from a zero value.
	/// </summary>
	protected DateTime lastConfigRefresh = System.DateTime.Now;
	protected DateTime lastAppInstalledRefresh = System.DateTime.Now;
	protected float configRefreshDelay = 10;
	
	protected float lastTimeOfShowingAd = -1000;
	/// <summary>
	/// Starts as a real Ad object rather than null, so code can read members of lastAd before any
	/// ad has been shown without a null check.
	/// </summary>
	protected Ad lastAd = new Ad(String.Empty);

	protected bool tryToShowFirstAd = true;
	protected bool firstSession = true;

	protected float timeOfLaunch = 30.0f;

	protected string appId = String.Empty;
	
	protected float xmlUpdateIntervalHours = 2.0f;
	
	/// <summary>
	/// The string and its parts array start out consistent. "0.0" has two dot-separated parts,
	/// matching the two zeroed ints in actualVersionParts. Any code that updates one should keep
	/// the other in step.
	/// </summary>
	protected string actualVersion = "0.0";
	
	protected int[] actualVersionParts = new int[2];

	/// <summary>
	/// Holds one bool per name in PMFunctionality, all false at start. For example, an enum with
	/// five names gives length 5. Indexing by casting an enum value to int only lands in range
	/// while the values run contiguously from 0, and names sharing a value still each add a slot.
	/// </summary>
	protected bool[] functionalityMatrix = new bool[System.Enum.GetNames(typeof(PMFunctionality)).Length];
	/// <summary>
	/// The game state begins at main_menu, so any logic keyed on gameState treats a new component
	/// as being in the main menu until told otherwise.
	/// </summary>
	protected PMGameState gameState = PMGameState.main_menu; 
	protected float autoCacheDelay = 1.5f;
	
	/// <summary>
	/// The App Store version pair mirrors actualVersion and actualVersionParts. It has the same
	/// "0.0" start and two zeroed parts, so a comparison before any store data arrives sees equal
	/// versions.
	/// </summary>
	protected string actualVersionOnAppstore = "0.0";
	
	protected int[] actualVersionOnAppstoreParts = new int[2];
	
	protected float pmBackgroundDelayAd = 30.0f;

	protected float CPRefreshTime = 10.0f;
	
	protected float backgroundRateTime = 1.0f;
	
	/// <summary>
	/// Both instants are marked DateTimeKind.Utc, unlike the DateTime.Now values above, which are
	/// local. DateTime subtraction ignores Kind, so comparing across the two groups needs one side
	/// converted first.
	/// </summary>
	protected DateTime readingConfigTime = new System.DateTime (1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);

	protected DateTime backgroundBeginTime = new System.DateTime (1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);

	private string variantBeforeConsent = string.Empty;
	
	#endregion
	#endregion
	
	#region MethodVariables
	#region ConstMethodVariables
	
	#endregion
	
	#region AbstractPublicMethods
	/// <summary>
	/// All members under these abstract regions must be overridden by a concrete subclass. Unity
	/// cannot add an abstract type as a component, so only such a subclass can be attached to a
	/// GameObject.
	/// </summary>
	public abstract void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope);

	public abstract void ShowLeaderboards(LeaderboardTimeScope timeScope);

	/// <summary>
	/// Returns a bool synchronously, unlike the void reporting and showing methods nearby, whose
	/// outcomes, if any, cannot come back as a return value.
	/// </summary>
	public abstract bool IsAchievementReached(string achievementId);

	public abstract void ReportAchievement(string achievementId, float percent);

	public abstract void ResetAchievements();

	public abstract void ShowAchievements();

	public abstract void ReportScore(int score, string leaderboardId);

	public abstract void GetWorldRank(string leaderboard);

	public abstract string GetGameCenterPlayerName();

	public abstract void InitInapps(string[] keys);
	
	public abstract void BuyInapp(string key);

	public abstract bool IsInappBought(string key);

	public abstract void DisplayAppInStore(string appId);

	/// <summary>
	/// Overload of DisplayAppInStore that adds campaign and affiliate identifiers. Overrides must
	/// implement both signatures.
	/// </summary>
	public abstract void DisplayAppInStore(string appId, string campaignId, string affiliateId);

	public abstract void RestoreInapps();

	public abstract void ShowPopup(string title, string message, string[] buttons);
	
	public abstract void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete);
	
	public abstract void ShowUpdatePopup();

	/// <summary>
	/// Both mail methods return bool, so callers can branch on whether the composer was shown.
	/// </summary>
	public abstract bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML);
	
	public abstract bool ShowMailComposerWithAttachment(
		string filePathToAttachment, string attachmentMimeType, string attachmentFilename, 
		string toAddress, string subject, string body, bool isHTML);
	
	/// <summary>
	/// Every override must assign priceSymbol on every return path, since it is an out parameter.
	/// getFormattedPrice selects between a formatted and an unformatted price string in the result.
	/// </summary>
	public abstract string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol);

	public abstract string GetAppLink();

	public abstract bool IsSocialGamingSignedIn();

	public abstract void BlockBackFromBackground();

	#endregion
	#region PublicMethods
	
	#endregion
	
	#region ProtectedMethods
	/// <summary>
	/// Protected abstract hooks are callable only from this class and its subclasses. Each subclass
	/// must still provide all five.
	/// </summary>
	protected abstract void PrepareUpdatePopup(string actualVersionOnAppstore);

	/// <summary>
	/// TryShowAd and TryShowMoreGames report through their bool result whether the given Ad was
	/// shown. Callers can use that result to decide whether to try something else.
	/// </summary>
	protected abstract bool TryShowAd(Ad ad);
	
	protected abstract bool TryShowMoreGames(Ad ad);
	
	/// <summary>
	/// Ad provider setup and utility provider setup are separate overrides, so a subclass can
	/// initialize the two groups at different points.
	/// </summary>
	protected abstract void InitAdProviders();

	protected abstract void InitUtilityProviders();
	#endregion
	
	#region PrivateMethods

	#endregion
	#endregion
}
