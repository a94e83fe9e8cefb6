/*
 * Routes the Android back key (read as Escape) and the menu key to whatever the current game and
 * menu state calls for, checked each frame in Update. HandleBackButton walks an ordered chain of
 * checks and acts on the first that matches: it ignores input during ads, ends a rewind or a
 * pending continue, closes a popup, steps back through menu history, toggles the pause menu or
 * returns to the menu scene. Only when nothing else matches does it exit through a native Android
 * call. A flag follows the video ad cycle through four static events that are subscribed in Start
 * and removed in OnDestroy. A separate native yes/no popup path pauses the level and then either
 * quits or resumes, depending on the answer.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using System.Linq;
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Title, text and button labels for the native exit popup. The click handler compares the
    /// answer with the first label to decide whether to quit, so reordering this array changes
    /// which button quits.
    /// </summary>
    private readonly string closeGamePopupTitle = "Exit Game";
    private readonly string closeGamePopupText = "Do you want to exit the game?";
    private readonly string[] closeGamePopupButtons = new string[] { "YES", "NO" };
    private readonly string pauseMenuName = "PauseMenu";
    private readonly string loadinMenuName = "Loading";
    private readonly string settingsMenuName = "Settings";
    /// <summary>
    /// The back key does not close popups named here; it falls through to the history and pause
    /// checks instead.
    /// </summary>
    private readonly string[] ignoredPopups = new string[] { "DrivePopup", "UnlockPopup", "BackgroundMenu" };

    /// <summary>
    /// Guards OpenCloseGamePopup so that a second request while the popup is up neither shows it
    /// again nor adds a second click subscription.
    /// </summary>
    private bool closeGamePopupOpened = false;
    /// <summary>
    /// Set from the start of a video ad cycle until it completes, fails or is canceled. While it is
    /// set, the back key does nothing, and neither does the menu key in the game scene.
    /// </summary>
    private bool videoAdsIsRuning = false;
    private bool moreGamesClosing = false;

    private string actionText = string.Empty;
    private int qualitystartValue = -1;

    private void Awake()
    {
        qualitystartValue = PlayerPrefs.GetInt("QualitySelected", -1);
    }

	private void Start()
    {
        // The events are static and outlive this component, so OnDestroy must remove each handler,
        // or the events keep calling into a destroyed object.
        VideoAdRequest.VideoAdCycleStarted += VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted += VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled += VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed += VideoAdFailedEvent;
    }

    private void OnDestroy()
    {
        VideoAdRequest.VideoAdCycleStarted -= VideoAdRequestEvent;
        VideoAdRequest.VideoAdCycleCompleted -= VideoAdSuccessEvent;
        VideoAdRequest.VideoAdCycleCanceled -= VideoAdCanceledEvent;
        VideoAdRequest.VideoAdCycleFailed -= VideoAdFailedEvent;
    }

    private void Update() 
    {
        // Unity reports the Android back button as Escape, so this fires when the back button is
        // released.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HandleBackButton();
        }

        if (Input.GetKeyUp(KeyCode.Menu))
        {
            HandleMenuButton();
        }
    }

    void OnApplicationPause(bool pause)
    {
        // this method will be invoked when other activity starts and user pause this activity
        if (pause)
        {
            // save all player preferences
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The checks run in priority order and each match returns, so an earlier case hides the later
    /// ones. For example, with a popup open during CheckingContinue, back closes the popup and ends
    /// the game rather than only closing it. If every check falls through, the app exits natively
    /// without the confirm popup.
    /// </summary>
    private void HandleBackButton()
    {
        if (videoAdsIsRuning)
        {
            actionText = "GO BACK is IGNORED - videoAdsIsRuning";
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "GO BACK is IGNORED");
            return;
        }
        if (PluginManager.IsAdVisible()) // interstetial
        {
            actionText = "GO BACK is IGNORED - interstitial Ad shown";
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "GO BACK is IGNORED  interstitial Ad shown");
            return;
        }
        // Back during a rewind ends the game instead of navigating the menus.
        if (GameStateRecorder.Instance != null &&
          GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
        {
            actionText = "End Rewind";
            CrashHandling.Instance.EndGame();
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "End Rewind");
            return;
        }
        // During CheckingContinue with a popup showing, back closes that popup and ends the game
        // in one press.
        if (ParkingGame.Gameplay.GameManager.Instance != null && ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.CheckingContinue &&
            MenuManager.Instance.CurrentPopupMenu != null)
        {
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "END GAME");
            actionText = "CheckingContinue -> END GAME ";
            MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
            CrashHandling.Instance.EndGame();
            return;
        }
        // Any popup other than the pause and loading menus is closed, unless its name is in
        // ignoredPopups. Ignored popups, and the pause or loading menu, fall through to the checks
        // below.
        if (MenuManager.Instance.CurrentPopupMenu != null && MenuManager.Instance.CurrentPopupMenu.name != pauseMenuName
         && MenuManager.Instance.CurrentPopupMenu.name != loadinMenuName)  // && popup window is open
        {
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "MenuManager:" + MenuManager.Instance.CurrentPopupMenu.name);
            if (!ignoredPopups.Any( x => x == MenuManager.Instance.CurrentPopupMenu.name))
            {
                actionText = "CurrentPopupMenu != pauseMenuName " + MenuManager.Instance.CurrentPopupMenu.name;
                MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
                return;
            }
        }
        // Goes back through menu history in two cases: at least one window is in the cycle outside
        // the menu scene while a game exists and is not on the end screen, or two or more windows
        // are in the cycle anywhere. For example, in the menu scene a WindowsInCycle of 1 makes
        // the condition false, while 2 makes it go back. When the current menu is the pause menu,
        // it is left to the toggle below.
        if ((MenuManager.Instance.WindowsInCycle > 0) && (!UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName) && ParkingGame.Gameplay.GameManager.Instance != null 
            && ParkingGame.Gameplay.GameManager.Instance.GameState != ParkingGame.Gameplay.GameState.EndGameScreen) || (MenuManager.Instance.WindowsInCycle > 1))
        {
            // windows History && Scene != Menu
            if (MenuManager.Instance.CurrentMenu.name != pauseMenuName)
            {
                Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "GO BACK");
                actionText = "GO BACK";
                MenuManager.Instance.GoBack();
                return;
            }
        }
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            Debug.Log("killer--BackButtonHandler--HandleBackGround--" + "GameManager:" + ParkingGame.Gameplay.GameManager.Instance.GameState);
            actionText = "GameManager!=null ";
            // This lookup may return null. In that case no pause toggle happens, and a state
            // outside the branches below falls through to the native exit.
            MenuWindow _pauseMenu = MenuManager.Instance.GetMenu(pauseMenuName);
            // Transitional states swallow the back key and take no action.
            if (ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameAnimation ||
               ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.LoadingLevel ||
               ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.WaitingForGameState ||
               ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.RestartingLevel)
            {
                actionText += "!!! Ignore Back Button";
                return;
            }
            else if (ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameScreen ||
                     ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameStory)
            {
                actionText += "!!! GameState.EndGameScreen";
                // On the end screen or the end story, back shows the loading menu and then loads
                // the menu scene by name.
                MenuManager.Instance.OpenMenu(loadinMenuName, false);
                UnitySceneManager.LoadUnityScene("menu");
                return;
            }
            else if (_pauseMenu != null)
            {
                // Open and Opening both count as shown, so a press during the opening animation
                // closes the pause menu; Closed and Closing reopen it. A state outside these four
                // falls through to the native exit.
                if (_pauseMenu.CurrentMenuState == MenuWindow.MenuState.Open || _pauseMenu.CurrentMenuState == MenuWindow.MenuState.Opening)
                {
                    actionText += "Close Pause Menu" + pauseMenuName;
                    MenuManager.Instance.CloseMenu(pauseMenuName);
                    return;
                }
                else
                {
                    if (_pauseMenu != null && (_pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closed || _pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closing))
                    {
                        // Builds a diagnostic snapshot of the cycle count, states and menu names,
                        // with each lookup null-guarded. The menu names sit inside the else branch
                        // of the CrashHandling check, so they are left out when
                        // CrashHandling.Instance is null.
                        actionText += " Cycle:" + MenuManager.Instance.WindowsInCycle + 
                            " GameState:" + (ParkingGame.Gameplay.GameManager.Instance == null ? "NULL" : ParkingGame.Gameplay.GameManager.Instance.GameState.ToString()) +
                            " GameStateRecorder:" + (GameStateRecorder.Instance == null ? "NULL" : GameStateRecorder.Instance.State.ToString()) +
                            " IsHandlingCrash: " + (CrashHandling.Instance == null ? "NULL" : CrashHandling.Instance.IsHandlingCrash.ToString()+ " CurrentMenu.name:" + (MenuManager.Instance.CurrentMenu == null ? "NULL" : MenuManager.Instance.CurrentMenu.name) 
                            + " CurrentPopupMenu.name:" + (MenuManager.Instance.CurrentPopupMenu == null ? "NULL" : MenuManager.Instance.CurrentPopupMenu.name));                  
                        MenuManager.Instance.OpenMenu(pauseMenuName);
                        return;
                    }
                }
            }
        }

        Debug.Log("killer--BackButtonHandler--HandleBackGround");

        // Final fallback: calls a static exit method on a Java bridge class and passes it the
        // current Unity activity taken from UnityPlayer. This relies on the Android Java runtime.
        new AndroidJavaClass("org.roid.sharp.ILBridge").CallStatic("exit", new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"));
    }

    /// <summary>
    /// Repeats part of the back-key chain but acts only in the game scene, and only while no video
    /// ad runs; in the menu scene it opens settings. It never steps back through history and never
    /// exits.
    /// </summary>
    private void HandleMenuButton()
    {
        if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
        {
            if (!videoAdsIsRuning)
            {
                // rewind
                if (GameStateRecorder.Instance != null &&
                    GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding)
                {
                    CrashHandling.Instance.EndGame();
                }
                else if (ParkingGame.Gameplay.GameManager.Instance != null && ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.CheckingContinue &&
                    MenuManager.Instance.CurrentPopupMenu != null)
                {
                    MenuManager.Instance.CloseMenu(MenuManager.Instance.CurrentPopupMenu);
                    CrashHandling.Instance.EndGame();
                }
                // game manager
                else if (ParkingGame.Gameplay.GameManager.Instance.GameState != ParkingGame.Gameplay.GameState.EndGameAnimation && 
                    ParkingGame.Gameplay.GameManager.Instance.GameState != ParkingGame.Gameplay.GameState.LoadingLevel &&
                    ParkingGame.Gameplay.GameManager.Instance.GameState != ParkingGame.Gameplay.GameState.WaitingForGameState &&
                    ParkingGame.Gameplay.GameManager.Instance.GameState != ParkingGame.Gameplay.GameState.RestartingLevel)
                {
                    if (ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameScreen || 
                        ParkingGame.Gameplay.GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.EndGameStory)
                    {
                        MenuManager.Instance.OpenMenu(loadinMenuName, false);
                        UnitySceneManager.LoadUnityScene("menu");
                    }
                    else
                    {
                        MenuWindow _pauseMenu = MenuManager.Instance.GetMenu(pauseMenuName);
                        if (_pauseMenu.CurrentMenuState == MenuWindow.MenuState.Closed)
                        {
                            MenuManager.Instance.OpenMenu(pauseMenuName, true);
                        }
                    }
                }
            }
        }
        else if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
        {
            MenuManager.Instance.OpenMenu(settingsMenuName, true);
        }
    }

    /// <summary>
    /// Subscribes to the popup click event before showing the popup, so the answer reaches the
    /// handler. It then pauses the level if one exists and sets the guard flag.
    /// </summary>
    private void OpenCloseGamePopup()
    {
        if (!closeGamePopupOpened)
        {
            PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
            if (ParkingGame.Gameplay.GameManager.Instance != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.PauseLevel(true);
            }
            PluginManager.ShowPopup(closeGamePopupTitle, closeGamePopupText, closeGamePopupButtons);
            closeGamePopupOpened = true;
        }
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes itself first so later popups do not run it again, and it
    /// saves prefs before a possible quit. An answer equal to the first label quits; any other
    /// answer clears the guard and unpauses the level.
    /// </summary>
    private void HandlePluginManagerPopupButtonClickEvent(string value)
    {
        PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
        PlayerPrefs.Save();

        if (value == closeGamePopupButtons[0])
        {
            Application.Quit();
        }
        else
        {
            closeGamePopupOpened = false;
            if (ParkingGame.Gameplay.GameManager.Instance != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.PauseLevel(false);
            }
        }
    }

    private void VideoAdFailedEvent(VideoAdRequest.VideoAdVariant obj)
    {
        // The failed, canceled and completed outcomes all clear the flag, so the back key works
        // again however the ad cycle ends.
        videoAdsIsRuning = false;
    }

    private void VideoAdCanceledEvent(VideoAdRequest.VideoAdVariant obj)
    {
        videoAdsIsRuning = false;
    }

    private void VideoAdSuccessEvent(VideoAdRequest.VideoAdVariant obj)
    {
        videoAdsIsRuning = false;
    }

    private void VideoAdRequestEvent(VideoAdRequest.VideoAdVariant obj)
    {
        videoAdsIsRuning = true;
    }
}
