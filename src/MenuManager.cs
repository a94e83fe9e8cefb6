using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager
{
    /// <summary>
    /// Event invoked when a menu window is OPEN.
    /// </summary>
    public event Action<MenuWindow> MenuOpen;

    /// <summary>
    /// Called when a menu window is OPEN.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuOpen(MenuWindow menu)
    {
        if (MenuOpen != null) {
            MenuOpen(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is CLOSED.
    /// </summary>
    public event Action<MenuWindow> MenuClose;

    /// <summary>
    /// Called when a menu window is CLOSED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuClose(MenuWindow menu)
    {
        if (MenuClose != null) {
            MenuClose(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is OPENED.
    /// </summary>
    public event Action<MenuWindow> MenuOpened;

    /// <summary>
    /// Called when a menu window is OPENED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuOpened(MenuWindow menu)
    {
        // The window that most recently finished opening becomes the current popup, even if
        // OpenMenu already set it.
        if (menu.windowType == MenuWindowType.PopupWindow) {
            CurrentPopupMenu = menu;
        }

        if (MenuOpened != null) {
            MenuOpened(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is CLOSED.
    /// </summary>
    public event Action<MenuWindow> MenuClosed;

    /// <summary>
    /// Called when a menu window is CLOSED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuClosed(MenuWindow menu)
    {
        if (MenuClosed != null) {
            MenuClosed(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is registered.
    /// </summary>
    public event Action<MenuWindow> MenuRegistered;

    /// <summary>
    /// Called when a menu window is registered.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuRegistered(MenuWindow menu)
    {
        if (MenuRegistered != null) {
            MenuRegistered(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is unregistered.
    /// </summary>
    public event Action<MenuWindow> MenuUnRegistered;

    /// <summary>
    /// Called when a menu window is unregistered.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuUnRegistered(MenuWindow menu)
    {
        if (MenuUnRegistered != null) {
            MenuUnRegistered(menu);
        }
    }

    private Dictionary<string, MenuWindow> menus;
    private List<MenuWindow> menuCycle;
    private List<MenuWindow> openPopups;

    private static MenuManager instance;

    /// <summary>
    /// The subscription is made once, when the instance is built, and is never removed here.
    /// </summary>
    public MenuManager()
    {
        menus = new Dictionary<string, MenuWindow>();
        menuCycle = new List<MenuWindow>();
        openPopups = new List<MenuWindow>();

        // Register delegates to UnitySceneManager:
        UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarting;
    }

    /// <summary>
    /// Gets the instance of MenuManager singleton.
    /// This SHOULD BE the only way to access a MenuManager.
    /// </summary>
    /// <value>The instance.</value>
    public static MenuManager Instance
    {
        get
        {
            // Created lazily on first access; a plain class, so it outlives scene loads, unlike
            // scene objects.
            if (instance == null) {
                instance = new MenuManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Gets the registered menu windows.
    /// </summary>
    /// <value>The menu windows.</value>
    public Dictionary<string, MenuWindow> MenuWindows
    {
        get { return menus; }
    }

    /// <summary>
    /// Gets a value indicating whether any menu window is still animating in the scene.
    /// </summary>
    /// <value><c>true</c> if is animating; otherwise, <c>false</c>.</value>
    public bool IsAnimating
    {
        get
        {
            bool isAnimating = false;

            // Only windows marked as locking the menu count. A window that animates without
            // locking leaves this false, so input gated on it is not held up.
            foreach (var menu in menus) {
                isAnimating |= menu.Value.IsAnimating && menu.Value.isLockingMenu;
            }

            return isAnimating;
        }
    }

    /// <summary>
    /// Gets the number of windows in the current cycle of menus.
    /// </summary>
    /// <value>The windows in cycle.</value>
    public int WindowsInCycle
    {
        get { return (menuCycle != null) ? menuCycle.Count : 0; }
    }

    /// <summary>
    /// Gets the window cycle of menus that are open.
    /// </summary>
    /// <value>The windows cycle.</value>
    public List<MenuWindow> WindowsCycle
    {
        get { return menuCycle; }
    }

    /// <summary>
    /// Gets the number of open popup menus.
    /// </summary>
    /// <value>The open popups.</value>
    public int OpenPopups
    {
        get { return (openPopups != null) ? openPopups.Count : 0; }
    }

    /// <summary>
    /// Gets the current non-popup menu.
    /// </summary>
    /// <value>The current menu.</value>
    public MenuWindow CurrentMenu { get; private set; }

    /// <summary>
    /// Gets the current popup menu.
    /// </summary>
    /// <value>The current popup menu.</value>
    public MenuWindow CurrentPopupMenu { get; private set; }

    /// <summary>
    /// Handles the load scene event.
    /// </summary>
    /// <param name="obj">The name of the scene loading.</param>
    private void HandleLoadSceneStarting(string obj)
    {
        // Clear the cycle and pops on a new level load, as well as current window:
        CurrentMenu = null;
        // The singleton outlives scenes, so history and popups left from the old scene would point
        // at windows being destroyed. CurrentPopupMenu is not reset here.
        menuCycle.Clear();
        openPopups.Clear();
    }

    /// <summary>
    /// Registers the menu with the manager.
    /// </summary>
    /// <param name="menu">The menu window to register.</param>
    public void RegisterElement(MenuWindow menu)
    {
        // Add the manu window by name:
        menus[menu.name] = menu;

        // If this menu is to be default, then open it:
        if (menu.isDefault) {
            // A default window opens instantly, before the registered event fires, so listeners
            // already see it open.
            OpenMenu(menu, false);
        }

        OnMenuRegistered(menu);
    }

    /// <summary>
    /// Removes the menu from the registry.
    /// </summary>
    /// <param name="menu">The menu window to remove from the registry.</param>
    public void RemoveElement(MenuWindow menu)
    {
        menus.Remove(menu.name);
        // The window is taken out of the history and the popup stack. CurrentMenu and
        // CurrentPopupMenu are not changed here.
        menuCycle.Remove(menu);
        openPopups.Remove(menu);

        OnMenuUnRegistered(menu);
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="name">Name of the window to open.</param>
    public void OpenMenu(string name)
    {
        OpenMenu(name, true);
         
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="name">Name of the window to open.</param>
    /// <param name="animate">If the windows should be animated when opened.</param>
    public void OpenMenu(string name, bool animate)
    {
        Debug.Log("tracer--MenuManager--OpenMenu:" + name);
        // The ad request is made before the lookup, so it also fires when no window with that name
        // is registered. A null name throws here.
        if (name.Equals("Settings") || name.Equals("Shop_Currency") || name.Equals("PauseMenu")) {
            MyAdvertisementManager.OnShowInnerAds(10);
        }
        // Try to retrieve the requested menu window:
        MenuWindow menu;
        if (menus.TryGetValue(name, out menu) && menu != null) {
            OpenMenu(menu, animate);
        }
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="menu">Window to open.</param>
    public void OpenMenu(MenuWindow menu)
    {
        if (menu != null) {
            // Goes through the name so the ad check applies, and the window opened is whichever
            // one is registered under that name.
            OpenMenu(menu.name, true);
        }
    }

    /// <summary>
    /// Opens the menu window, animating if desired.
    /// </summary>
    /// <param name="menu">Menu.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public void OpenMenu(MenuWindow menu, bool animate)
    {
        // Calls for a window that is already opening or open are ignored, so repeated taps neither
        // restart it nor duplicate history.
        if (menu != null && menu.CurrentMenuState != MenuWindow.MenuState.Opening &&
            menu.CurrentMenuState != MenuWindow.MenuState.Open) {

            // If it's not a popup, then set it as the current menu and disable the current one:
            if (menu.windowType == MenuWindowType.Normal) {
                // The current window is closed before the new one replaces it, so at most one
                // Normal window is current. Popups leave the current window open underneath.
                DisableCurrent(animate);
                CurrentMenu = menu;
            } else if (menu.windowType == MenuWindowType.PopupWindow) {
                CurrentPopupMenu = menu;
            }

            // Open the menu properly depending on the animate parameter:
            if (animate) {
                menu.Open();
            } else {
                menu.OpenImmediate();
            }

            // Else, if it's not in the cycle or popups, add it:
            if (menu.windowType == MenuWindowType.Normal) {
                // The history keeps each window only once, and its last entry is the current
                // window. Reopening A with history [A,B] gives [B,A].
                if (!menuCycle.Contains(menu)) {
                    menuCycle.Add(menu);
                } else {
                    menuCycle.Remove(menu);
                    menuCycle.Add(menu);
                }
            } else if (menu.windowType == MenuWindowType.PopupWindow) {
                // The last entry of openPopups is the topmost popup, which CloseMenu falls back
                // to.
                if (!openPopups.Contains(menu)) {
                    openPopups.Add(menu);
                } else {
                    openPopups.Remove(menu);
                    openPopups.Add(menu);
                }
            }
        }
    }

    /// <summary>
    /// Closes the menu.
    /// </summary>
    /// <param name="name">Name of the window to close.</param>
    public void CloseMenu(string name)
    {
        CloseMenu(name, true);
    }

    /// <summary>
    /// Closes the menu.
    /// </summary>
    /// <param name="name">Name of the window to close.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public void CloseMenu(string name, bool animate)
    {
        // Try to retrieve the requested window:
        MenuWindow menu;
        if (menus.TryGetValue(name, out menu) && menu != null) {

            // If the menu is the current, then go back a window, else just close it:
            if (menu == CurrentMenu) {
                GoBack(animate);
            } else {
                CloseMenu(menu, animate);
            }
        }
    }

    /// <summary>
    /// Closes the menu window.
    /// </summary>
    /// <param name="menu">Window to close.</param>
    public void CloseMenu(MenuWindow menu)
    {
        CloseMenu(menu, true);
    }

    /// <summary>
    /// Closes the menu window.
    /// </summary>
    /// <param name="menu">Window to close.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public void CloseMenu(MenuWindow menu, bool animate)
    {
        // A null menu throws here.
        if (menu.windowType == MenuWindowType.PopupWindow) {
            openPopups.Remove(menu);

            if (openPopups.Count == 0) {
                CurrentPopupMenu = null;
            } else {
                // After a popup closes, the next one down the stack becomes current; with none
                // left there is no current popup.
                CurrentPopupMenu = openPopups[openPopups.Count - 1];
            }
        }

        // Just close the window, according to animate parameter.
        // Popup windows should not be added back to the current cycle.
        if (animate) {
            // A Normal window closed here stays in the history.
            menu.Close();
        } else {
            menu.CloseImmediate();
        }
    }

    /// <summary>
    /// Disables the current menu.
    /// </summary>
    private void DisableCurrent()
    {
        DisableCurrent(true);
    }

    /// <summary>
    /// Disables the current menu.
    /// </summary>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    private void DisableCurrent(bool animate)
    {
        // If the current is valid, close it:
        if (CurrentMenu != null) {
            // The move edge is flipped before closing, so the window exits on the side opposite to
            // where it came in.
            ReverseAnimationEdge(CurrentMenu.gameObjectAnimation);
            CloseMenu(CurrentMenu, animate);
            // Set the current window to null, since there will be no current:
            CurrentMenu = null;
        }
    }

    /// <summary>
    /// Retrieves the menu specified by the name.
    /// </summary>
    /// <returns>The menu.</returns>
    /// <param name="name">Name of window to retrieve.</param>
    public MenuWindow GetMenu(string name)
    {
        MenuWindow menu;
        // Returns null when the name is not registered.
        menus.TryGetValue(name, out menu);
        return menu;
    }

    /// <summary>
    /// Goes back to the previous menu.
    /// </summary>
    public void GoBack()
    {
        GoBack(true);
    }

    /// <summary>
    /// Goes back to the previous menu, animating if desired/
    /// </summary>
    /// <param name="animate">If set to <c>true</c> animate window.</param>
    public void GoBack(bool animate)
    {
        // If there exists more than one window in the cycle, go back:
        if (menuCycle.Count > 1) {
            // Retrieve the previous menu window:
            var prev = menuCycle[menuCycle.Count - 2];
            // Remove the current window:
            menuCycle.Remove(CurrentMenu);
            // Close the current one and open the previous one, depending on bool:
            if (animate) {
                // If CurrentMenu is null here, these calls throw.
                CurrentMenu.Close();
                prev.Open();
            } else {
                CurrentMenu.CloseImmediate();
                prev.OpenImmediate();
            }
            // Set the current window:
            CurrentMenu = prev;
            // Reverse the animation edge:
            ReverseAnimationEdge(prev.gameObjectAnimation);
        } else if (CurrentMenu != null) {
            // Else if there exists a current menu, remove it from the cycle and close it
            menuCycle.Remove(CurrentMenu);
            // With one window or none in the history, going back only closes the current window;
            // nothing reopens.
            CloseMenu(CurrentMenu, animate);
            CurrentMenu = null;
        }
    }

    /// <summary>
    /// Closes the last popup menu opened.
    /// </summary>
    public void CloseLastPopup()
    {
        if (CurrentPopupMenu != null) {
            // Always animated. Only the topmost popup closes, and the one below it becomes
            // current.
            CloseMenu(CurrentPopupMenu);
        }
    }

    /// <summary>
    /// Reverses the desired animation of the game object animation.
    /// </summary>
    /// <param name="gameObjectAnimation">Game object animation.</param>
    public void ReverseAnimationEdge(GameObjectAnimation gameObjectAnimation)
    {
        // Check if not null:
        if (gameObjectAnimation != null) {
            // Retrieves this animation's movement animation, checking for Screen Edge Out type:
            var moveAnim = gameObjectAnimation.GetDataOfType(AnimationData.AnimationType.Move);
            if (moveAnim != null && moveAnim.positionFromType == AnimationData.PositionType.ScreenEdgeOutside) {
                // Get's the opposite edge of final position:
                moveAnim.positionFromEdge = PlacementManager.Instance.GetOppositeEdge(moveAnim.positionFromEdge);
            }
        }
    }
}
