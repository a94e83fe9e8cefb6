/*
 * On press, opens the configured url after trimming the whitespace around it.
 */
using UnityEngine;

public class OpenURLCommand : ButtonCommand
{
    public string url;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        Application.OpenURL(url.Trim());
    }
}
