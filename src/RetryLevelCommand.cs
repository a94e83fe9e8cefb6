/*
 * On press it goes back a menu, swaps the background menu for the Loading menu, and then restarts
 * the level.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class RetryLevelCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
                
        MenuManager.Instance.GoBack(false);
        
        MenuManager.Instance.CloseMenu("BackgroundMenu", false);
        MenuManager.Instance.OpenMenu("Loading", false);
        
        GameManager.Instance.RestartLevel();
    }
}
