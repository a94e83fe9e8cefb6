/*
 * Button command that asks the social agent to rate the app after the base press handling.
 */
using UnityEngine;

public class RateThisAppCommand : ButtonCommand
{

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        PluginAgents.SocialAgent.RateThisApp();
    }
}
