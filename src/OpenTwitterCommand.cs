/*
 * On press, shows a popup with a single OK button telling the user to log in first.
 */
using UnityEngine;

using SmartLocalization;

public class OpenTwitterCommand : ButtonCommand
{
	void Start ()
	{
	}
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		PluginManager.ShowPopup("Login required", "Login to your twitter account first.", new string[] { "OK" });
	}
	
	void RestoreAds()
	{
		AdManager.UnblockAllAds();
	}
}
