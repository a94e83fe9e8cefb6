/*
 * Serves as a base for paged level lists that show one button per level for the mode, difficulty
 * and vehicle type currently selected in the game settings. Setup waits for application
 * initialization. It then sizes one pool of buttons to the largest level count across every
 * combination of mode, difficulty and vehicle type, so the same pool can serve any selection. Each
 * rebuild returns all pooled buttons to this object, reads the current selection, asks the
 * subclass to build each element from a pooled button and its score data, and then pages to the
 * first locked level. Unlock, difficulty, purchase, remote-preference and game-finished events all
 * lead back to that rebuild.
 */
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// T must be both a Button and an ILevelButton, so that pooled elements can be laid out in the grid
/// and can load their level.
/// </summary>
public abstract class BaseLevelListManager<T> : GridListManager where T : Button, ILevelButton
{
    public BoundsObject listElement;

    /// <summary>
    /// Pool of instantiated buttons, reused on every rebuild. CreateElementsForList indexes it by
    /// level position, so it must hold at least as many buttons as the level list has entries.
    /// </summary>
    public List<T> listElements = new List<T>();

    private GameMode gameMode;
    private GameDifficulty gameDifficulty;
    private VehicleType vehicleType;
    /// <summary>
    /// The largest score-list length seen across the combinations scanned so far. Mathf.Max means
    /// it only ever grows.
    /// </summary>
    private int maxElementCount;

    protected override void Start()
    {
        PluginAgents.RemotePrefsAgent.RemotePrefsLoadedHandler += UpdateListWithClearedCache;

        // If initialization has already finished, the list is built now; otherwise a one-shot
        // handler builds it when initialization completes.
        if (ApplicationInitialization.IsInitialized)
        {
            InitList();
        }
        else
        {
            ApplicationInitialization.InitializedEvent += HandleApplicationInitialized;
        }
    }

    protected virtual void OnDestroy()
    {
        PluginAgents.RemotePrefsAgent.RemotePrefsLoadedHandler -= UpdateListWithClearedCache;
        Settings.GameSettings.Instance.levelSettings.GameDifficultyChanged -= HandleGameSettingsInstancelevelSettingsGameDifficultyChanged;
        if (LevelScoreDataManager.Instance != null)
        {
            LevelScoreDataManager.Instance.AllLevelsUnlocked -= HandleAllLevelsUnlocked;
            LevelScoreDataManager.Instance.LevelUnlocked -= HandleLevelUnlocked;
        }
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.GameFinished -= UpdateList;
        }
        CurrencyMenus.CurrencyPackContainingSpecificGarageVehicleBought -= HandleVehicleBoughtFromCurrencyMenus;
        CurrencyMenus.SpecificGarageVehicleBought -= HandleVehicleBoughtFromCurrencyMenus;
    }

    protected virtual void InitList()
    {
        LevelScoreDataManager.Instance.AllLevelsUnlocked += HandleAllLevelsUnlocked;
        LevelScoreDataManager.Instance.LevelUnlocked += HandleLevelUnlocked;
        // Level data is scanned before the pool is created, so maxElementCount is final when the
        // buttons are instantiated. Init in turn needs the pool to exist.
        UpdateAllLevelData();
        InstantiateElementPool();
        Init();
        Settings.GameSettings.Instance.levelSettings.GameDifficultyChanged += HandleGameSettingsInstancelevelSettingsGameDifficultyChanged;
        CurrencyMenus.CurrencyPackContainingSpecificGarageVehicleBought += HandleVehicleBoughtFromCurrencyMenus;
        CurrencyMenus.SpecificGarageVehicleBought += HandleVehicleBoughtFromCurrencyMenus;
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.GameFinished += UpdateList;
        }
    }

    private void HandleApplicationInitialized()
    {
        ApplicationInitialization.InitializedEvent -= HandleApplicationInitialized;
        InitList();
    }

    private void HandleLevelUnlocked(GameMode arg1, GameDifficulty arg2, VehicleType arg3, int arg4)
    {
        // An unlock re-scans every combination before rebuilding.
        UpdateAllLevelData();
        ReloadList();
    }

    private void HandleAllLevelsUnlocked()
    {
        UpdateAllLevelData();
        ReloadList();
    }

    private void HandleGameSettingsInstancelevelSettingsGameDifficultyChanged(GameDifficulty obj) 
    {
        // ReloadList refreshes the selection fields, so the score lookup below uses the new
        // difficulty from settings, not the handler argument. When that selection has exactly one
        // level, its button is loaded at once.
        ReloadList();

        List<LevelScoreData> data = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);

        if (data.Count == 1)
        {

            Debug.Log("OpenLoading>>>>>>>>>>>>>13");
            listElements[0].LoadLevel();
        }
    }

    private void HandleGameSettingsInstancelevelSettingsVehicleTypeChanged(VehicleType obj)
    {
        ReloadList();
        List<LevelScoreData> data = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);

        Debug.Log(gameMode + ":" + vehicleType + ":" + gameDifficulty);
        if (data.Count == 1)
        {
            Debug.Log("OpenLoading>>>>>>>>>>>>>12");
            listElements[0].LoadLevel();
        }
    }

    private void HandleVehicleBoughtFromCurrencyMenus()
    {
        ReloadList();
    }

    public void UpdateListWithClearedCache()
    {
        // The score cache is dropped first, so the rebuild reads the scores afresh.
        LevelScoreDataManager.Instance.ClearScoresCache();
        UpdateList();
    }

    public void UpdateList()
    {
        LoadLevelData(gameMode, gameDifficulty, vehicleType);
        ReloadList();
    }

    public void UpdateAllLevelData()
    {
        foreach (GameMode gameModeObject in Enum.GetValues(typeof(GameMode)))
        {
            foreach (GameDifficulty gameDifficultyObject in Enum.GetValues(typeof(GameDifficulty)))
            {
                foreach (VehicleType vehicleTypeObject in Enum.GetValues(typeof(VehicleType)))
                {
                    LoadLevelData(gameModeObject, gameDifficultyObject, vehicleTypeObject);
                }
            }
        }
    }

    public void ReloadList()
    {
        ClearList();
        Init();
    }

    protected override void Init()
    {
        gameMode = Settings.GameSettings.Instance.levelSettings.GameMode;
        gameDifficulty = Settings.GameSettings.Instance.levelSettings.GameDifficulty;
        vehicleType = Settings.GameSettings.Instance.levelSettings.VehicleType;
        base.Init();
        SetActiveElement();
    }

    protected virtual void SetActiveElement()
    {
        // Pages to the screen that holds the first Closed level, starting the search at index 1.
        // Example: with a grid capacity of 12 and the first Closed level at index 14, the screen
        // is (14-1)/12 = 1. If no level is Closed or the data is null, screen 0 is shown. If a
        // Closed level is found but no grid exists or its capacity is 0, the method returns
        // without paging.
        List<LevelScoreData> data = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
        if (data != null)
        {
            for (int i = 1; i < data.Count; i++)
            {
                if (data[i].LevelState == LevelState.Closed)
                {
                    if (grids.Count > 0 && grids[0].GridCapacity != 0)
                    {
                        int screen = (i - 1) / grids[0].GridCapacity;
                        this.list.SetCurrentElement(screen, false);
                    }
                    return;
                }
            }
        }

        this.list.SetCurrentElement(0, false);
    }

    private void InstantiateElementPool()
    {
        for (int i = 0; i < maxElementCount; i++)
        {
            // Runs only once, from InitList. Each copy is parented under this list and zeroed, so
            // it starts at the list's origin.
            T element = GameObject.Instantiate(listElement.gameObject).GetComponent<T>();
            element.transform.parent = this.transform;
            element.transform.localPosition = Vector3.zero;
            listElements.Add(element);
        }
    }

    private void LoadLevelData(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
    {
        List<LevelScoreData> data = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
        maxElementCount = Mathf.Max(maxElementCount, data.Count);
    }

    protected override GameObject[] CreateElementsForList()
    {
        // The element count follows the mode's level list, while the score data comes from the
        // full selection. Both data[i] and listElements[i] are read for every level index, so each
        // must be at least as long as the level list.
        string[] levelList = LevelDataManager.Instance.GetLevelList(gameMode);
        if (levelList == null)
        {
            return null;
        }

        GameObject[] elements = new GameObject[levelList.Length];

        List<LevelScoreData> data = LevelScoreDataManager.Instance.LoadModeScores(gameMode, gameDifficulty, vehicleType);
        if (data != null)
        {
            for (int i = 0; i < levelList.Length; i++)
            {
                T element = listElements[i];
                // Pooled buttons are reactivated here after ResetElements hid them.
                element.gameObject.SetActive(true);
                elements[i] = CreateElement(levelList[i], listElements[i], data[i]);
            }

            return elements;
        }

        return null;
    }

    protected void ResetElements()
    {
        // Returns every pooled button to this object, hides it and removes its collider events
        // from the list, so that the next rebuild starts from detached, inactive buttons.
        for (int i = 0; i < listElements.Count; i++)
        {
            listElements[i].transform.parent = this.transform;
            listElements[i].transform.localPosition = Vector3.zero;
            listElements[i].gameObject.SetActive(false);
            list.RemoveColliderEvents(listElements[i].observerCollider);
        }
    }

    protected override void ClearList()
    {
        // The buttons are reset before the base clear runs.
        ResetElements();
        base.ClearList();
    }

    protected override Bounds GetBounds()
    {
        // Bounds come from the first pooled button when one exists, and from the prefab otherwise.
        if (listElements.Count > 0)
        {
            return listElements[0].GetComponent<BoundsObject>().Bounds;
        }
        else
        {
            return listElement.GetComponent<BoundsObject>().Bounds;
        }
    }

    /// <summary>
    /// Subclasses turn a pooled button, its level name and its score data into the element placed
    /// in the grid.
    /// </summary>
    protected abstract GameObject CreateElement(string name, T button, LevelScoreData data);

}
