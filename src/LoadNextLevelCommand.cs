/*
 * A button that continues to the next level. When the game finishes or level data reloads, it
 * works out the next level and game mode, and shows itself only if that level is unlocked. On
 * press, it writes both to the level settings and reloads the game scene.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using Settings;
using UnityEngine;

public class LoadNextLevelCommand : LoadLevelCommand
{
    #region Fields	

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
        Debug.Log(levelToLoad);
        // The mode and name are set before base.HandlePressed starts loading the game scene.
        if (nextGameMode != GameSettings.Instance.levelSettings.GameMode) {
            GameSettings.Instance.levelSettings.GameMode = nextGameMode;
        }
        GameSettings.Instance.levelSettings.LevelName = levelToLoad;
        base.HandlePressed(button);
    }

    #endregion
}
