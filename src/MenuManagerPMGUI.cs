using PlacementManagerPMGUI = PlacementManager;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PMGUI counterpart of MenuManager, with no popups, ads or scene-load reset. History is only
/// changed when a window opens with overrideCurrent.
/// </summary>
public class MenuManagerPMGUI
{
    /// <summary>
    /// Event invoked when a menu window is OPEN.
    /// </summary>
    public event Action<MenuWindowPMGUI> MenuOpen;

    /// <summary>
    /// Called when a menu window is OPEN.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuOpen(MenuWindowPMGUI menu)
    {
        if (MenuOpen != null) {
            MenuOpen(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is CLOSED.
    /// </summary>
    public event Action<MenuWindowPMGUI> MenuClose;

    /// <summary>
    /// Called when a menu window is CLOSED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuClose(MenuWindowPMGUI menu)
    {
        if (MenuClose != null) {
            MenuClose(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is OPENED.
    /// </summary>
    public event Action<MenuWindowPMGUI> MenuOpened;

    /// <summary>
    /// Called when a menu window is OPENED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuOpened(MenuWindowPMGUI menu)
    {
        if (MenuOpened != null) {
            MenuOpened(menu);
        }
    }

    /// <summary>
    /// Event invoked when a menu window is CLOSED.
    /// </summary>
    public event Action<MenuWindowPMGUI> MenuClosed;

    /// <summary>
    /// Called when a menu window is CLOSED.
    /// </summary>
    /// <param name="menu">Menu.</param>
    public void OnMenuClosed(MenuWindowPMGUI menu)
    {
        if (MenuClosed != null) {
            MenuClosed(menu);
        }
    }

    private Dictionary<string, MenuWindowPMGUI> menus;
    private List<MenuWindowPMGUI> menuCycle;

    private static MenuManagerPMGUI instance;

    public MenuManagerPMGUI()
    {
        menus = new Dictionary<string, MenuWindowPMGUI>();
        menuCycle = new List<MenuWindowPMGUI>();
    }

    /// <summary>
    /// Gets the instance of MenuManager singleton.
    /// This SHOULD BE the only way to access a MenuManager.
    /// </summary>
    /// <value>The instance.</value>
    public static MenuManagerPMGUI Instance
    {
        get
        {
            if (instance == null) {
                // Created lazily; the history is not cleared on scene load, since this class has
                // no scene-load hook.
                instance = new MenuManagerPMGUI();
            }

            return instance;
        }
    }

    /// <summary>
    /// Gets the current non-popup menu.
    /// </summary>
    /// <value>The current menu.</value>
    public MenuWindowPMGUI CurrentMenu { get; private set; }

    /// <summary>
    /// Gets a value indicating whether any menu window is still animating in the scene.
    /// </summary>
    /// <value><c>true</c> if is animating; otherwise, <c>false</c>.</value>
    public bool IsAnimating
    {
        get
        {
            bool isAnimating = false;

            foreach (var menu in menus) {
                // Only windows marked as locking the menu are counted.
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
    /// Registers the menu with the manager.
    /// </summary>
    /// <param name="menu">The menu window to register.</param>
    public void RegisterElement(MenuWindowPMGUI menu)
    {
        // Add the manu window by name:
        menus[menu.name] = menu;

        // If this menu is to be default, then open it:
        if (menu.isDefault) {
            // A default window opens instantly and becomes the current window with a history
            // entry.
            OpenMenu(menu, false, true);
        } else {
            // Else, reset the menu
            menu.ResetPlacementDisabled();
        }
    }

    /// <summary>
    /// Removes the menu from the registry.
    /// </summary>
    /// <param name="menu">The menu window to remove from the registry.</param>
    public void RemoveElement(MenuWindowPMGUI menu)
    {
        // Only the registry entry is removed; the window stays in the history and may stay
        // current.
        menus.Remove(menu.name);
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
        // Opening by name without the flag always replaces the current window.
        OpenMenu(name, animate, true);
    }

    /// <summary>
    /// Opens the menu.
    /// </summary>
    /// <param name="name">Name of the window to open.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    /// <param name="overrideCurrent">If set to <c>true</c> override current menu.</param>
    public void OpenMenu(string name, bool animate, bool overrideCurrent)
    {
        // Try to retrieve the requested menu window:
        MenuWindowPMGUI menu;
        if (menus.TryGetValue(name, out menu) && menu != null) {
            // Unknown names are ignored.
            OpenMenu(menu, animate, overrideCurrent);
        }
    }

    /// <summary>
    /// Opens the menu window, animating if desired.
    /// </summary>
    /// <param name="menu">Menu.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    public void OpenMenu(MenuWindowPMGUI menu, bool animate, bool overrideCurrent)
    {
        // Calls for a window that is already opening or open are ignored.
        if (menu != null && menu.CurrentMenuState != MenuWindowPMGUI.MenuState.Opening &&
            menu.CurrentMenuState != MenuWindowPMGUI.MenuState.Open) {

            // With overrideCurrent false, the window opens as an overlay. The current window and
            // the history are left untouched, so going back does not close it.
            if (overrideCurrent) {
                // Disable the current menu:
                DisableCurrent(animate);
                // Set the desired menu as the current:
                CurrentMenu = menu;
                // The window moves to the end of the history, so it is entered once, as the last
                // entry. With [A,B], reopening A gives [B,A].
                if (!menuCycle.Contains(menu)) {
                    // If the new menu window is not in cycle, add it:
                    menuCycle.Add(menu);
                } else {
                    // Else, move the window to the top:
                    menuCycle.Remove(menu);
                    menuCycle.Add(menu);
                }
            }
            // Open the menu properly depending on the animate parameter:
            if (animate) {
                menu.Open();
            } else {
                menu.OpenImmediate();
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
        MenuWindowPMGUI menu;
        if (menus.TryGetValue(name, out menu) && menu != null) {
            CloseMenu(menu, animate);
        }
    }

    /// <summary>
    /// Closes the menu window.
    /// </summary>
    /// <param name="menu">Window to close.</param>
    public void CloseMenu(MenuWindowPMGUI menu, bool animate)
    {
        // If the menu is the current, then go back a window, else just close it:
        if (CurrentMenu == menu) {
            GoBack(animate);
        } else if (animate) {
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
            ReverseAnimationEdge(CurrentMenu.gameObjectAnimation);
            // The current is cleared before the call, so CloseMenu only closes the window and
            // leaves the history as it is.
            var current = CurrentMenu;

            // Set the current window to null, since there will be no current:
            CurrentMenu = null;
            CloseMenu(current, animate);
        }
    }

    /// <summary>
    /// Retrieves the menu specified by the name.
    /// </summary>
    /// <returns>The menu.</returns>
    /// <param name="name">Name of window to retrieve.</param>
    public MenuWindowPMGUI GetMenu(string name)
    {
        MenuWindowPMGUI menu;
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

            // Remove the current window:
            menuCycle.Remove(CurrentMenu);

            // Retrieve the previous menu window:
            var prev = menuCycle[menuCycle.Count - 1];

            // Close the current one and open the previous one, depending on bool:
            if (animate) {
                CurrentMenu.Close();
                prev.Open();
            } else {
                CurrentMenu.CloseImmediate();
                prev.OpenImmediate();
            }

            // Set the current window to the previous:
            CurrentMenu = prev;

            // Reverse the animation edge:
            ReverseAnimationEdge(prev.gameObjectAnimation);
        } else if (CurrentMenu != null) {
            // Else if there exists a current menu, close it and clear the cycle
            menuCycle.Remove(CurrentMenu);

            var current = CurrentMenu;

            // Set the current to null, since there isn't anything in the cycle:
            CurrentMenu = null;
            CloseMenu(current, animate);
        }
    }

    /// <summary>
    /// Reverses the desired animation of the game object animation.
    /// </summary>
    /// <param name="gameObjectAnimation">Game object animation.</param>
    public void ReverseAnimationEdge(GameObjectAnimationPMGUI gameObjectAnimation)
    {
        // Check if not null:
        if (gameObjectAnimation != null) {
            // Retrieves this animation's movement animation, checking for Screen Edge Out type:
            var moveAnim = gameObjectAnimation.GetDataOfType(AnimationDataPMGUI.AnimationType.Move);
            // Only moves that start from outside a screen edge are flipped, and the shared data is
            // changed in place.
            if (moveAnim != null && moveAnim.positionFromType == AnimationDataPMGUI.PositionType.ScreenEdgeOutside) {
                // Get's the opposite edge of final position:
                moveAnim.positionFromEdge = PlacementManagerPMGUI.Instance.GetOppositeEdge(moveAnim.positionFromEdge);
            }
        }
    }
}
