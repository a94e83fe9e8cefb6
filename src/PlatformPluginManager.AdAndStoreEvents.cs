/*
 * Declares the public events that the platform plugin manager exposes to subscribers, covering
 * sign-in, leaderboard ranks, cloud save data, ads, popups and prompts, store visibility,
 * purchases and restores. Each is a field-like event, so outside code can only add or remove
 * handlers with += and -=, while only code inside this class can raise them.
 */
using UnityEngine;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager {
    public event AdAction EnableAllTouchesEvent;
    public event AdAction LoginInGCSuccessfullEvent;
    public event AdAction LoginInGCFailEvent;
    public event AdAction LoggedOutGCEvent;
    public event AdActionDoubleString GetWorldRankWithLeaderboardKeyEvent;
    public event AdActionDoubleString GetBestRankWithLeaderboardEvent;
    public event AdActionString GetWorldRankSucesfullEvent;
    public event AdAction GetWorldRankFailEvent;
    public event AdActionString GetBestRankSuccessEvent;
    public event AdAction GetBestRankFailEvent;
    public event AdActionInt CheckCloudSuccessEvent;
    public event AdAction CheckCloudFailEvent;
    /// <summary>
    /// The cloud load result arrives as a raw byte array, and turning it into game data is left to
    /// subscribers.
    /// </summary>
    public event AdAction<byte[]> LoadCloudSuccessEvent;
    public event AdAction LoadCloudFailEvent;
    public event AdAction SaveCloudSuccessEvent;
    public event AdAction SaveCloudFailEvent;
    public event AdAction DeleteCloudSuccessEvent;
    public event AdAction DeleteCloudFailEvent;
    public event AdActionString SelectCloudSuccessEvent;
    public event AdAction SelectCloudFailEvent;
    public event AdAction BackFromBackgroundEvent;
    public event AdAction PluginManagerMakePauseEvent;
    public event AdAction PluginManagerIsReadyEvent;
    public event AdAction UpdatePopupFinnishedEvent;
    public event AdAction InterstitialWillShowEvent;
    public event AdActionString InterstitialDisplayedEvent;
    public event AdActionString InterstitialClickedEvent;
    public event AdActionString VideoDisplayedEvent;
    public event AdActionString VideoClickedEvent;
    /// <summary>
    /// These four events use PMActionString rather than AdActionString, so their handlers must
    /// match that other delegate type.
    /// </summary>
    public event PMActionString InterstitialRequestedEvent;
    public event PMActionString VideoRequestedEvent;
    public event PMActionString InterstitialAvailableEvent;
    public event PMActionString VideoAvailableEvent;
    public event AdActionString PopupButtonClickEvent;
    public event AdAction PopupCancelledEvent;
    public event AdActionString PromptWithOneFieldFinishedEvent;
    public event AdActionDoubleString PromptWithTwoFieldFinishedEvent;
    public event AdAction PromptCancelledEvent;
    public event AdActionString StoreFailToOpenEvent;
    public event AdActionString StoreIsOpenEvent;
    public event AdActionString StoreWasClosedEvent;
    /// <summary>
    /// Purchase success passes two values, a string and a bool, and handlers need both parameters.
    /// </summary>
    public event AdAction<string, bool> PurchaseSucesfullEvent;
    public event AdActionString PurchaseFailEvent;
    public event AdAction RestoreInappsSuccessfullEvent;
    public event AdAction RestoreInappsFailEvent;
}
