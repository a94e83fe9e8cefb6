/*
 * Holds serializable input and LAN-controller settings and a lazily created static InputManager.
 * The manager loads its settings, registers enabled custom profiles one frame later, and pushes
 * profile-state changes to its connected devices. InputManagerBinding drives those changes from
 * menu, scene and game-state events. The file also has a lookup of which listed app IDs a plugin
 * reports as installed, a banner provider that lays out a row of icon slots and registers each one
 * with PluginManager, and a counter that allows an action once per remotely set number of calls.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace InputManagement
{
    /// <summary>
    /// One custom profile entry: it is registered only when enabled is true, and when editorOnly is
    /// true only while running inside the Unity editor.
    /// </summary>
    [System.Serializable]
    public class CustomInControlProfile
    {
        public string profileClassName;
        public bool editorOnly;
        /// <summary>
        /// Defaults to true, so an entry added with no explicit value is registered.
        /// </summary>
        public bool enabled = true;
    }
}
namespace InputManagement
{
    using InControl;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class InControlSettings
    {
        public CustomInControlProfile[] customInControlProfiles;
        public AlternativeDeviceProfiles[] alternativeDeviceProfiles;
    }
}
namespace InputManagement
{
    using InControl;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Static facade over one private instance; any public static getter creates and initializes it
    /// on first access.
    /// </summary>
    public class InputManager
    {
        private static InputManager instance;
        private List<IInputDevice> connectedDevices;
        private IInputDevice activeDevice;
        private InputManagerSettings settings;
        private InputMode inputMode;
        private ProfileState profileState;

        private InputManager()
        {
            connectedDevices = new List<IInputDevice>();
            inputMode = InputMode.Everything;
        }

        private static InputManager Instance
        {
            get
            {
                // Initialize runs right after construction inside this check, so it runs at most
                // once for each new instance.
                if (instance == null)
                {
                    instance = new InputManager();
                    instance.Initialize();
                }
                return instance;
            }
        }

        public static IInputDevice ActiveDevice
        {
            get { return Instance.activeDevice; }
        }

        public static List<IInputDevice> ConnectedDevices
        {
            get { return Instance.connectedDevices; }
        }

        public static InputMode InputMode
        {
            get { return Instance.inputMode; }
        }

        /// <summary>
        /// Settings must load first because the profile coroutine reads settings.inControlSettings.
        /// Bind then subscribes the static binding handlers, and MenuManager.Instance must already
        /// exist at that point.
        /// </summary>
        private void Initialize()
        {
            settings = InputManagerSettings.LoadSettings();
            AddCustomProfiles();
            SetActiveDevice();
            InputManagerBinding.Bind();
        }

        private void SetActiveDevice()
        {
            // Raises ActiveDeviceChanged with whatever activeDevice holds when this runs.
            OnActiveDeviceChanged(activeDevice);
        }

        #region Add Custom Profiles
        private void AddCustomProfiles()
        {
            // The work is handed to CoroutineHost, so the registration loop runs later rather than
            // during Initialize.
            CoroutineHost.HostCoroutine(AddCustomProfilesCoroutine());
        }

        private IEnumerator AddCustomProfilesCoroutine()
        {
            // Waits until the end of the current frame before reading the profile list.
            yield return new WaitForEndOfFrame();

            CustomInControlProfile[] customProfiles = settings.inControlSettings.customInControlProfiles;
            for (int i = 0; i < customProfiles.Length; i++)
            {

                CustomInControlProfile customProfile = customProfiles[i];
                if (customProfile.enabled)
                {
                    // Outside the editor, a profile with editorOnly set is skipped; inside the
                    // editor every enabled profile passes.
                    if (UnityEngine.Application.isEditor || !customProfile.editorOnly)
                    {
                        AddCustomProfile(customProfile.profileClassName);
                    }
                }
            }
        }

        private void AddCustomProfile(string profileClassName)
        {
            
        }
        #endregion

        #region Set ProfileState
        /// <summary>
        /// Reads and writes the static instance field directly rather than the Instance property.
        /// </summary>
        public static void SetProfileState(ProfileState profileState)
        {
            // Nothing happens when the requested state equals the stored one, so devices are not
            // told the same state twice.
            if (instance.profileState != profileState)
            {
                if (ConnectedDevices != null)
                {
                    for (int i = 0; i < ConnectedDevices.Count; i++)
                    {
                        // Each connected device gets the new state before it is recorded, so
                        // profileState tracks the last state pushed to the devices.
                        ConnectedDevices[i].SetProfileState(profileState);
                    }
                }
                instance.profileState = profileState;
            }
        }
        #endregion

        #region Events
        public static event Action<IInputDevice> DeviceConnected;

        /// <summary>
        /// The null check keeps raising the event with no subscribers from throwing; the same
        /// pattern is used for the other two events.
        /// </summary>
        private void OnDeviceConnected(IInputDevice inputDevice)
        {
            if (DeviceConnected != null)
            {
                DeviceConnected(inputDevice);
            }
        }
        #endregion

        #region Events
        public static event Action<IInputDevice> DeviceDisconnected;

        private void OnDeviceDisconnected(IInputDevice inputDevice)
        {
            if (DeviceDisconnected != null)
            {
                DeviceDisconnected(inputDevice);
            }
        }
        #endregion

        #region Events
        public static event Action<IInputDevice> ActiveDeviceChanged;

        private void OnActiveDeviceChanged(IInputDevice inputDevice)
        {
            if (ActiveDeviceChanged != null)
            {
                ActiveDeviceChanged(inputDevice);
            }
        }
        #endregion
    }
}
namespace InputManagement
{
    using UnityEngine;

    /// <summary>
    /// Turns scene, menu and game-state events into InputManager.SetProfileState calls.
    /// </summary>
    public class InputManagerBinding
    {
        /// <summary>
        /// Every call adds the handlers again, so a second call would make each handler run twice
        /// per event.
        /// </summary>
        public static void Bind()
        {
            ParkingGame.Gameplay.GameManager.InstanceInit += HandleGameManagerInstanceInit;
            UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
            MenuManager.Instance.MenuOpen += HandleMenuOpen;
            MenuManager.Instance.MenuClosed += HandleMenuClosed;
        }

        #region GameManager

        /// <summary>
        /// Subscribes to GameStateChanged on each GameManager instance as it initializes.
        /// </summary>
        private static void HandleGameManagerInstanceInit()
        {
            ParkingGame.Gameplay.GameManager.Instance.GameStateChanged += HandleGameStateChanged;
        }

        private static void HandleGameStateChanged(ParkingGame.Gameplay.GameState gameState)
        {
        }
        #endregion

        #region MenuManager

        private static void HandleMenuOpen(MenuWindow menuWindow)
        {
            // Menus opened in the game scene switch devices to the Menu profile; elsewhere the
            // state is left alone.
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
            {
                InputManager.SetProfileState(ProfileState.Menu);
            }
        }

        private static void HandleMenuClosed(MenuWindow menuWindow)
        {
            // Gameplay is restored only when the last window has closed (zero in cycle and no
            // popup) while in the game scene.
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) &&                
                MenuManager.Instance.WindowsInCycle == 0 &&
                MenuManager.Instance.CurrentPopupMenu == null)
            {
                // Only Playing and WaitingForPlayer return to Gameplay; in any other game state
                // the Menu profile stays.
                if (ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.Playing ||
                    ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.WaitingForPlayer)
                {
                    InputManager.SetProfileState(ProfileState.Gameplay);
                }
            }
        }
        #endregion

        #region UnityScene

        private static void HandleLoadSceneFinished(string sceneName)
        {
            // The sceneName argument is not used; the check reads the current scene instead.
            if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))            
            {                
                InputManager.SetProfileState(ProfileState.Menu);
            }
        }
        #endregion
    }
}
namespace InputManagement
{
    using DataManagement;

    /// <summary>
    /// Settings asset found by file name and subdirectory through the base class loader.
    /// </summary>
    public class InputManagerSettings : ScriptableObjectSettings
    {
        private const string fileName = "InputManagerSettings";
        private const string fileSubdirectory = "InputManager/";
        public InControlSettings inControlSettings;
        public LanControllerSettings lanContollerSettings;

        public static InputManagerSettings LoadSettings()
        {
            return LoadSettingsResource<InputManagerSettings>(fileName, fileSubdirectory);
        }
    }
}
namespace InputManagement
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Plain serialized data for the LAN controller client, server and combined settings.
    /// </summary>
    [Serializable]
    public class LanControllerClientSettings
    {
        public bool stopListeningOnServerFound;
        public bool connectAutomatically;
    }

    [Serializable]
    public class LanControllerServerSettings
    {
        public int maxConnectedClients;
        public bool stopBroadcastingWhenFull;
        public int serverId;
        public int maxClientId;
    }

    [Serializable]
    public class LanControllerSettings
    {
        public LanControllerServerSettings serverSettings;
        public LanControllerClientSettings clientSettings;
    }
}
/// <summary>
/// Event name strings used as constants.
/// </summary>
public class InstagramEvents
{
    public const string POST_SUCCEEDED = "post_succeeded";
    public const string POST_FAILED = "post_failed";
}

/// <summary>
/// Lazily created singleton tracking which IDs in its list a plugin reported as not installed.
/// </summary>
public class InstalledAppsBase
{
    private static InstalledAppsBase instance;
    /// <summary>
    /// Until a plugin result arrives this equals idsToCheck, so every listed ID reports as not
    /// installed.
    /// </summary>
    private string[] notInstalledIDs = new string[]{"705114110",
        "732814357",
        "750902893",
        "696583035",
        "732804730",
        "722231117",
        "664619960"
    };

    string[] idsToCheck = new string[]{"705114110",
        "732814357",
        "750902893",
        "696583035",
        "732804730",
        "722231117",
        "664619960"
    };
    public string[] NotInstalledIDs { get { return this.notInstalledIDs; } }

    //singleton
    public static InstalledAppsBase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InstalledAppsBase();
            }

            return instance;
        }
    }

    /// <summary>
    /// Subscribes before starting the check so the result event cannot be missed.
    /// </summary>
    public void InitIDList()
    {
        PluginManager.CheckAppsInstalledEvent += HandleCheckAppsInstalledEvent;
        PluginManager.CheckThatAppsAreInstalled(idsToCheck);
    }

    /// <summary>
    /// value is the list of IDs the plugin reports as installed.
    /// </summary>
    void HandleCheckAppsInstalledEvent(string[] value)
    {
        try
        { 
            var valueString = "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!received values:\n";
            for (int i = 0; i < value.Length; i++)
            {
                valueString += value[i] + "\n";
            }
            Debug.Log(valueString);

            // The array is sized as idsToCheck length minus value length; for example 7 checked
            // IDs with 2 reported installed gives a 5-slot array, filled with the 5 IDs absent
            // from value.
            notInstalledIDs = new string[idsToCheck.Length - value.Length];
            int checkIndex = 0;
            for (int i = 0; i < idsToCheck.Length; i++)
            {
                // Contains here is the LINQ extension on the string array and compares by string
                // equality.
                if (!value.Contains(idsToCheck[i]))
                {
                    notInstalledIDs[checkIndex] = idsToCheck[i];
                    checkIndex++;
                }
            }
            if (notInstalledIDs.Length == 0)
            {
                Debug.Log("NOT INSTALLED EMPTY");
            }


            valueString = "processed values:\n";
            for (int i = 0; i < notInstalledIDs.Length; i++)
            {
                valueString += notInstalledIDs[i] + "\n";
            }
            Debug.Log(valueString);
        }
        catch(System.Exception e)
        {
            Debug.Log("[ InstAppBase ] >>> : " + e.Message);
        }
        finally
        { 
            // Unsubscribing in finally makes the handler run once per InitIDList call, even when
            // processing throws.
            PluginManager.CheckAppsInstalledEvent -= HandleCheckAppsInstalledEvent;
        }
    }

    /// <summary>
    /// Any ID not in NotInstalledIDs counts as installed, including IDs that were never checked.
    /// </summary>
    public bool IsAppInstalled(string appID)
    {
        for (int i = 0; i < NotInstalledIDs.Length; i++)
        {
            if (NotInstalledIDs[i] == appID)
                return false;
        }
        return true;
    }
}

/// <summary>
/// Banner provider that plays no ads; its banner is a row of icon slots registered with
/// PluginManager.
/// </summary>
public class InteractiveIconsProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider
{
    private AdAction falseBackFromBackgroundEvent;
    private AdAction adFailEvent;
    private AdAction endOfAdEvent;
    private AdAction endOfMoreGamesEvent;
    private AdAction bannerHideEvent;
    private AdAction bannerIsNotShown;
    /// <summary>
    /// Each event has an explicit backing delegate so the On helpers below can null-check and
    /// invoke it.
    /// </summary>
    private AdActionString clickOnBannerEvent;

    private bool isBannerShowed = false;

    private Vector2[] icons = null;

    private bool isProviderEnable = true;
    private bool isBannerEnable = true;

    private void OnFalseBackFromBackground()
    {
        if (falseBackFromBackgroundEvent != null)
        {
            falseBackFromBackgroundEvent();
        }
    }

    #region IProvider

    private void OnAdFail() 
    { 
        if (adFailEvent != null) 
        { 
            adFailEvent(); 
        } 
    }

    private void OnEndOfAd() 
    { 
        if (endOfAdEvent != null) 
        { 
            endOfAdEvent(); 
        }
    }

    private void OnEndOfMoreGames() 
    { 
        if(endOfMoreGamesEvent != null) 
        { 
            endOfMoreGamesEvent();
        }
    }

    private void OnBannerHide()
    {
        if (bannerHideEvent != null)
        {
            bannerHideEvent();
        }
    }

    private void OnBannerNotShown()
    {
        if (bannerIsNotShown != null)
        {
            bannerIsNotShown();
        }
    }

    private void OnClickOnBanner()
    {
        if (clickOnBannerEvent != null)
        {
            // Reports a click with the fixed source tag "II".
            clickOnBannerEvent("II");
        }
    }

    public event AdAction FalseBackFromBackgroundEvent
    {
        add { falseBackFromBackgroundEvent += value; }
        remove { falseBackFromBackgroundEvent -= value; }
    }

    public event AdAction AdFailEvent
    {
        add { adFailEvent += value; }
        remove { adFailEvent -= value; }
    }

    public event AdAction EndOfAdEvent
    {
        add { endOfAdEvent += value; }
        remove { endOfAdEvent -= value; }
    }

    public event AdAction EndOfMoreGamesEvent
    {
        add { endOfMoreGamesEvent += value; }
        remove { endOfMoreGamesEvent -= value; }
    }

    public event AdAction BannerHideEvent
    {
        add { bannerHideEvent += value; }
        remove { bannerHideEvent -= value; }
    }

    public event AdAction BannerIsNotShownEvent
    {
        add { bannerIsNotShown += value; }
        remove { bannerIsNotShown -= value; }
    }

    public event AdActionString ClickOnBannerEvent
    {
        add { clickOnBannerEvent += value; }
        remove { clickOnBannerEvent -= value; }
    }
	#endregion

	#region IAdsProvider
	/// <summary>
	/// Reparents the object only when parent is non-null; the ids argument is not used.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
    {
        if(parent != null)
        {
            base.transform.parent = parent;
        }
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    /// <summary>
    /// Always reports that no ad was shown.
    /// </summary>
    public bool ShowAd(string variant) { return false; }

    public bool ShowMoreGames(string variant) { return false; }
    #endregion

    #region IBannerProvider
    /// <summary>
    /// Returns true for any input, and marks the banner as shown even when no slot fits.
    /// </summary>
    public bool ShowBanner(BannerPosition bannerPosition)
    {
        isBannerShowed = true;

        // The count of slots comes from the shorter screen side.
        int shorterScreenSide = Screen.width;
        if(Screen.width > Screen.height)
        {
            shorterScreenSide = Screen.height;
        }
        int bannerSize = 90;
        int bannerSpace = 4;
        // If either side is over 1500 pixels, slot size and gap double. For a 1080x1920 screen:
        // size 180, gap 8, slot 188, and 1080 / 188 gives 5 slots spanning 940 pixels.
        if(Screen.width > 1500 || Screen.height > 1500)
        {
            bannerSize = 180;
            bannerSpace = 8;
        }

        // Integer division drops any remainder; a shorter side under one slot gives zero slots and
        // an empty icons array.
        int bannerCount = shorterScreenSide / (bannerSize + bannerSpace);
        int x = 0;
        if(bannerPosition == BannerPosition.bottom_right)
        {
            // x is the center of the first icon. For 1080 wide with 5 slots: 1080 - 940 + 4 + 90 =
            // 234, so the last center is 986 and the row ends flush at 1080.
            x = Screen.width - ((bannerSize + bannerSpace) * bannerCount) + (bannerSpace/2) + bannerSize/2;
        }
        else if(bannerPosition == BannerPosition.bottom_left)
        {
            // For the example sizes this gives 94, so centers fall at 94, 282, 470, 658 and 846.
            x = (bannerSpace/2) + bannerSize/2;
        }
        else
        {
            // Any other position, including up_left and up_right, uses this centered x. The
            // example gives 540 - 470 + 94 = 164.
            x = (Screen.width / 2) - ((bannerSize + bannerSpace) * bannerCount) / 2 + (bannerSpace / 2) + bannerSize / 2;
        }

        icons = new Vector2[bannerCount];
        for(int i = 0; i != bannerCount; ++i)
        {
            icons[i].x = x +  i*(bannerSpace + bannerSize);
            if(bannerPosition == BannerPosition.up_center || bannerPosition == BannerPosition.up_left || bannerPosition == BannerPosition.up_right)
            {
                // Up positions put icon centers half a slot below the top edge; every other
                // position puts them half a slot above the bottom, 94 pixels in the example.
                icons[i].y = Screen.height - (bannerSize/2 + bannerSpace/2);
            }
            else
            {
                icons[i].y = bannerSize/2 + bannerSpace/2;
            }
            // Positions are truncated to int for the plugin; each stored center is later used to
            // unregister the same slot.
            PluginManager.RegisterInteractiveIconPlace((int)icons[i].x, (int)icons[i].y, bannerSize);
        }
		return true;
    }

    /// <summary>
    /// Does nothing except return true when no banner is marked shown, so calling it twice is
    /// harmless.
    /// </summary>
    public bool HideBanner()
    {
        if(isBannerShowed)
        {
            if(icons != null)
            {
                for(int i = 0; i != icons.Length; ++i)
                {
                    // Unregisters at the same stored centers, passing size 0.
                    PluginManager.UnregisterInteractiveIconPlace((int)icons[i].x, (int)icons[i].y, 0);
                }
                icons = null;
            }
			// BannerHide fires only when a shown banner is actually hidden.
			OnBannerHide();
			isBannerShowed = false;
        }
        return true;
    }
    #endregion

    public bool IsAdShowed { get { return false; } }

    public bool IsBannerShowed { get { return isBannerShowed; } }

    public bool IsProviderEnable
    {
        get { return this.isProviderEnable; }
        set { this.isProviderEnable = value; }
    }

    public bool IsBannerEnable
    {
        get { return this.isBannerEnable; }
        set { this.isBannerEnable = value; }
    }

    private IEnumerator WaitBeforeEndOfAd()
    {
        yield return new WaitForEndOfFrame();
        OnEndOfAd();
    }
}
/// <summary>
/// Counts calls in a stored preference and allows the action once the count reaches a remotely
/// supplied interval.
/// </summary>
public class IntervalAction
{
	public IntervalAction(PrefNamesInt prefName, RemoteParamName remoteParam, int defaultInterval)
    {
        IntervalPrefName = prefName.ToString();
        RemoteParamName = remoteParam;
        DefaultInterval = defaultInterval;
    }

    public string IntervalPrefName { get; private set; }
    public int DefaultInterval { get; private set; }
    public RemoteParamName RemoteParamName { get; private set; }

    /// <summary>
    /// Each call increments the stored count before checking it. With interval 3, calls return
    /// false, false, then true, and the count resets to 0. An interval of 0 or less never allows
    /// the action, but the count keeps rising.
    /// </summary>
    public bool CanDoAction()
    {
        int currentCount = PluginAgents.RemotePrefsAgent.GetInt(IntervalPrefName);
        currentCount++;
        PluginAgents.RemotePrefsAgent.SetInt(IntervalPrefName, currentCount);
        // The remote parameter overrides DefaultInterval when available.
        int adInterval = PluginManagerUtil.GetRemoteParameterInt(RemoteParamName, DefaultInterval);
        if (adInterval <= 0 || currentCount < adInterval)
        {
            return false;
        }
        Reset();
        return true;
    }

    public void Reset()
    {
        PluginAgents.RemotePrefsAgent.SetInt(IntervalPrefName, 0);
    }

    /// <summary>
    /// Undoes one counted call. The count can go below zero, which pushes the next allowed action
    /// further off.
    /// </summary>
    public void DecrementActionCount()
    {
        int currentCount = PluginAgents.RemotePrefsAgent.GetInt(IntervalPrefName);
        currentCount--;
        PluginAgents.RemotePrefsAgent.SetInt(IntervalPrefName, currentCount);
    }
}
