/*
 * Shows and hides advert icon spots registered with PluginManager, driven by menu, popup, store
 * and scene events. AdvertIconPlacement components register into per-variant lists. Menu open and
 * close events set a per-variant open flag in variantState, and ShowIcon turns a placement's world
 * position and bounds into screen pixels for the plugin. Popups in hideIconsMenus, the
 * rate-this-app dialog and in-app purchases hide the icons of open variants through a shared
 * counter, so the first hide and the matching last show reach the plugin. Menu and scene handling
 * starts only after InitIcons, and a scene load resets all state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvertIconManager
{
    /// <summary>
    /// Placements grouped by variant; RegisterClient keeps each list sorted by ascending priority.
    /// </summary>
    private Dictionary<IconPlacementVariant, List<AdvertIconPlacement>> iconPlacements;
    /// <summary>
    /// Whether the menu tied to a variant is open; a missing key means its menu has not opened
    /// since the last scene load.
    /// </summary>
    private Dictionary<IconPlacementVariant, bool> variantState;
    /// <summary>
    /// Nesting depth of popups hiding icons: icons are hidden only when it is 0 and shown again
    /// only when it is 1 before the decrement.
    /// </summary>
    private int hidePopupCounter;
    /// <summary>
    /// Set while a purchase flow has hidden icons, so repeated purchase-start events count as one
    /// hide until a purchase ends.
    /// </summary>
    private bool hidenByStore;
    /// <summary>
    /// Menu names whose opening hides the icons of open variants and whose closing shows them
    /// again.
    /// </summary>
    private List<string> hideIconsMenus;
    /// <summary>
    /// Maps a menu name to the variant shown while it is open; a null scene name matches any scene,
    /// and two menus may share a variant.
    /// </summary>
    private List<MenuVariantData> menuVariants;

    private static AdvertIconManager instance;
    /// <summary>
    /// Created lazily on first access, which also subscribes the constructor's store and plugin
    /// handlers.
    /// </summary>
    public static AdvertIconManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdvertIconManager();
            }
            return instance;
        }
    }

    private AdvertIconManager()
    {
        iconPlacements = new Dictionary<IconPlacementVariant, List<AdvertIconPlacement>>();
        variantState = new Dictionary<IconPlacementVariant, bool>();
        hideIconsMenus = new List<string>
        {
            "SkipLevel",
            "UnlockLevel",
            "Settings",
            "VideoAdCanceledMenu",
            "VideoAdNotAvailableMenu",
            "CongratulationsMenu",
            "CloudInfo"
        };
        menuVariants = new List<MenuVariantData>
        {
            new MenuVariantData("Play", IconPlacementVariant.MenuScenePlayMenu, UnitySceneManager.MenuSceneName),
            new MenuVariantData("Levels", IconPlacementVariant.CommonSceneLevelsMenu, null),
            new MenuVariantData("EndGameMenu", IconPlacementVariant.GameSceneEndGameMenu, UnitySceneManager.GameSceneName),
            new MenuVariantData("Garage", IconPlacementVariant.MenuSceneGarageMenu, UnitySceneManager.MenuSceneName),
            new MenuVariantData("CongratulationsMenu", IconPlacementVariant.GameSceneEndGameMenu, null)
        };
        // Store and rate-dialog events are hooked once for the singleton's lifetime; menu and
        // scene events wait for InitIcons.
        IAP.StoreManager.Instance.InAppPurchuaseStarted += HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseStoreKitStarted += HandleInAppPurchuaseStarted;
        IAP.StoreManager.Instance.InAppPurchuaseSuccess += RestoreIconsOnFinishedPurchase;
        IAP.StoreManager.Instance.InAppPurchuaseFail += RestoreIconsOnFinishedPurchase;
        PluginManager.RateThisAppWasOpenEvent += HandleRateThisAppOpenEvent;
        PluginManager.RateThisAppSuccessEvent += HandleRateThisAppSuccessEvent;
        PluginManager.RateThisAppFailEvent += HandleRateThisAppFailEvent;
    }

    /// <summary>
    /// Runs on purchase success or failure and restores icons only if the store hid them and no
    /// hide-listed menu is open.
    /// </summary>
    private void RestoreIconsOnFinishedPurchase(string item)
    {
        if (hidenByStore && !IsHideMenuOpen()) {
            CoroutineHost.HostCoroutine(WaitAndRestoreIcons());
        }
    }

    private IEnumerator WaitAndRestoreIcons()
    {
        // Waits one frame before clearing the flag and showing icons again.
        yield return null;
        hidenByStore = false;
        TryShowIconsOnClosePopup();
    }

    private void HandleInAppPurchuaseStarted(string obj)
    {
        // Hides once per purchase flow, and not at all while a hide-listed menu already holds the
        // icons hidden.
        if (!hidenByStore && !IsHideMenuOpen()) {
            hidenByStore = true;
            TryHideIconsOnOpenPopup();
        }
    }

    /// <summary>
    /// True if any name in hideIconsMenus resolves to a menu in the Open state; names MenuManager
    /// returns null for are skipped.
    /// </summary>
    private bool IsHideMenuOpen()
    {
        for (int i = 0; i < hideIconsMenus.Count; i++) {
            MenuWindow menu = MenuManager.Instance.GetMenu(hideIconsMenus[i]);
            if (menu != null && menu.CurrentMenuState == MenuWindow.MenuState.Open) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// If a menu is already current it is replayed as opened, so its variant's icons show without
    /// waiting for the next menu change.
    /// </summary>
    public void InitIcons() {
        MenuManager.Instance.MenuOpened += HandleMenuOpened;
        MenuManager.Instance.MenuOpen += HandleMenuOpen;
        if (MenuManager.Instance.CurrentMenu != null) {
            HandleMenuOpened(MenuManager.Instance.CurrentMenu);
        }
        MenuManager.Instance.MenuClose += HandleMenuClose;
        MenuManager.Instance.MenuClosed += HandleMenuClosed;
        UnitySceneManager.LoadSceneStarted += HandleLoadSceneStarted;
    }

    public bool IconsAvailable()
    {
        // Reports whether PluginManager has the interactive icon functionality enabled.
        return PluginManager.IsFunctionalityEnable(PMFunctionality.interactive_icons);
    }

    /// <summary>
    /// The rate dialog counts as a popup in the same hide counter as hide-listed menus.
    /// </summary>
    private void HandleRateThisAppOpenEvent()
    {
        TryHideIconsOnOpenPopup();
    }

    private void HandleRateThisAppFailEvent()
    {
        TryShowIconsOnClosePopup();
    }

    private void HandleRateThisAppSuccessEvent()
    {
        TryShowIconsOnClosePopup();
    }

    private void HandleMenuOpen(MenuWindow menu)
    {
        // Matching is by exact GameObject name against hideIconsMenus.
        if(hideIconsMenus.Contains(menu.name)) {
            TryHideIconsOnOpenPopup();
        }
    }

    private void HandleMenuClosed(MenuWindow menu)
    {
        if(hideIconsMenus.Contains(menu.name)) {
            TryShowIconsOnClosePopup();
        }
    }

    /// <summary>
    /// For each menuVariants entry valid in the current scene, a matching menu name marks its
    /// variant open. Example: "Garage" opened in the menu scene sets MenuSceneGarageMenu to true
    /// and shows its icons; opened in another scene it does nothing.
    /// </summary>
    private void HandleMenuOpened(MenuWindow menu)
    {
        for (int i = 0; i < menuVariants.Count; i++)
        {
            if (menuVariants[i].sceneName == null || UnitySceneManager.CurrentSceneEquals(menuVariants[i].sceneName)) {
                TryShowIconsOnMenu(menu, menuVariants[i].menuName, menuVariants[i].variant);
            }
        }
    }

    /// <summary>
    /// Mirror of HandleMenuOpened: a matching menu marks its variant closed and hides its icons.
    /// </summary>
    private void HandleMenuClose(MenuWindow menu)
    {
        for (int i = 0; i < menuVariants.Count; i++) {
            if (menuVariants[i].sceneName == null || UnitySceneManager.CurrentSceneEquals(menuVariants[i].sceneName)) {
                TryHideIconsOnMenu(menu, menuVariants[i].menuName, menuVariants[i].variant);
            }
        }
    }

    private void TryShowIconsOnMenu(MenuWindow menu, string menuName, IconPlacementVariant placementVariant)
    {
        if (menu.name == menuName)
        {
            // The flag is set even when no placement exists yet, so RegisterClient can show
            // placements that register later.
            variantState[placementVariant] = true;
            if (iconPlacements.ContainsKey(placementVariant)) {
                ShowIcons(placementVariant);
            }
        }
    }

    /// <summary>
    /// Example with two popups open and counter 2: the first close sees 2, shows nothing and drops
    /// to 1; the second sees 1, shows the icons of every open variant and drops to 0.
    /// </summary>
    private void TryShowIconsOnClosePopup()
    {
        bool hasOpenVariantWithIcons = false;
        foreach (IconPlacementVariant variant in System.Enum.GetValues(typeof(IconPlacementVariant))) {
            bool isOpen;
            if (variantState.TryGetValue(variant, out isOpen)) {
                if (isOpen && iconPlacements.ContainsKey(variant)) {
                    hasOpenVariantWithIcons = true;
                    if (hidePopupCounter == 1) {
                        ShowIcons(variant);
                    }
                }
            }
        }
        // Also decrements while the counter is positive with no open variant, so the count unwinds
        // after the underlying menu closed.
        if (hasOpenVariantWithIcons || hidePopupCounter > 0) {
            hidePopupCounter--;
        }
    }

    private void TryHideIconsOnMenu(MenuWindow menu, string menuName, IconPlacementVariant placementVariant)
    {
        if (menu.name == menuName)
        {
            variantState[placementVariant] = false;
            if (iconPlacements.ContainsKey(placementVariant)) {
                // Zero animation time, so the icons vanish at once.
                HideIcons(placementVariant, 0);
            }
        }
    }

    /// <summary>
    /// Only the outermost popup, with the counter at 0, unregisters icons; the counter rises only
    /// if some open variant has placements, so a popup over a menu without icons leaves it
    /// unchanged.
    /// </summary>
    private void TryHideIconsOnOpenPopup()
    {
        bool hasOpenVariantWithIcons = false;
        foreach (IconPlacementVariant variant in System.Enum.GetValues(typeof(IconPlacementVariant))) {
            bool isOpen;
            if (variantState.TryGetValue(variant, out isOpen)) {
                if (isOpen && iconPlacements.ContainsKey(variant)) {
                    hasOpenVariantWithIcons = true;
                    if (hidePopupCounter == 0) {
                        HideIcons(variant, 0);
                    }
                }
            }
        }
        if (hasOpenVariantWithIcons) {
            hidePopupCounter++;
        }
    }

    private void HandleLoadSceneStarted(string obj)
    {
        // Unregisters every icon and resets the open flags, the popup counter and the store flag
        // for the new scene.
        HideAllIcons(0);
        variantState.Clear();
        hidePopupCounter = 0;
        hidenByStore = false;
    }

    /// <summary>
    /// Adds the placement to its variant's list, shows it at once if that variant's menu is open,
    /// then re-sorts by priority; List.Sort is not stable, so equal priorities may swap.
    /// </summary>
    public void RegisterClient(AdvertIconPlacement placement)
    {
        List<AdvertIconPlacement> placementList;
        if (!iconPlacements.TryGetValue(placement.iconVariant, out placementList)) {
            placementList = new List<AdvertIconPlacement>();
            iconPlacements[placement.iconVariant] = placementList;
        }

        placementList.Add(placement);
        bool isMenuOpen;
        if (variantState.TryGetValue(placement.iconVariant, out isMenuOpen)) {
            if (isMenuOpen) {
                ShowIcon(placement);
            }
        }

        placementList.Sort((AdvertIconPlacement a, AdvertIconPlacement b) =>{return a.priority.CompareTo(b.priority);});
    }

    /// <summary>
    /// Unregisters the placement and removes it from its list; the variant key stays even when the
    /// list is empty, so HasIconVarian still reports it.
    /// </summary>
    public void RemoveClient(AdvertIconPlacement placement)
    {
        List<AdvertIconPlacement> placementList;
        if (iconPlacements.TryGetValue(placement.iconVariant, out placementList)) {
            if (placementList.Contains(placement)) {
                HideIcon(placement, 0);
                placementList.Remove(placement);
            }
            if (placementList.Count == 0) {
                HideIcon(placement, 0);
                placementList.Remove(placement);
            }
        }
    }

    /// <summary>
    /// Shows every placement of the variant whatever its state in variantState.
    /// </summary>
    public void ShowIcons(IconPlacementVariant placementVariant)
    {
        List<AdvertIconPlacement> placementList;
        if (iconPlacements.TryGetValue(placementVariant, out placementList)) {
            for (int i = 0; i < placementList.Count; i++) {
                ShowIcon(placementList[i]);
            }
        }
    }

    private void ShowIcon(AdvertIconPlacement iconPlacement)
    {
        // Uses PlacementManager's camera; coordinates are truncated to int and stored on the
        // placement, and HideIcon later unregisters by these stored values.
        Vector2 placePoint = (Vector2)PlacementManager.Instance.Cam.WorldToScreenPoint(iconPlacement.transform.position);
        iconPlacement.PositionX = (int)placePoint.x;
        iconPlacement.PositionY = (int)placePoint.y;
        int size = CalculateIconScreenSize(iconPlacement);
        PluginManager.RegisterInteractiveIconPlace(iconPlacement.PositionX, iconPlacement.PositionY, size);
    }

    public void HideIcons(IconPlacementVariant placementVariant, float hideAnimationTime)
    {
        List<AdvertIconPlacement> placementList;
        if (iconPlacements.TryGetValue(placementVariant, out placementList)) {
            for (int i = 0; i < placementList.Count; i++) {
                HideIcon(placementList[i], hideAnimationTime);
            }
        }
    }

    private void HideIcon(AdvertIconPlacement iconPlacement, float hideAnimationTime)
    {
        // The plugin is addressed only by the stored screen position, not by the placement object.
        PluginManager.UnregisterInteractiveIconPlace(iconPlacement.PositionX, iconPlacement.PositionY, hideAnimationTime);
    }

    /// <summary>
    /// Unregisters every placement and marks all known variants closed, but keeps the placements
    /// and the popup counter.
    /// </summary>
    public void HideAllIcons(float hideAnimationTime)
    {
        IEnumerator enumerator = iconPlacements.Values.GetEnumerator();
        while (enumerator.MoveNext()) {
            List<AdvertIconPlacement> placementList = (List<AdvertIconPlacement>)enumerator.Current;
            for (int i = 0; i < placementList.Count; i++) {
                PluginManager.UnregisterInteractiveIconPlace(placementList[i].PositionX, placementList[i].PositionY, hideAnimationTime);
            }
        }
        // Keys are copied first because values can't be assigned while enumerating the
        // dictionary's keys.
        List<IconPlacementVariant> variantList = new List<IconPlacementVariant>(variantState.Keys);
        for (int i = 0; i < variantList.Count; i++) {
            variantState[variantList[i]] = false;
        }
    }

    /// <summary>
    /// The half-extent over orthographicSize, the half view height, gives the bounds' share of the
    /// view height. Example: extents.y 0.5, orthographicSize 5, Screen.height 1080 gives 0.1 × 1080
    /// = 108 pixels.
    /// </summary>
    private int CalculateIconScreenSize(AdvertIconPlacement iconPlacement)
    {
        float halfViewHeight = PlacementManager.Instance.Cam.orthographicSize;
        float screenHeightFraction = iconPlacement.Bounds.extents.y / halfViewHeight;
        return (int)(Screen.height * screenHeightFraction);
    }

    public int GetVariantIconCount(IconPlacementVariant variant)
    {
        // Returns 0 when the variant has never had a placement registered.
        List<AdvertIconPlacement> variantList;
        if(iconPlacements.TryGetValue(variant, out variantList)) {
            return variantList.Count;
        }
        return 0;
    }

    public bool HasIconVarian(IconPlacementVariant variant)
    {
        return iconPlacements.ContainsKey(variant);
    }

    public bool ScreenVariantMatch(AdIconScreenVariant iconScreenVariant)
    {
        // Universal placements match every screen.
        if (iconScreenVariant == AdIconScreenVariant.Universal) {
            return true;
        }
        if(PlacementManager.ScreenWidth / PlacementManager.ScreenHeight < 1.7277777f) {
            return iconScreenVariant == AdIconScreenVariant.Aspect_4x3;
        } else if(PlacementManager.ScreenWidth / PlacementManager.ScreenWidth >= 1.3333334f) {
            return iconScreenVariant == AdIconScreenVariant.Aspect_21x9;
        } else {
            return iconScreenVariant == AdIconScreenVariant.Aspect_16x9;
        }
    }

    /// <summary>
    /// Pairs a menu name with its variant and an optional scene restriction.
    /// </summary>
    public class MenuVariantData
    {
        public string menuName;
        public IconPlacementVariant variant;
        public string sceneName;

        public MenuVariantData(string menuName, IconPlacementVariant variant, string sceneName)
        {
            this.menuName = menuName;
            this.variant = variant;
            this.sceneName = sceneName;
        }
    }
}
