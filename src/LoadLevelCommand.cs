/*
 * A button that shows the Loading menu and loads the level named in levelName.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using Settings;
using UnityEngine;

public class LoadLevelCommand : ButtonCommand
{
    #region Fields

    public string levelName;

    #endregion

    #region Methods

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        MenuManager.Instance.OpenMenu("Loading", false);
        LevelLoader.LoadLevel(levelName);
        Debug.Log("OpenLoading>>>>>>>>>>>>>1");
        // Returning to "menu" resets the SDK's index to 0 and restarts lastInterval from the
        // current real time.
        if (levelName.Equals("menu"))
        {
            UnityCallSDK.Instance.index = 0;
            UnityCallSDK.Instance.lastInterval = Time.realtimeSinceStartup;
        }

    }
    #endregion
}
