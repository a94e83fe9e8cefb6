/*
 * Decides how a level reacts when the car crashes or the timer runs out. HandleCrash and
 * HandleContinue either let play go on, absorb the event themselves (time rewind through
 * GameStateRecorder, or a timed invulnerability window), or pause the level and open an offer
 * menu. The decision is reported through ShouldGameEnd. IsHandlingCrash is the shared lock across
 * these paths: StartHandlingCrash sets it, and EndGame or ContinueGame only act while it is set.
 * crashBlocksCount and invulStartTime hold per-level state, which HandleLevelLoaded resets.
 */
using UnityEngine;
using System.Collections;
using ParkingGame;
using ParkingGame.Gameplay;
using Settings;
using ParkingGame.Gameplay.SpecialEvents;
using ParkingGame.GameConfiguration;
using IAP;

public class CrashHandling : MonoBehaviour
{
    public enum CrashContext
    {
        RegularCrash,
        StuckCrash,
        EndAreaCrash,
        CruelCrash
    }
    /// <summary>
    /// EndGame and ContinueGame share their numeric values with the aliases below, so a listener
    /// that receives EndGame cannot tell it apart from CanceledOrNotAvailable, nor ContinueGame
    /// from Win.
    /// </summary>
    public enum CrashHandlingResult
    {
        EndGame,
        ContinueGame,
        CrashHandlingCanceled,
        CanceledOrNotAvailable = EndGame,
        Win = ContinueGame
    }
    public enum EndGameEvent
    {
        Crash,
        OutOfTime
    }
    public bool IsHandlingCrash { get; private set; }
    public CrashContext CurrentCrashContext { get; private set; }
    /// <summary>
    /// Time.time at which invulnerability began; zero or negative means no window is active (see
    /// CrashProtectionActive and StopInvulnerability).
    /// </summary>
    public float invulStartTime = 0;
    public float invulnerabilityDuration = 6f;
    /// <summary>
    /// Number of crashes absorbed in this level; the free, fun-mode and second-chance checks allow
    /// a handling only at specific counts.
    /// </summary>
    int crashBlocksCount = 0;
    /// <summary>
    /// Menu opened by the last StartHandlingCrash; HandleMenusEndGame and HandleMenusContinue
    /// compare it to videosMenuName.
    /// </summary>
    string currentMenuName;
    /// <summary>
    /// Remembers whether the open menu was reached by a crash or by running out of time, so EndGame
    /// and ContinueAfterCountdown finish the right way.
    /// </summary>
    EndGameEvent endGameEvent = EndGameEvent.Crash;

    string videosMenuName = "CrashVideoAdMenu";
    string iapMenuName = "CrashIAPMenu";
    string currencyMenuName = "CrashCurrencyMenu";

    string continueVideoAdMenuName = "ContinueVideoAdMenu";
    string continueIAPMenuName = "ContinueIAPMenu";
    string continueCurrencyMenuName = "ContinueCurrencyMenu";

    IntervalAction crashAdPopupInterval;
    IntervalAction crashIAPPopupInterval;

    IntervalAction outOfTimeAdPopupInterval;
    IntervalAction outOfTimeIAPInterval;

    string iapProtectionName = "iap_game_over_protection";

    private static CrashHandling instance;
    /// <summary>
    /// Lazily finds the scene instance on first access and caches it; stays null if no
    /// CrashHandling exists in the scene.
    /// </summary>
    public static CrashHandling Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CrashHandling)) as CrashHandling;
            }

            return instance;
        }
    }

    public event System.Action<CrashHandlingResult> ShouldGameEnd;

    private void OnShouldGameEnd(CrashHandlingResult crashResult)
    {
        if (ShouldGameEnd != null)
        {
            ShouldGameEnd(crashResult);
        }
    }

    public event System.Action<float> InvulnerabilityStarted;

    private void OnInvulnerabilityStarted(float invulnerabilityTime)
    {
        if (InvulnerabilityStarted != null)
        {
            InvulnerabilityStarted(invulnerabilityTime);
        }
    }

    public event System.Action InvulnerabilityCanceled;

    private void OnInvulnerabilityCanceled()
    {
        if (InvulnerabilityCanceled != null)
        {
            InvulnerabilityCanceled();
        }
    }

    public event System.Action CrashHandlingStarted;

    private void OnCrashHandlingStarted()
    {
        if (CrashHandlingStarted != null)
        {
            CrashHandlingStarted();
        }
    }

    public event System.Action CrashHandlingCanceled;

    private void OnCrashHandlingCanceled()
    {
        if (CrashHandlingCanceled != null)
        {
            CrashHandlingCanceled();
        }
    }

    void Start()
    {
        int intervalStep = 1;
        // Each event kind gets its own pair of counters (ad and IAP), keyed by a pref and a remote
        // interval parameter, so crash and out-of-time popups are rate-limited independently.
        crashAdPopupInterval = new IntervalAction(PrefNamesInt.CrashCountSinceAdPopup, RemoteParamName.CRASH_AD_POPUP_INTERVAL, intervalStep);
        crashIAPPopupInterval = new IntervalAction(PrefNamesInt.CrashCountSincePopup, RemoteParamName.GAME_PROTECTION_POPUP_INTERVAL, intervalStep);

        outOfTimeAdPopupInterval = new IntervalAction(PrefNamesInt.OutOfTimeCountSinceAd, RemoteParamName.CRASH_AD_POPUP_INTERVAL, intervalStep);
        outOfTimeIAPInterval = new IntervalAction(PrefNamesInt.OutOfTimeCountSincePopup, RemoteParamName.GAME_PROTECTION_POPUP_INTERVAL, intervalStep);

        // GameManager.Instance must already exist when Start runs, since it is dereferenced
        // without a null check.
        ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        ParkingGame.Gameplay.GameManager.Instance.GameRestart += HandleLevelRestart;
        ParkingGame.Gameplay.GameManager.Instance.EndGameAnimation.AnimationStarted += HandleAnimationStarted;
    }

    void OnDestroy()
    {
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            ParkingGame.Gameplay.GameManager.Instance.GameRestart -= HandleLevelRestart;
        }
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
    }

    void HandleLevelLoaded()
    {
        // Detaches a rewind listener left over from the previous level so it cannot fire
        // ContinueGame into the new one.
        if (GameStateRecorder.Instance != null)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
        }
        crashBlocksCount = 0;
        invulStartTime = 0;
    }

    void HandleLevelRestart()
    {
        // Stopping all coroutines cancels a pending DelayHandlingCrash, so a crash from the
        // restarted run is not handled later.
        StopAllCoroutines();
        IsHandlingCrash = false;
        OnCrashHandlingCanceled();
    }

    void HandleAnimationStarted()
    {
        StopInvulnerability();
    }

    /// <summary>
    /// Entry point when time runs out; ignored while a crash is already being handled.
    /// </summary>
    public void HandleContinue()
    {
        if (IsHandlingCrash == true)
        {
            return;
        }

        // Levels without a running clock, or ones that play to the end after timeout, simply
        // continue.
        if (GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow == TimeFlow.None ||
            GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour == TimeoutBehaviour.PlayToEnd)
        {
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
            return;
        }

        endGameEvent = EndGameEvent.OutOfTime;
        TryOpenOutOfTimeMenus();
    }

    public void HandleCrash(CrashContext crashContext)
    {
        HandleCrash(crashContext, 0f);
    }

    /// <summary>
    /// A crash that arrives while another is in progress is answered with CrashHandlingCanceled and
    /// changes no state.
    /// </summary>
    public void HandleCrash(CrashContext crashContext, float startHandlingDelay)
    {
        if (IsHandlingCrash == true)
        {
            OnShouldGameEnd(CrashHandlingResult.CrashHandlingCanceled);
            return;
        }
        else if ((GameConfigDataManager.Instance.Config.EndGameAtCrash == false && crashContext != CrashContext.CruelCrash)
            || GameSettings.Instance.levelSettings.IsModeSandbox()
            || GameManager.Instance.IsGameStarted == false
            || (CrashProtectionActive() == true && crashContext != CrashContext.EndAreaCrash))
        {
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
            return;
        }

        // An end-area crash ends any running invulnerability window before handling proceeds.
        if (CrashProtectionActive() == true && crashContext == CrashContext.EndAreaCrash)
        {
            StopInvulnerability();
        }

        CurrentCrashContext = crashContext;

        OnCrashHandlingStarted();

        if (startHandlingDelay > 0)
        {
            // During the delay, IsHandlingCrash blocks special events. The recorder's end limit is
            // also pulled back by forcedTimeRewind, so a later rewind does not return to the
            // moment just before the crash.
            if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled == true)
            {
                IsHandlingCrash = true; // BLOCK ALL SPECIAL EVENTS
                GameStateRecorder.Instance.SetTimeEndLimit(GameManager.Instance.ElapsedTime - GameStateRecorder.Instance.forcedTimeRewind);
            }
            StartCoroutine(DelayHandlingCrash(startHandlingDelay, () =>
            {
                TryHandlingCrash();
            }));
        }
        else
        {
            TryHandlingCrash();
        }
    }

    /// <summary>
    /// If an automatic remedy applies, it counts as an absorbed crash. Otherwise the crash-offer
    /// menus are tried.
    /// </summary>
    void TryHandlingCrash()
    {
        if (TryStartCrashHandlingMethod() == true)
        {
            ++crashBlocksCount;
        }
        else
        {
            endGameEvent = EndGameEvent.Crash;
            TryOpenCrashMenus();
        }
    }

    IEnumerator DelayHandlingCrash(float waitTime, System.Action waitCallback)
    {
        yield return new WaitForSeconds(waitTime);
        // The flag is cleared before the callback because StartHandlingCrash would refuse to open
        // a menu while it is still set.
        IsHandlingCrash = false;
        waitCallback();
    }

    void StartTimeRewind()
    {
        // The flag stays set until HandleStateChanged sees the recorder back in Recording.
        IsHandlingCrash = true; // BLOCK ALL SPECIAL EVENTS
        GameStateRecorder.Instance.StartRewind();
        GameStateRecorder.Instance.StateChanged += HandleStateChanged;
    }

    /// <summary>
    /// Checks remedies in order and applies the first that matches. With recording on: tournament
    /// rewind, invincible-mode invulnerability, free rewind, fun-mode rewind, then unlimited
    /// rewind. Without recording, Baby difficulty gets invulnerability. Second chance is the last
    /// resort. Returns false when nothing applies, leaving the decision to the menus.
    /// </summary>
    bool TryStartCrashHandlingMethod()
    {
        GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Baby;
        if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled == true)
        {
            if (IsAsyncMultiplayerTournamentMode() == true)
            {
                HandleCrashWithRewindOnly();
                return true;
            }
            if (IsInvincibleModeTimeRewindAvailable() == true)
            {
                Debug.Log("wwwwwwwwwwwwwwwwwwwwwwwww");
                HandleCrashWithInvulnerabilityOnly();
                // Invulnerability continues play at once, so ContinueGame is reported here. Rewind
                // paths report it later from HandleStateChanged.
                OnShouldGameEnd(CrashHandlingResult.ContinueGame);
                return true;
            }
            if (IsFreeTimeRewindAvailable() == true)
            {
                HandleCrashWithRewindOnly();
                return true;
            }
            if (IsFunModeTimeRewindAvailable() == true)
            {
                HandleCrashWithRewindOnly();
                return true;
            }
            if (IsUnlimitedTimerRewindAvailable() == true)
            {
                HandleCrashWithRewindOnly();
                return true;
            }
        }
        else if (GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby)
        {
            HandleCrashWithInvulnerabilityOnly();
            return true;
        }

        if (IsSecondChanceAvailable() == true)
        {
            HandleCrashWithInvulnerabilityOnly();
            return true;
        }

        return false;
    }

    void HandleCrashWithOptionalRewind()
    {
        MessageRewindOptional();
        invulStartTime = Time.time;
        GameStateRecorder.Instance.RewindOnDemandActive = true;
        StopCoroutine("WaitAndHideRewind");
        StartCoroutine("WaitAndHideRewind");
    }

    IEnumerator WaitAndHideRewind()
    {
        yield return new WaitForSeconds(invulnerabilityDuration);
        GameStateRecorder.Instance.RewindOnDemandActive = false;

    }

    void HandleCrashWithRewindOnly()
    {
        MessageRewind();
        StartTimeRewind();
    }

    void HandleCrashWithInvulnerabilityOnly()
    {
        MessageAnotherGo();
        // The level may still be paused by an offer menu, and play has to resume for
        // invulnerability to matter.
        if (GameManager.Instance.IsPaused == true)
        {
            GameManager.Instance.PauseLevel(false);
        }
        StartInvulnerability();
    }

    void StartInvulnerability()
    {
        // A non-positive duration skips the window entirely: invulStartTime is left unchanged and
        // no event fires.
        if (invulnerabilityDuration <= 0)
        {
            return;
        }
        invulStartTime = Time.time;
        OnInvulnerabilityStarted(invulnerabilityDuration);
    }

    void StopInvulnerability()
    {
        // Negating the start time makes it non-positive, which CrashProtectionActive treats as no
        // window. For example, 12 becomes -12.
        invulStartTime = -invulStartTime;

        OnInvulnerabilityCanceled();
    }

    /// <summary>
    /// Waits for the recorder to leave rewind and return to Recording. It then unsubscribes itself,
    /// grants invulnerability only if the game is still in play or checking continue, and releases
    /// the lock.
    /// </summary>
    void HandleStateChanged(GameStateRecorder.RecorderState recorderState)
    {
        Debug.Log("==== RECORDER STATE CHANGED AND DETATCHED " + recorderState);
        if (recorderState == GameStateRecorder.RecorderState.Recording)
        {
            GameStateRecorder.Instance.StateChanged -= HandleStateChanged;
            if
                (GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.Playing ||
                GameManager.Instance.GameState == ParkingGame.Gameplay.GameState.CheckingContinue)
            {
                    StartInvulnerability();
            }
            IsHandlingCrash = false; // eliminate overhang blocking of special events
            Debug.Log("eeeeeeeeeeeeeeeeeeeeeeeeee");
            OnShouldGameEnd(CrashHandlingResult.ContinueGame);
        }
    }

    /// <summary>
    /// Out-of-time offers in priority order: currency continue, then video ad, then IAP. The ad and
    /// IAP offers appear only if their interval counter allows; otherwise the out-of-time message
    /// is shown and the game ends.
    /// </summary>
    void TryOpenOutOfTimeMenus()
    {
        if (TryShowCurrencyOutOfTime())
        {
            StartHandlingCrash(continueCurrencyMenuName);
        }
        else if (TryShowVideoAdOutOfTime() == true)
        {
            if (outOfTimeAdPopupInterval.CanDoAction())
            {
                StartHandlingCrash(continueVideoAdMenuName);
            }
            else
            {
                MessageOutOfTime();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else if (TryShowIAPOnlyOutOfTime() == true)
        {
            Debug.Log("CHECKING INTERVAL");
            if (outOfTimeIAPInterval.CanDoAction())
            {
                StartHandlingCrash(continueIAPMenuName);
            }
            else
            {
                MessageOutOfTime();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else
        {
            MessageOutOfTime();
            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }

    /// <summary>
    /// The crash counterpart of TryOpenOutOfTimeMenus: the same priority and interval gating, using
    /// the crash menus and counters, with the crash message shown on the end path.
    /// </summary>
    void TryOpenCrashMenus()
    {
        if (TryShowCurrencyCrash())
        {
            StartHandlingCrash(currencyMenuName);
        }
        else if (TryShowVideoAdCrash() == true)
        {
            if (crashAdPopupInterval.CanDoAction())
            {
                StartHandlingCrash(videosMenuName);
            }
            else
            {
                Crash();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else if (TryShowIAPOnlyCrash() == true)
        {
            if (crashIAPPopupInterval.CanDoAction())
            {
                StartHandlingCrash(iapMenuName);
            }
            else
            {
                Crash();
                OnShouldGameEnd(CrashHandlingResult.EndGame);
            }
        }
        else
        {
            Crash();
            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }

    void Crash()
    {
        MessageCrash();
    }

    public void MessageAnotherGo()
    {
        MessageDisplayManager.Instance.DisplayMessage("再试一次!", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up*50, 0.25f, 2.5f);
    }

    public void MessageRewind()
    {
        MessageDisplayManager.Instance.DisplayMessage("时间倒退可用!", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up*50, 0.25f, 2.5f);
    }

    public void MessageRewindOptional()
    {
        MessageDisplayManager.Instance.DisplayMessage("是否时间倒退?", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.down*40, 0.25f, 2.5f);
    }

    void MessageCrash()
    {
        MessageDisplayManager.Instance.DisplayMessage("碰撞!", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up * 50, 0.25f, 2.5f);
    }

    void MessageOutOfTime()
    {
        MessageDisplayManager.Instance.DisplayMessage("超时!", MessageStyle.Warning, MessageDisplayManager.Instance.DefaultPosition + Vector3.up*50, 0.25f, 2.5f);
    }

    /// <summary>
    /// True if invincible-mode rewind, an unlimited-chances purchase, or an unused second chance
    /// would absorb a crash.
    /// </summary>
    public bool WeHaveCrashProtection()
    {
        return (IsInvincibleModeTimeRewindAvailable() || IsUnlimitedTimerRewindAvailable() || IsSecondChanceAvailable());
    }

    #region Handling Out of time

    /// <summary>
    /// Offers the ad only when an ad of the CRASH variant is ready and the menu exists in
    /// MenuManager.
    /// </summary>
    bool TryShowVideoAdOutOfTime()
    {
        return
            VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.CRASH) &&
            MenuManager.Instance.GetMenu(continueVideoAdMenuName) != null;
    }

    bool TryShowIAPOnlyOutOfTime()
    {
        return
            MenuManager.Instance.GetMenu(continueIAPMenuName) != null &&
            CanOfferMoreTime();
    }

    bool TryShowCurrencyOutOfTime()
    {
        // Requires the remote kill switch to be off, the menu to exist, and at least one
        // continue_level item in stock.
        return
            PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISABLE_CURRENCY_CRASH_POPUP) == false &&
            MenuManager.Instance.GetMenu(currencyMenuName) != null &&
            StoreManager.Instance.GetGameItemCount(GameItemID.continue_level) > 0;
    }

    #endregion

    #region Handling Crash

    bool TryShowVideoAdCrash()
    {
        return
            VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.CRASH) &&
            MenuManager.Instance.GetMenu(videosMenuName) != null;
    }

    bool TryShowIAPOnlyCrash()
    {
        return MenuManager.Instance.GetMenu(iapMenuName) != null && CanOfferProtection();
    }

    bool TryShowCurrencyCrash()
    {
        return
            PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISABLE_CURRENCY_CRASH_POPUP) == false &&
            MenuManager.Instance.GetMenu(currencyMenuName) != null &&
            StoreManager.Instance.GetGameItemCount(GameItemID.continue_level) > 0;
    }

    #endregion

    /// <summary>
    /// Called to decline the open offer. It is a no-op unless StartHandlingCrash set the lock. It
    /// unpauses, shows the crash message only for crash events, and reports EndGame.
    /// </summary>
    public void EndGame()
    {
        if (IsHandlingCrash == true)
        {
            HandleMenusEndGame();
            IsHandlingCrash = false;
            GameManager.Instance.PauseLevel(false);
            switch (endGameEvent)
            {
                case EndGameEvent.Crash:
                    Crash();
                    break;
                case EndGameEvent.OutOfTime:
                    break;
            }

            OnShouldGameEnd(CrashHandlingResult.EndGame);
        }
    }

    public void ContinueGame()
    {

        Debug.Log("this.IsHandlingCrash>>>>>>>>>>>>" + this.IsHandlingCrash);
        if (IsHandlingCrash == true)
        {
            ContinueAfterCountdown();
        }
    }

    /// <summary>
    /// Accepts the offer. For a crash, it retries the automatic remedies and, if none applies,
    /// forces a rewind when recording or invulnerability otherwise; the absorbed-crash count always
    /// increases. Out-of-time always gets invulnerability.
    /// </summary>
    void ContinueAfterCountdown()
    {
        HandleMenusContinue();

        IsHandlingCrash = false;

        Debug.Log("ContinueAfterCountdown>>>>>>>>>>>>" + this.IsHandlingCrash);

        switch (endGameEvent)
        {
            case EndGameEvent.Crash:
                if (TryStartCrashHandlingMethod() == false)
                {
                    if (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled == true)
                    {
                        HandleCrashWithRewindOnly();
                    }
                    else
                    {
                        HandleCrashWithInvulnerabilityOnly();
                    }
                }
                ++crashBlocksCount;
                break;
            case EndGameEvent.OutOfTime:
                HandleCrashWithInvulnerabilityOnly();
                break;
        }

        Debug.Log("yyyyyyyyyyyyyyyyyyyyyyyyyyyy");
        OnShouldGameEnd(CrashHandlingResult.ContinueGame);
    }

    /// <summary>
    /// Does nothing if the lock is already held, so only the first menu request of a handling opens
    /// and pauses.
    /// </summary>
    void StartHandlingCrash(string menuName)
    {
        if (IsHandlingCrash == false)
        {
            currentMenuName = menuName;
            IsHandlingCrash = true;
            GameManager.Instance.PauseLevel(true);
            MenuManager.Instance.OpenMenu(menuName, true);
        }
    }

    /// <summary>
    /// Declining the video ad menu stores 1 in UseAdPopupInterval; continuing from it stores 0 (see
    /// HandleMenusContinue). UseAdPopupInterval reads the value back.
    /// </summary>
    void HandleMenusEndGame()
    {
        if (currentMenuName == videosMenuName)
        {
            PluginAgents.RemotePrefsAgent.SetInt(PrefNamesInt.UseAdPopupInterval.ToString(), 1);
        }
    }

    void HandleMenusContinue()
    {
        if (currentMenuName == videosMenuName)
        {
            PluginAgents.RemotePrefsAgent.SetInt(PrefNamesInt.UseAdPopupInterval.ToString(), 0);
        }
    }

    /// <summary>
    /// Active only inside the window. For example, with a start of 10 and a duration of 6, it is
    /// true at 15 and false at 16.
    /// </summary>
    public bool CrashProtectionActive()
    {
        return invulStartTime > 0 && Time.time - invulStartTime < invulnerabilityDuration;
    }

    /// <summary>
    /// Protection is offered either at the default difficulty when the protection in-app exists but
    /// is not owned, or at any non-Baby difficulty with recording on and no unlimited-chances
    /// purchase.
    /// </summary>
    public bool CanOfferProtection()
    {
        return (GameSettings.Instance.levelSettings.GameDifficulty == default(GameDifficulty) && ProtectionInappDefined() && IsProtectingInappPurchased() == false) ||
            (GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby && GameStateRecorder.Instance != null
                && GameStateRecorder.Instance.RecordingEnabled == true && IsUnlimitedTimerRewindAvailable() == false);
    }

    public bool CanOfferMoreTime()
    {
        return GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby && IsMoreTimeInappPurchased() == false;
    }

    bool IsAsyncMultiplayerTournamentMode()
    {
        return GameSettings.Instance.levelSettings.GameplayType == GameplayType.AsyncMultiplayerTournament && GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled == true;
    }

    bool IsInvincibleModeTimeRewindAvailable()
    {
        return 
            GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby &&
            GameStateRecorder.Instance != null &&
            GameStateRecorder.Instance.RecordingEnabled == true;
    }

    bool IsFunModeTimeRewindAvailable()
    {
        // The paid follow-up to the free rewind: it applies only at Fun difficulty, after exactly
        // one absorbed crash, and when the protection in-app exists.
        return 
            GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun &&
            GameStateRecorder.Instance != null &&
            GameStateRecorder.Instance.RecordingEnabled == true &&
            crashBlocksCount == 1 &&
            ProtectionInappDefined() == true;
    }

    bool IsFreeTimeRewindAvailable()
    {
        // Applies to the first crash only (count 0) at Fun or Kids difficulty, and only when no
        // protection in-app is defined.
        return 
            (GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun || GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Kids) &&
            (GameStateRecorder.Instance != null &&
            GameStateRecorder.Instance.RecordingEnabled == true &&
            crashBlocksCount == 0) &&
            ProtectionInappDefined() == false;
    }

    bool IsUnlimitedTimerRewindAvailable()
    {
        return 
            StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_unlimited_chances) &&
            GameStateRecorder.Instance != null &&
            GameStateRecorder.Instance.RecordingEnabled == true;
    }

    bool IsSecondChanceAvailable()
    {
        // Applies to the first crash only, when the protection in-app is defined. At the default
        // difficulty it also requires the purchase; Fun and Kids qualify without it.
        return 
            crashBlocksCount == 0 &&
            ProtectionInappDefined() == true &&
            ((GameSettings.Instance.levelSettings.GameDifficulty == default(GameDifficulty) && IsProtectingInappPurchased() == true) ||
            GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Fun ||
            GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Kids);
    }

    bool ProtectionInappDefined()
    {
        return StoreManager.Instance.InappDefined(iapProtectionName);
    }

    bool IsProtectingInappPurchased()
    {
        return StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iapProtectionName);
    }

    bool IsMoreTimeInappPurchased()
    {
        return StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_more_time);
    }

    public bool UseAdPopupInterval()
    {
        return ParkingGame.Util.IntToBool(PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.UseAdPopupInterval.ToString()));
    }
}
