/*
 * On press, opens the game mode menu when the Baby, Kids or Fun level item, or one of its
 * dependencies, passes the store's purchase check. Otherwise it sets Normal difficulty, opens the
 * levels menu, records the FirstGame pref and asks the SDK to open the map.
 */
using UnityEngine;

using Settings;
using IAP;
using SmartLocalization;
public class OpenGameModeMenuOrSkipToLevelsMenu : ButtonCommand
{
	
	public string levelsMenuName = "Levels";
	public string gameModeMenuName = "GameMode";
	
	protected override void HandlePressed (Button button)
	{
		base.HandlePressed (button);
		
		Debug.Log("this.levelsMenuName<<<<<>>>>>>"+this.levelsMenuName);	
		
		// The three checks short-circuit, so the first purchased item ends the search.
		if(StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Baby) ||
		    StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Kids) ||
		    StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Fun))
		{
			MenuManager.Instance.OpenMenu(gameModeMenuName, true);
		}
		else
		{
			// This path runs only when none of the three mode items was found purchased, so
			// difficulty is reset to Normal.
			GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
			MenuManager.Instance.OpenMenu(levelsMenuName, true);
            Debug.Log("this.levelsMenuName+++++++++++++" + this.levelsMenuName);
            if (PlayerPrefs.GetInt("FirstGame") == 1)
            {
                Debug.Log("this.levelsMenuName FirstGame");
            }
            // A missing FirstGame key reads as 0, so the first pass through this branch stores 1
            // and later passes leave it unchanged.
            if (PlayerPrefs.GetInt("FirstGame") == 0)
            {
                PlayerPrefs.SetInt("FirstGame", 1);
            }
            Singleton<UnityCallSDK>.Instance.OpenMap();
		}
	}
}
