/*
 * A button that loads the game scene with a starting level picked from the vehicle type chosen in
 * CurrencyMenus. Like LoadNextLevelCommand, it updates its visibility whenever the game finishes
 * or level data reloads. On press, it writes its own level name into the level settings, then lets
 * LoadLevelCommand load the game scene.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using UnityEngine;

public class LoadNewCarLevelCommand : LoadLevelCommand
{
    #region Fields	

    /// <summary>
    /// Maps a vehicle type value to a position in the level order; position p starts at level p*5+1
    /// in HandlePressed.
    /// </summary>
    public static readonly Dictionary<int, int> enumToActualOrder = new Dictionary<int, int>() {	{0, 3},  
                                                { 1, 7},
                                                { 2, 5},
                                                { 3, 4},
                                                { 4, 6},
                                                { 5, 2},
                                                { 6, 1},
                                                { 7, 0},
                                                { 8, 8},
                                                { 9, 9}
                                                };

    private string levelToLoad;

    private GameMode nextGameMode;

    #endregion

    #region Methods

    protected override void Awake()
    {
        base.Awake();
        GameManager.Instance.GameFinished += HandleLevelFinished;
        GameManager.Instance.LevelDataReloaded += HandleLevelFinished;
        this.levelName = UnitySceneManager.GameSceneName;
    }

    void HandleLevelFinished()
    {
        nextGameMode = GameSettings.Instance.levelSettings.GameMode;
        gameObject.SetActive(GameManager.Instance.NextUnlocked);
        levelToLoad = GameManager.Instance.GetNextLevelName(ref nextGameMode, GameManager.Instance.LevelIndex);
    }

    protected override void HandlePressed(Button button)
    {
        Debug.LogError("CurrencyMenus.vehicleType " + CurrencyMenus.vehicleType);
        int levelNumber = 0;
        // A type missing from the table starts at level 1. Otherwise type 0 maps to 3, giving
        // 3*5+1 = 16, and type 7 maps to 0, giving 1.
        if (!enumToActualOrder.TryGetValue((int)CurrencyMenus.vehicleType, out levelNumber)) {
            levelNumber = 1;
        }
        else {
            levelNumber = levelNumber * 5 + 1;
        }

        string nextLevelName = "level";
        // Pads one-digit numbers: 1 gives "level01", while 16 gives "level16".
        if (levelNumber < 10) {
            nextLevelName += "0" + levelNumber.ToString();
        }
        else {
            nextLevelName += levelNumber;
        }
        Debug.LogError("trying to load " + nextLevelName);
        GameSettings.Instance.levelSettings.LevelName = nextLevelName;
        base.HandlePressed(button);
    }

    #endregion
}
