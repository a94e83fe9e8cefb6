/*
 * Runs one level from loading to the score screen: loading, waiting for the player's first input,
 * the countdown, the crash and continue decisions, the end animation, saving scores and pausing. A
 * single scene instance is reached through Instance, and Awake or the Instance getter wires up the
 * end-animation listener. Start calls LoadLevel, which runs a chain of coroutines:
 * LoadingSequence, then OnVehicleLoaded, then WaitForAwakesAndSignalLevelLoaded, then
 * SignalLoadingFinished, then a waiting coroutine that switches GameState to Playing. Update adds
 * to ElapsedTime, and when the countdown runs out it hands control to CrashHandling, whose
 * ShouldGameEnd callback resumes play, extends the time or plays the failing end animation. When
 * the end animation finishes, LevelFinished may show a story dialog and then ShowEndScreen saves
 * scores and raises GameFinished. Pausing stores Time.timeScale in lastTimeScale, so resuming and
 * the bullet-time ramp both return to that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using ParkingGame.Cameras;
using Settings;
using System;
using ParkingGame.Story;
using P31RestKit;
using Garage;
using ParkingGame.VehicleSettings;
using IAP;

namespace ParkingGame.Gameplay
{
  public class GameManager : MonoBehaviour
  {
    /// <summary>
    /// Set by whichever runs first, Awake or the Instance getter, and never cleared here, so a
    /// second GameManager in the scene never replaces the first.
    /// </summary>
    private static GameManager instance;
    /// <summary>
    /// Becomes true in ShowEndScreen after a Finished result. LevelFinished checks it so the end
    /// story dialog plays only for the first finish in this manager's lifetime. ResetStateParams
    /// does not clear it.
    /// </summary>
    private bool wasFinished = false;
    /// <summary>
    /// Whether the more-time purchase was already owned when the timeout continue began.
    /// HandleShouldGameEndContinue compares it with a fresh check to see whether the purchase was
    /// made during the continue prompt.
    /// </summary>
    private bool outOfTimeIAPState = false;

    /// <summary>
    /// ResetStateParams copies these three from the game config on every load and restart.
    /// </summary>
    private ScoringMode scoringMode;
    private TimeoutBehaviour timeoutBehaviour;
    private TimeFlow timeFlow;

    private GameState gameState;

    /// <summary>
    /// True from LoadLevel until the first WaitForAwakesAndSignalLevelLoaded run ends. It gates the
    /// shader setup and the start story dialog, so restarts skip both.
    /// </summary>
    private bool isFirstStart = true;

    /// <summary>
    /// The time scale to return to on unpause. PauseGamePlay saves it before zeroing
    /// Time.timeScale, and the bullet-time ramp eases toward it.
    /// </summary>
    private float lastTimeScale = 1f;
    /// <summary>
    /// While true, a zero Time.timeScale belongs to the bullet-time ramp and not to a pause, so
    /// IsPaused reports false.
    /// </summary>
    private bool bulletTimeActive = false;

    /// <summary>
    /// The scenery name last passed to LoadScenery, so asking for the same scenery again skips the
    /// reload.
    /// </summary>
    private string lastLoadedScenery = null;

    /// <summary>
    /// Length of the bullet-time ease, in real (unscaled) seconds.
    /// </summary>
    private float bulletTimeDuration = 3f;
    public float unitToKm = 1.8f;


    // instances
    #region INSTANCE_METHODS
    public static GameManager Instance
    {
      // Lazy lookup for callers that run before Awake has set instance. If a GameManager is found
      // in the scene, it gets the same setup as in Awake and InstanceInit is raised. Returns null
      // when the scene has none.
      get
      {
        if (instance == null)
        {
          instance = FindObjectOfType(typeof(GameManager)) as GameManager;

          if (instance != null)
          {
            instance.InitSceneComponents();
            OnInstanceInit();
          }
        }

        return instance;
      }
    }

    /// <summary>
    /// Raised when the singleton is first set up, from either Awake or the Instance getter.
    /// </summary>
    public static event Action InstanceInit;

    private static void OnInstanceInit()
    {
      if (InstanceInit != null)
      {
        InstanceInit();
      }
    }
    #endregion

    #region EVENTS
    public event Action LevelDataReloaded;

    private void OnLevelDataReloaded()
    {
      if (LevelDataReloaded != null)
      {
        LevelDataReloaded();
      }
    }

    public event Action LevelLoaded;

    private void OnLevelLoaded()
    {
      // IsLevelLoaded is set before listeners run, so handlers that read it see true.
      IsLevelLoaded = true;
      if (LevelLoaded != null)
      {
        LevelLoaded();
      }
    }

    public event Action VehicleLoaded;

    // called when the vehicle loading has finished
    private void OnVehicleLoaded()
    {
      // Found by a scene search, so one vehicle per level is expected. The handler runs after the
      // first load and after each restart reload, and it subscribes VehicleCollision on the
      // vehicle found at that time.
      Vehicle = (Vehicle)FindObjectOfType(typeof(Vehicle));
      GarageUpgrades.LoadUpgradedUnityCarSettings( Settings.GameSettings.Instance.levelSettings.VehicleType);
      // Starts Drivetrain's Start coroutine by name, after the upgraded car settings above have
      // been loaded for the configured vehicle type.
      Vehicle.GetComponent<Drivetrain>().StartCoroutine("Start");
      Vehicle.VehicleCollision += HandleVehicleCollision;

      // When the level has no trailers, Trailers is set to null rather than left empty, and
      // SetupVehicleSize tests for null.
      Trailers = (Trailer[])FindObjectsOfType(typeof(Trailer));
      if (Trailers.Length == 0)
      {
        Trailers = null;
        Trailer = null;
      }
      else
      {
        // Sorted by index, so Trailer is the lowest-indexed one; for indices 2, 0, 1 the order
        // becomes 0, 1, 2 and Trailer has index 0.
        Trailers = Trailers.OrderBy(x => x.index).ToArray();
        Trailer = Trailers[0];
      }

      // initialize vehicle size
      SetupVehicleSize();

      // Raised only after VehicleSize is computed, so listeners can read it.
      if (VehicleLoaded != null)
      {
        VehicleLoaded();
      }
    }

    public event Action LevelPreload;

    private void OnLevelPreload()
    {
      if (LevelPreload != null)
      {
        LevelPreload();
      }
    }

    public event Action GameRestart;

    private void OnGameRestart()
    {
      if (GameRestart != null)
      {
        GameRestart();
      }
    }

    public event Action GameStarted;

    private void OnGameStarted()
    {
      if (GameStarted != null)
      {
        GameStarted();
      }
    }

    public event Action EndGameAnimationStarted;

    private void OnEndGameAnimationStarted()
    {
      if (EndGameAnimationStarted != null)
      {
        EndGameAnimationStarted();
      }
    }

    public event Action GameFinished;

    private void OnGameFinished()
    {
      if (GameFinished != null)
      {
        GameFinished();
      }
    }


    public event Action<GameState> GameStateChanged;

    private void OnGameStateChanged(GameState gameState)
    {
      if (GameStateChanged != null)
      {
        GameStateChanged(gameState);
      }
    }

    public event Action<float> TimePenaltyApplied;

    private void OnTimePenaltyApplied(float penalty)
    {
      if (TimePenaltyApplied != null)
      {
        TimePenaltyApplied(penalty);
      }
    }

    public event Action TimeUp;

    private void OnTimeUp()
    {
      if (TimeUp != null)
      {
        // The log and the event only happen when something is subscribed.
        Debug.Log("Time is UP! Calling TimeUp Event!");
        TimeUp();
      }
    }
    #endregion closed EVENTS

    public Vehicle Vehicle { get; private set; }
    public Trailer Trailer { get; private set; }
    public Trailer[] Trailers { get; private set; }

    public VehicleSize VehicleSize { get; private set; }

    public Levels.GameFinishMonitor FinishMonitor { get; private set; }

    public EndGameAnimation EndGameAnimation { get; private set; }

    public List<LevelScoreData> CurrentModeScoreData { get; private set; }

    public LevelSettings CurrentLevelSettings { get; private set; }

    public int LevelIndex { get; private set; }

    public IScore Score { get; private set; }

    public bool IsLevelLoaded { get; private set; }
    public bool IsLoadingLevel { get; private set; }
    public bool IsGameStarted { get; private set; }

    public GameResult GameResult { get; private set; }

    public bool NextWasUnlocked { get; private set; }
    public bool NextUnlocked { get; private set; }

    public float ElapsedTime { get; set; }
    public bool IsInfiniteTime { get; private set; }
    public float BestTime { get; private set; }
    public float BestTimeDefault { get; private set; }

    public float TimeLimit { get; private set; }
    public float TimeLimitDefault { get; private set; }
    public float PenaltyTime { get; private set; }

    public GameState GameState
    {
      get
      {
        return gameState;
      }
      private set
      {
        // Setting the same state again raises no GameStateChanged.
        if (gameState != value)
        {
          gameState = value;
          OnGameStateChanged(value);
        }
      }
    }

    public float TimeLeft
    {
      get
      {
        // Reading this property has a side effect: it raises TimeUp on every read while time is
        // used up. For example, TimeLimit 60, ElapsedTime 55 and PenaltyTime 10 give -5, so TimeUp
        // fires and the value returned is 0.
        if ((TimeLimit - (ElapsedTime + PenaltyTime)) <= 0)
        {
          OnTimeUp();
        }
        return Mathf.Max(0f, TimeLimit - (ElapsedTime + PenaltyTime));
      }
    }

    public bool IsPaused
    {
      get
      {
        // Bullet time starts at a time scale of 0, so that case is excluded from counting as
        // paused.
        return Time.timeScale == 0 && !bulletTimeActive;
      }
    }

    public LevelScoreData CurrentScoreData
    {
      get
      {
        // Returns null when LevelIndex lies past the loaded score list.
        if (CurrentModeScoreData.Count > LevelIndex)
        {
          return CurrentModeScoreData[LevelIndex];
        }

        return null;
      }
    }

    #region MONOBEHAVIOUR
    private void Awake()
    {
      // Only the first Awake claims the singleton. Its components are set up before instance is
      // assigned and InstanceInit is raised.
      if (instance == null)
      {
        InitSceneComponents();
        instance = this;
        OnInstanceInit();
      }
    }

    // Use this for initialization
    void Start()
    {
      // Subscribed before LoadLevel, so an unlock that happens during loading also refreshes the
      // level data.
      LevelScoreDataManager.Instance.AllLevelsUnlocked += HandleAllLevelsUnlocked;
      LevelScoreDataManager.Instance.LevelUnlocked += HandleLevelUnlocked;
      // start level
      LoadLevel();
    }

    // Update is called once per frame
    void Update()
    {
      // ElapsedTime keeps counting through the end animation, not only while playing.
      if (IsGameStarted || GameState == GameState.EndGameAnimation)
      {
        CalculateGameTime();
      }

      // Countdown expiry. Switching to CheckingContinue makes this test fail on later frames, so
      // the continue flow starts once for each expiry.
      if (IsGameStarted && timeFlow == TimeFlow.Decrease && TimeLeft <= 0 && timeoutBehaviour == TimeoutBehaviour.EndGame && GameState == GameState.Playing && !IsInfiniteTime && GameState != GameState.CheckingContinue)
      {
        GameState = GameState.CheckingContinue;
        CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEndContinue;
        // Snapshot taken before the continue prompt opens; see outOfTimeIAPState.
        outOfTimeIAPState = StoreManager.Instance.ItemPurchuaseCheck( IAPItemID.iap_more_time);
        CrashHandling.Instance.HandleContinue();
      }
    }

    void OnDestroy()
    {
      // Time.timeScale is global, so it is reset here to keep a pause or bullet-time scale from
      // outliving this object.
      Time.timeScale = 1f;

      if (LevelScoreDataManager.Instance != null)
      {
        LevelScoreDataManager.Instance.AllLevelsUnlocked -= HandleAllLevelsUnlocked;
        LevelScoreDataManager.Instance.LevelUnlocked -= HandleLevelUnlocked;
      }

      if (EndGameAnimation != null)
      {
        EndGameAnimation.AnimationFinished -= HandleEndGameAnimationFinished;
      }
    }

    void OnApplicationQuit()
    {
      // Restores lastTimeScale and unpauses audio on quit.
      PauseLevel(false);
    }
    #endregion closed MONOBEHAVIOUR

    #region PRIVATE_METHODS
    private void InitSceneComponents()
    {
      // EndGameAnimation may be absent from the scene; the listener is attached only when one is
      // found.
      EndGameAnimation = (EndGameAnimation)FindObjectOfType(typeof(EndGameAnimation));

      if (EndGameAnimation != null)
      {
        EndGameAnimation.AnimationFinished += HandleEndGameAnimationFinished;
      }
    }
    #endregion closedPRIVATE_METHODS


    // handle level unlocked
    void HandleLevelUnlocked(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex)
    {
      // reload current levels data
      ReloadCurrentLevelsData();
    }

    /// <summary>
    /// Both unlock handlers simply rebuild LevelIndex, the score list and NextUnlocked.
    /// </summary>
    void HandleAllLevelsUnlocked()
    {
      // reload current levels data
      ReloadCurrentLevelsData();
    }

    // compute the state of our internal params
    // sets level settings based on difficulty
    // reset elapsed time
    private void ResetStateParams()
    {
      // modify level settings based on player's current difficulty
      CurrentLevelSettings = SetLevelSettings(LevelDataManager.Instance.LastLoadedLevelData);

      // If the level settings come back null, the timing values keep the values from before.
      if (CurrentLevelSettings != null)
      {
        // use a global remote param to determine game timer multiplier
        float timeMultiplier = PluginManagerUtil.GetRemoteParameterFloat(RemoteParamName.GAME_CONFIG_TIME_LIMIT_MULTIPLAYER, GameConfiguration.GameConfigDataManager.Instance.Config.TimeSettings.TimeLimitMultiplier);

        // A negative TargetTime marks a level with unlimited time; its magnitude is still the best
        // time. With TargetTime -45 and a multiplier of 1.5: IsInfiniteTime is true, BestTime is
        // 45 and TimeLimit is ceil(67.5) = 68.
        IsInfiniteTime = CurrentLevelSettings.TargetTime < 0;
        BestTime = Mathf.Abs(CurrentLevelSettings.TargetTime);
        TimeLimit = Mathf.Ceil(BestTime * timeMultiplier);

        if (CurrentLevelSettings.LevelParameters.ContainsKey(LevelSettingsParameters.DefaultTimeLimit))
        {
          // The default limit is scaled by the same multiplier, while BestTimeDefault keeps the
          // raw value; a default of 30 with multiplier 1.5 gives TimeLimitDefault 45 and
          // BestTimeDefault 30.
          TimeLimitDefault = ((float)CurrentLevelSettings.LevelParameters[LevelSettingsParameters.DefaultTimeLimit] * timeMultiplier);
          BestTimeDefault = ((float)CurrentLevelSettings.LevelParameters[LevelSettingsParameters.DefaultTimeLimit]);
        }
        else
        {
          BestTimeDefault = BestTime;
          TimeLimitDefault = TimeLimit;
        }

        ElapsedTime = 0f;
        PenaltyTime = 0f;
      }

      // During a load this runs after ReloadCurrentLevelsData, so the NextUnlocked computed there
      // is cleared until the next save or reload.
      NextUnlocked = NextWasUnlocked = false;
      IsGameStarted = false;

      // store initial time mechanics parameters
      timeFlow = GameConfiguration.GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow;
      timeoutBehaviour = GameConfiguration.GameConfigDataManager.Instance.Config.TimeSettings.TimeoutBehaviour;
      scoringMode = GameConfiguration.GameConfigDataManager.Instance.Config.ScoringMode;

      // Unpausing after a reset resumes at normal speed, not at a leftover bullet-time or paused
      // scale.
      lastTimeScale = 1.0f;

      // select score mode
      switch (scoringMode)
      {
        // The config's ScoringMode picks the score implementation; any other mode falls to the
        // default LevelScore.
        case ScoringMode.ReversedTime:
          Score = new ReverseTimeScore();
          break;

        case ScoringMode.Drift:
          Score = new DriftLevelScore();
          break;

        case ScoringMode.Comfort:
          Score = new ComfortScore();
          break;

        default:
          Score = new LevelScore();
          break;
      }
    }

    /// <summary>
    /// If the vehicle can already drive, play starts on the first throttle or brake input.
    /// Otherwise play starts on its own once the vehicle becomes drivable.
    /// </summary>
    void StartWaitingForPlayer()
    {
      if (Vehicle.CanDrive)
      {
        StartCoroutine("WaitForThrottle");
      }
      else
      {
        StartCoroutine("WaitForThrottleDelayedStart");
      }
    }

    #region GameLogic interfaces


    public void ReloadCurrentLevelsData()
    {
      // Uses the requested levelSettings, not loadedLevelSettings. Array.IndexOf gives -1 when the
      // level name is not in this mode's list.
      string[] levels = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
      LevelIndex = Array.IndexOf(levels, GameSettings.Instance.levelSettings.LevelName);
      // Scores are keyed by mode, difficulty and vehicle; SaveLevelScore writes them back under
      // the same key.
      CurrentModeScoreData = LevelScoreDataManager.Instance.LoadModeScores(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType);
      UnlockNextLevelCheck();
      OnLevelDataReloaded();
    }

    // loads a new game level
    public void LoadLevel()
    {
      LoadLevel(GameSettings.Instance.levelSettings.LevelName, GameSettings.Instance.levelSettings.SceneryName, GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType);
    }

    // loads a new game level
    private void LoadLevel(string levelName, string sceneryName, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
    {
      // A call made while a load is running only logs a warning. IsLoadingLevel is cleared only in
      // SignalLoadingFinished.
      if (IsLoadingLevel == false)
      {
        isFirstStart = true;

        // The new level must not inherit a pause or bullet-time scale.
        Time.timeScale = 1f;
        lastTimeScale = Time.timeScale;

        ReloadCurrentLevelsData();
        GameState = GameState.LoadingLevel;

        Debug.Log("Load level " + levelName + " Mode:" + gameMode + " Difficulty" + gameDifficulty + " Vehicle:" + vehicleType);

        // loadedLevelSettings records what was actually loaded, separately from the requested
        // levelSettings.
        GameSettings.Instance.loadedLevelSettings.GameDifficulty = gameDifficulty;
        GameSettings.Instance.loadedLevelSettings.GameMode = gameMode;
        GameSettings.Instance.loadedLevelSettings.LevelName = levelName;
        GameSettings.Instance.loadedLevelSettings.VehicleType = vehicleType;

        GarageConfigDataManager.Instance.Config.CurrentVehicleType = vehicleType;

        IsLoadingLevel = true;

        StartCoroutine(LoadingSequence(levelName, sceneryName, gameMode, gameDifficulty, vehicleType));
      }
      else
      {
        Debug.LogWarning("Loading of level already in progress. Wait for it to finish to load again");
      }
    }

    /// <summary>
    /// Loads scenery, level data and vehicle settings with frame yields in between, then resets
    /// state, waits for the vehicle and signals completion.
    /// </summary>
    private IEnumerator LoadingSequence(string levelName, string sceneryName, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
    {
      OnLevelPreload();

      // Scenery is loaded only when UnitySceneManager reports no loaded scene and the name differs
      // from the last scenery loaded.
      if (string.IsNullOrEmpty(UnitySceneManager.LastLoadedScene) && lastLoadedScenery != sceneryName)
      {
        yield return 0;

        SceneryDataManager.Instance.LoadScenery(sceneryName);
        lastLoadedScenery = sceneryName;
      }
      yield return 0;
      Debug.Log("levelNamewwwwwwwwwwwwwwwwwwww==" + levelName);
      LevelDataManager.Instance.LoadLevel(levelName, gameMode, vehicleType);


      // load vehicle settings
      VehicleSettingsManager.Instance.LoadVehicleSettings(gameDifficulty, vehicleType);

      // The finish monitor is looked up and subscribed only once. Later loads keep the same
      // reference, so HandleFinishGame is not subscribed twice.
      if (FinishMonitor == null)
      {
        FinishMonitor = (Levels.GameFinishMonitor)FindObjectOfType(typeof(Levels.GameFinishMonitor));

        if (FinishMonitor != null)
        {
          FinishMonitor.FinishGame += HandleFinishGame;
        }
      }

      // Must come after LevelDataManager.LoadLevel, because ResetStateParams reads
      // LastLoadedLevelData.
      ResetStateParams();

      // Waits three frames so the spawned level objects exist before OnVehicleLoaded searches for
      // them.
      yield return StartCoroutine(Util.WaitForFrames(3));
      OnVehicleLoaded();

      // Started by name, like the other coroutines in this class.
      StartCoroutine("WaitForAwakesAndSignalLevelLoaded");
    }

    // loads a new game level
    public void LoadLevelWWW(string levelName, Action<string> downloadCallback)
    {
      // update level index
      string[] levels = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
      // Sets the index and requested name from the argument. Unlike LoadLevel, it does not set
      // IsLoadingLevel or GameState.
      LevelIndex = Array.IndexOf(levels, levelName);

      // start loading
      GameSettings.Instance.levelSettings.LevelName = levelName;

      // notify loading started
      OnLevelPreload();

      // load data
      IsLevelLoaded = false;
      // IsLevelLoaded stays false until OnLevelLoaded runs at the end of
      // WaitForAwakesAndSignalLevelLoaded.
      StartCoroutine(LoadLevelFromWWW(levelName, downloadCallback));
    }

    private readonly string levelURL = "http://www.levels.example/AdManager/Levels/";
    // load level from www - testing purposes
    private IEnumerator LoadLevelFromWWW(string levelName, Action<string> downloadCallback)
    {
      Debug.Log("START REQUEST:" + levelURL + levelName + ".txt");
      WWW request = new WWW(levelURL + levelName + ".txt");
      yield return request;

      // On a request error nothing more happens: the callback is not called and loading is never
      // signalled.
      if (String.IsNullOrEmpty(request.error))
      {
        LevelData levelData = Serializer.Deserialize<LevelData>(request.bytes);
        downloadCallback("Serialization error");
        downloadCallback(request.text);

        // On a successful deserialize, the level data is handed to LevelDataManager and settings
        // are recomputed. This path skips ResetStateParams and OnVehicleLoaded.
        if (levelData != null)
        {
          Debug.Log("levelName???????????" + levelName); 
          LevelDataManager.Instance.LoadLevel(levelData);
          downloadCallback(null);

          CurrentLevelSettings = SetLevelSettings(levelData);
          StartCoroutine("WaitForAwakesAndSignalLevelLoaded");
        }
      }
    }


    // resets the level (restart)
    public void RestartLevel()
    {
      // GameRestart is raised before the state changes, so listeners still see the previous
      // GameState.
      OnGameRestart();

      GameState = GameState.RestartingLevel;

      // A restart during the end animation stops it first.
      if (EndGameAnimation != null && EndGameAnimation.IsPlaying)
      {
        EndGameAnimation.Stop();
      }

      // A restart needs level data from an earlier load. Without it, only an error is logged and
      // GameState stays RestartingLevel.
      if (LevelDataManager.Instance.LastLoadedLevelData != null)
      {
        LevelDataManager.Instance.DestroyVehicle();
        StartCoroutine("WaitAndResetElements");
      }

      else
      {
        Debug.LogError("Cannot restart. Level was not loaded");
      }
    }

    private LevelSettings SetLevelSettings(LevelData levelData)
    {
      // The level's stored settings are passed through the difficulty modifier; ResetStateParams
      // and LoadLevelFromWWW both go through here.
      return LevelSettingsModifierManager.Instance.ModifySettings(levelData.Settings, GameSettings.Instance.levelSettings.GameDifficulty);
    }


    // resets level elements to initial position (optional)
    IEnumerator WaitAndResetElements()
    {
      // Resets timers, score and time settings before the scene objects are reset.
      ResetStateParams();
      // wait a few frames for states to reset - OnLevelRestarted
      yield return StartCoroutine(Util.WaitForFrames(3));

      // reset level elements
      foreach (LevelElement element in LevelElementManager.Instance.Elements)
      {
        // Colliders are switched back on before transforms and object states are restored.
        element.SetCollidersState(true);
        element.ResetTransformToDefault();
        element.ResetObjectState();
      }

      foreach (NestedLevelElement nested in SceneryDataManager.Instance.GetAllElements())
      {
        nested.ResetObjectState();
      }

      // wait a few frames for everything to settle
      yield return StartCoroutine(Util.WaitForFrames(3));

      // OnVehicleLoaded runs only when a vehicle was reloaded; otherwise Vehicle and its collision
      // subscription are left as they were.
      if (LevelDataManager.Instance.ReloadVehicle() != null)
      {
        OnVehicleLoaded();
      }

      StartCoroutine("WaitForAwakesAndSignalLevelLoaded");
    }

    // called whenever a level was loaded
    IEnumerator WaitForAwakesAndSignalLevelLoaded()
    {
      // wait a few frames for objects Awake to finish
      if (isFirstStart)
      {
        // On the first load only, waits two more frames and then applies device shaders.
        yield return StartCoroutine(Util.WaitForFrames(2));

        Performance.DevicePerformance.Instance.SetShaders();
      }

      yield return StartCoroutine(Util.WaitForFrames(3));

      // Forcing lastTimeScale to 1 before unpausing makes the level resume at normal speed and
      // unpauses audio.
      lastTimeScale = 1.0f;
      PauseLevel(false);
      // The start story dialog is shown only on the first load. In that case loading completes
      // when the dialog ends, through HandleStartDialogFinished.
      MenuManager.Instance.CloseMenu("Loading");

      if (isFirstStart)
      {
        isFirstStart = false;

        if (StoryManager.Instance != null && StoryManager.Instance.HasStartStory)
        {
          StoryManager.Instance.DialogFinished += HandleStartDialogFinished;
          StoryManager.Instance.PlayDialog(StoryManager.DialogType.Start);
        }
        else
        {
          SignalLoadingFinished();
        }
      }
      else
      {
        SignalLoadingFinished();
      }
    }

    // called when previous level was discarded and new level loaded.
    private void SignalLoadingFinished()
    {
      // The order matters: the state becomes WaitingForPlayer and loading is marked done before
      // LevelLoaded is raised, and only then does the wait for player input begin.
      GameState = GameState.WaitingForPlayer;

      IsLoadingLevel = false;
      OnLevelLoaded();

      StartWaitingForPlayer();
    }

    // handles the end of the dialog at the start of the game
    private void HandleStartDialogFinished()
    {
      // Unsubscribed first so later dialogs do not signal loading again.
      StoryManager.Instance.DialogFinished -= HandleStartDialogFinished;

      SignalLoadingFinished();
    }

    // starts the game
    public void StartGame()
    {
      // Starts play directly, without waiting for throttle input.
      GameState = GameState.Playing;
      IsGameStarted = true;

      OnGameStarted();
    }

    void OpenHelpFirstTime()
    {
      // Opens help only while the pref is 0. Gameplay stays paused until HandleMenuClosed sees the
      // help menu close, and the pref is set to 1 at once.
      if (PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.WasHelpOpened.ToString()) == 0)
      {
        MenuManager.Instance.MenuClosed += HandleMenuClosed;
        MenuManager.Instance.OpenMenu("Help");
        PauseLevel(true);

        // from now on just open help via the button. when content exceed the number of messages available, we display the popup again
        PluginAgents.RemotePrefsAgent.SetInt(PrefNamesInt.WasHelpOpened.ToString(), 1);
      }
    }

    void HandleMenuClosed(MenuWindow menu)
    {
      // Matched by the menu's GameObject name; closing any other menu leaves the game paused and
      // the handler subscribed.
      if (menu.name == "Help")
      {
        MenuManager.Instance.MenuClosed -= HandleMenuClosed;
        PauseLevel(false);
      }
    }

    IEnumerator WaitForThrottle()
    {
      // Waits at least one frame before polling input.
      yield return null;

      // Any nonzero throttle or brake input ends the wait.
      while (PlayerInput.Instance.Throttle == 0f && PlayerInput.Instance.Brakes == 0f)
      {
        yield return null;
      }

      // If the vehicle cannot drive when input arrives, the coroutine ends and GameState stays
      // WaitingForPlayer.
      if (Vehicle.CanDrive)
      {
        GameState = GameState.Playing;
        IsGameStarted = true;
        OnGameStarted();
      }
    }

    IEnumerator WaitForThrottleDelayedStart()
    {
      while (Vehicle.CanDrive == false)
      {
        yield return null;
      }

      GameState = GameState.Playing;
      IsGameStarted = true;
      OnGameStarted();
    }

    void CalculateGameTime()
    {
      // Time.deltaTime is scaled, so a pause adds nothing and bullet time slows the clock.
      ElapsedTime += Time.deltaTime;
    }

    public void ApplyTimePenalty(float penalty)
    {
      // Penalties are ignored in infinite-time levels. Otherwise they reduce TimeLeft; limit 60,
      // elapsed 20 and penalty 5 leave 35.
      if (!IsInfiniteTime)
      {
        PenaltyTime += penalty;
        OnTimePenaltyApplied(penalty);
      }
    }

    // increase level time limit
    public void IncreaseTimeLimit(float value)
    {
      // Raises only TimeLimit; TimeLimitDefault and BestTime are unchanged.
      TimeLimit += value;
    }
    #endregion closed GameLogic interfaces

    #region CrashHandling
    void HandleShouldGameEndContinue(CrashHandling.CrashHandlingResult result)
    {
      // One-shot: unsubscribed before the result is handled.
      CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEndContinue;

      // On a canceled check, GameState stays CheckingContinue.
      if (result == CrashHandling.CrashHandlingResult.CrashHandlingCanceled)
      {
        return;
      }

      if (result == CrashHandling.CrashHandlingResult.CanceledOrNotAvailable)
      {
        PlayEndGameAnimation(GameResult.Failed);
        return;
      }


      // Time is added only if the countdown is still used up.
      if (TimeLeft == 0f)
      {
        Debug.Log("SHOULD GAME END TIME " + result);
        float increaseTime = 0f;
        // if 2x time iap purchased, we need to increase the time to 2x
        if (outOfTimeIAPState == false && StoreManager.Instance.ItemPurchuaseCheck( IAPItemID.iap_more_time))
        {
          // Used when the more-time purchase happened during this prompt; a default limit of 45
          // with a multiplier of 2 adds 45 seconds. Otherwise the remote continue bonus is added,
          // with the config value as fallback.
          increaseTime = TimeLimitDefault * (LevelSettingsModifierManager.Instance.GetIAPTimeMultiplier() - 1);
        }
        else
        {
          increaseTime = PluginManagerUtil.GetRemoteParameterFloat(RemoteParamName.CONTINUE_TIME_INCREASE, GameConfigDataManager.Instance.Config.TimeSettings.ContinueTimeIncrease);
        }

        GameState = GameState.Playing;
        TimeLimit += increaseTime;
      }
    }

    /// <summary>
    /// Result handler for crashes that go through CallCrashHandling; it is also one-shot.
    /// </summary>
    void HandleShouldGameEndCrash(CrashHandling.CrashHandlingResult result)
    {
      CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEndCrash;

      if (result == CrashHandling.CrashHandlingResult.CrashHandlingCanceled)
      {
        return;
      }

      if (result == CrashHandling.CrashHandlingResult.CanceledOrNotAvailable)
      {
        PlayEndGameAnimation(GameResult.Failed);
      }
      else
      {
        if (timeFlow == TimeFlow.Decrease)
        {
          // In countdown mode this tops TimeLeft up to at least the crash bonus, with 10 as the
          // fallback. With a bonus of 10 and TimeLeft 4, TimeLimit grows by 6; with TimeLeft 15
          // nothing changes.
          float crashContiueTimeIncrease = PluginManagerUtil.GetRemoteParameterFloat(RemoteParamName.CRASH_CONTINUE_TIME_BONUS, 10f);
          if (TimeLeft < crashContiueTimeIncrease)
          {
            TimeLimit = TimeLimit + (crashContiueTimeIncrease - TimeLeft);
          }
        }

        GameState = GameState.Playing;
      }
    }

    void HandleVehicleCollision(Collision collision)
    {
      // The first collision switches to CheckingContinue, and further collisions are ignored until
      // the state changes again.
      if (GameState != GameState.CheckingContinue)
      {
        GameState = GameState.CheckingContinue;
        CallCrashHandling();
      }
    }

    private void HandleLookAtAnimationFinished()
    {
      // One-shot: unsubscribes, then starts the camera's look-from animation.
      CameraSettingsManager.Instance.CarCamera.LookAtAnimationFinished -= HandleLookAtAnimationFinished;
      CameraSettingsManager.Instance.CarCamera.StartLookFromAnimation();
    }

    /// <summary>
    /// Uses RegularCrash and does not check GameState itself; its caller has already set
    /// CheckingContinue.
    /// </summary>
    void CallCrashHandling()
    {
      CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEndCrash;
      CrashHandling.Instance.HandleCrash(CrashHandling.CrashContext.RegularCrash);
    }

    public void CallCrashHandling(CrashHandling.CrashContext context)
    {
      // The same guard as HandleVehicleCollision, so overlapping crash reports start handling only
      // once.
      if (GameState != GameState.CheckingContinue)
      {
        GameState = GameState.CheckingContinue;
        CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEndCrash;
        CrashHandling.Instance.HandleCrash(context);
        Debug.Log("ppppppppppppppppppppppppp");
      }
    }
    #endregion closed CrashHandling

    #region LevelDone
    public void PlayEndGameAnimation()
    {
      PlayEndGameAnimation(GameResult.Finished);
    }

    /// <summary>
    /// Points are calculated only for Finished. Clearing IsGameStarted stops the countdown check,
    /// while the EndGameAnimation state keeps ElapsedTime counting.
    /// </summary>
    public void PlayEndGameAnimation(GameResult result)
    {
      GameResult = result;
      GameState = GameState.EndGameAnimation;
      IsGameStarted = false;

      if (result == GameResult.Finished)
      {
        Score.CalculatePoints();
      }

      EndGameAnimation.Play();

      OnEndGameAnimationStarted();
    }


    // called when flying away
    public void LevelFinished()
    {
      // Three outcomes: the end story on a first finish, a failure animation when the level has a
      // StoryLevelElement, or else the end screen at once. Both dialog paths reach ShowEndScreen
      // through HandleDialogFinished.
      if (StoryManager.Instance != null && StoryManager.Instance.HasEndStory && GameResult == GameResult.Finished && !wasFinished)
      {
        ShowStory();
      }
      else if (StoryManager.Instance != null && FindObjectOfType(typeof(StoryLevelElement)) as StoryLevelElement != null && GameResult == GameResult.Failed)
      {
        StoryManager.Instance.DialogFinished += HandleDialogFinished;
        StoryManager.Instance.PlayLvlFailedAnimation();
      }
      else
      {
        ShowEndScreen();
      }
    }

    public void StartCrashHandlingProcess(CrashHandling.CrashContext crashContext)
    {
      // No delay before crash handling starts.
      StartCrashHandlingProcess(crashContext, 0f);
    }

    public void StartCrashHandlingProcess(CrashHandling.CrashContext crashContext, float crashHandlingDelay)
    {
      if (GameState != GameState.CheckingContinue)
      {
        GameState = GameState.CheckingContinue;

        // CrashHandling is consulted for CruelCrash and RegularCrash, or when the
        // GameStateRecorder has a recording; any other case fails at once.
        if (crashContext == CrashHandling.CrashContext.CruelCrash || crashContext == CrashHandling.CrashContext.RegularCrash || (GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled && GameStateRecorder.Instance.HasRecording))
        {
          CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEnd;
          CrashHandling.Instance.HandleCrash(crashContext, crashHandlingDelay);
          Debug.Log("jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
        }
        else
        {
          GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
        }
      }
    }

    private void HandleShouldGameEnd(CrashHandling.CrashHandlingResult result)
    {
      // Like the other ShouldGameEnd handlers but with no time change: failure plays the failed
      // end animation, any other outcome resumes play.
      CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEnd;

      if (result == CrashHandling.CrashHandlingResult.CrashHandlingCanceled)
      {
        return;
      }

      if (result == CrashHandling.CrashHandlingResult.CanceledOrNotAvailable)
      {
        GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
      }
      else
      {
        GameState = GameState.Playing;
      }
    }


    // prepares the end story dialog
    private void ShowStory()
    {
      // HandleDialogFinished unsubscribes and moves on to the end screen once the dialog ends.
      StoryManager.Instance.DialogFinished += HandleDialogFinished;
      StoryManager.Instance.PlayDialog(StoryManager.DialogType.End);
    }

    private void HandleDialogFinished()
    {
      StoryManager.Instance.DialogFinished -= HandleDialogFinished;

      ShowEndScreen();
    }

    // upon dialog close, we must do these things
    private void ShowEndScreen()
    {
      // Marks the first finished result, which suppresses the end story on later finishes.
      if (!wasFinished && GameResult == GameResult.Finished)
      {
        wasFinished = true;
      }

      // Scores are saved only for the Default gameplay type.
      if (Settings.GameSettings.Instance.levelSettings.GameplayType == GameplayType.Default)
      {
        SaveLevelScore();
      }

      GameState = GameState.EndGameScreen;
      OnGameFinished();
      // The vehicle is destroyed after GameFinished has been raised, so listeners can still reach
      // it.
      LevelDataManager.Instance.DestroyVehicle();
    }

    void HandleFinishGame()
    {
      PlayEndGameAnimation();
    }

    private void HandleEndGameAnimationFinished()
    {
      LevelFinished();
    }

    #endregion

    #region INTERACTION
    // pauses or resumes the level;
    public void PauseLevel(bool pause)
    {
      // A single flag pauses or resumes both gameplay and audio.
      PauseLevel(pause, pause);
    }

    public void PauseLevel(bool pauseGameplay, bool pauseAudio)
    {
      if (AudioManager.Instance != null)
      {
        AudioManager.Instance.Pause = pauseAudio;
      }

      PauseGamePlay(pauseGameplay);
    }

    /// <summary>
    /// Like PauseLevel(true), but uses the audio manager's immediate pause.
    /// </summary>
    public void PauseLevelImmediate()
    {
      if (AudioManager.Instance != null)
      {
        AudioManager.Instance.PauseImmediate();
      }

      PauseGamePlay(true);
    }

    private void PauseGamePlay(bool pauseGameplay)
    {
      if (pauseGameplay)
      {
        // Pausing during bullet time cancels the ramp and restores lastTimeScale first, so the
        // saved scale is the one from before bullet time. With a saved 1 and the ramp at 0.4,
        // pausing saves 1 rather than 0.4.
        if (bulletTimeActive)
        {
          StopCoroutine("UpauseBulletTimeRoutine");
          Time.timeScale = lastTimeScale;
          bulletTimeActive = false;
        }

        // This zero check keeps a second pause from overwriting the saved scale with 0.
        if (Time.timeScale != 0f)
        {
          lastTimeScale = Time.timeScale;
          Time.timeScale = 0f;
        }
      }
      else
      {
        // Unpausing does not clear bulletTimeActive or stop the ramp.
        Time.timeScale = lastTimeScale;
      }
    }

    public void UnpauseBulletTime()
    {
      // Restores lastTimeScale, then the routine drops the scale to 0 and eases it back up, with
      // audio left running.
      PauseLevel(false, false);
      bulletTimeActive = true;
      StartCoroutine("UpauseBulletTimeRoutine");
    }

    private IEnumerator UpauseBulletTimeRoutine()
    {
      // Uses real time because scaled time stands still at a time scale of 0.
      float startTime = Time.realtimeSinceStartup;
      float currentTime = 0f;
      Time.timeScale = 0f;

      // Ends early if PauseGamePlay clears bulletTimeActive.
      while (currentTime < bulletTimeDuration && bulletTimeActive)
      {
        // Eases toward lastTimeScale over bulletTimeDuration with EaseInCirc, clamped to 0..1. A
        // saved scale above 1 is capped during the ramp and fully restored only at the end.
        Time.timeScale = Mathf.Clamp01(Equations.ChangeFloat(currentTime, 0.1f, lastTimeScale, bulletTimeDuration, Ease.EaseInCirc));

        yield return null;

        currentTime = Time.realtimeSinceStartup - startTime;
      }

      Time.timeScale = lastTimeScale;
      bulletTimeActive = false;
    }
    #endregion closed INTERACTION

    /// <summary>
    /// Gets the next level's name from either the current mode or the next mode (if there are levels in the next mode)
    /// </summary>
    /// <param name="gameMode"> The current mode; set to the next mode if the next level lies there </param>
    /// <returns> Returns the NEXT level's name &mode </returns>
    public string GetNextLevelName(ref GameMode gameMode, int levelIndex)
    {
      // The list comes from the current settings' mode, not from the gameMode argument, which is
      // only written to. With 10 levels and levelIndex 9, the lookup moves to the first level of
      // the next mode; it returns null when there is no next mode or that mode has no levels.
      string level = null;
      string[] levels;
      // check next mode
      // firstly check within current mode levels

      levels = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);

      if (levelIndex + 1 < levels.Length)
      {
        level = levels[levelIndex + 1];
      }
      else
      {
        // secondly try go to the next available mode
        GameMode nextMode = Instance.GetNextMode(GameSettings.Instance.levelSettings.GameMode);

        // -1 is GetNextMode's marker for no further mode.
        if ((int)nextMode != -1)
        {
          levels = LevelDataManager.Instance.GetLevelList(nextMode);
          if (levels != null && levels.Length > 0)
          {
            level = levels[0];
            gameMode = nextMode;
          }
        }
      }
      return level;
    }

    // saving level score
    private void SaveLevelScore()
    {
      // Edits the entry at LevelIndex, then writes it back and saves the whole mode list.
      LevelScoreData score = CurrentModeScoreData[LevelIndex];
      // Three stars mark the level Gold.
      if (Score.StarCount == 3)
      {
        score.LevelState = LevelState.Gold;
      }

      // A ScoreBest of 0 counts as never having scored.
      if (score.ScoreBest == 0)
      {
        Score.isFirst = true;
      }

      // if we have a best score then store that
      if (Score.finalScore > score.ScoreBest)
      {
        score.ScoreBest = Score.finalScore;
        Score.isHighscore = true;
      }

      // The best time is kept only for Finished results, and 0 means no time yet; a stored 40 and
      // a new 35 give 35.
      if (Score.ScoredTime < score.TimeBest || score.TimeBest == 0f)
      {
        if (GameResult == GameResult.Finished)
        {
          score.TimeBest = Score.ScoredTime;
        }
      }

      // The star count only ever rises.
      if(score.StarCount < Score.StarCount)
      {
        score.StarCount = Score.StarCount;
      }

      UnlockNextLevelCheck();

      // The updated entry is written back into the list before the list is saved under mode,
      // difficulty and vehicle.
      CurrentModeScoreData[LevelIndex] = score;
      LevelScoreDataManager.Instance.SaveModeScores(CurrentModeScoreData, GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType);

      // The leaderboard is updated only for a finished level.
      if (GameResult == GameResult.Finished)
      {
        RegisterModeScore();
      }
    }

    /// <summary>
    /// Before the last level, NextUnlocked follows the next entry's lock state. On the last level
    /// it becomes true if another mode follows; otherwise it is left unchanged.
    /// </summary>
    private void UnlockNextLevelCheck()
    {
      // unlock next level
      if (LevelIndex < CurrentModeScoreData.Count - 1)
      {
        NextUnlocked = CurrentModeScoreData[LevelIndex + 1].LevelState != LevelState.Locked;
      }
      else if (GetNextMode(GameSettings.Instance.levelSettings.GameMode) != (GameMode)(-1))
      {
        NextUnlocked = true;
      }
    }

    public GameMode GetNextMode(GameMode mode)
    {
      GameMode[] arrayLevelModes = GameConfigDataManager.Instance.Config.GameModeOrder;
      // If mode is not in GameModeOrder, FindIndex gives -1, so -1 + 1 = 0 and the first mode in
      // the order is returned.
      int currentIndex = Array.FindIndex(arrayLevelModes, x => x.Equals(mode));

      if (currentIndex + 1 < arrayLevelModes.Length)
      {
        return arrayLevelModes[currentIndex + 1];
      }
      else
      {
        // -1 cast to GameMode means there is no next mode.
        return (GameMode)(-1);
      }
    }

    /// <summary>
    /// Adds up ScoreBest across every GameMode value for the current difficulty and vehicle, and
    /// sends the total under the current mode and level name.
    /// </summary>
    private void RegisterModeScore()
    {
      int score = 0;

      List<LevelScoreData> allScores = new List<LevelScoreData>();
      foreach (GameMode type in Enum.GetValues(typeof(GameMode)))
      {
        allScores.AddRange(LevelScoreDataManager.Instance.LoadModeScores(type, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType));
      }

      for (int i = 0; i < allScores.Count; ++i)
      {
        score += allScores[i].ScoreBest;
      }

      LeaderboardManager.Instance.RegisterScore(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType, GameSettings.Instance.levelSettings.LevelName, score);
    }

    private void SetupVehicleSize()
    {
      VehicleSize = new VehicleSize();

      // The vehicle's level-element root is moved to the origin with no rotation, so the bounds
      // come out axis-aligned in its own frame. Its pose is restored afterwards.
      Transform root = GetLevelElementRoot(Vehicle.transform);
      Quaternion prevRot = root.rotation;
      Vector3 prevPos = root.position;
      root.transform.position = Vector3.zero;
      root.transform.rotation = Quaternion.identity;

      VehicleSize.cabBounds = Util.CalculateObjectBounds(Vehicle.gameObject);
      // totalBounds starts as a copy of the cab bounds and grows to include each trailer's bounds.
      VehicleSize.totalBounds = new Bounds(VehicleSize.cabBounds.center, VehicleSize.cabBounds.size);

      if (Trailers != null)
      {
        VehicleSize.trailersBounds = new Bounds[Trailers.Length];

        for (int i = 0; i < Trailers.Length; ++i)
        {
          VehicleSize.trailersBounds[i] = Util.CalculateObjectBounds(Trailers[i].gameObject);
          VehicleSize.totalBounds.Encapsulate(VehicleSize.trailersBounds[i]);
        }
      }

      root.transform.position = prevPos;
      root.transform.rotation = prevRot;
    }

    /// <summary>
    /// Walks up the parents recursively and returns the nearest ancestor that has a LevelElement,
    /// never the child itself; returns null when the top of the hierarchy is reached.
    /// </summary>
    private Transform GetLevelElementRoot(Transform child)
    {
      if (child.parent == null)
      {
        return null;
      }

      LevelElement levelElement = child.parent.gameObject.GetComponent<LevelElement>();
      if (levelElement != null)
      {
        return child.parent;
      }

      return GetLevelElementRoot(child.parent);
    }
  }
}
