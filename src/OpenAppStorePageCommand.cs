/*
 * On press, runs the base handling, stores 1 in the WasAppRated player pref, then opens the review
 * page for the app id read from the local plugin parameters.
 */
using UnityEngine;

using SmartLocalization;
using PluginAgents;

public class OpenAppStorePageCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        Debug.Log("OpenAppStorePageCommand");

        PlayerPrefs.SetInt(PrefNamesInt.WasAppRated.ToString(), 1);

        PluginManager.DisplayAppReviewPage(PluginManager.GetLocalParameter("appId"));
    }
}
