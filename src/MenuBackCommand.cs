/*
 * Button command that runs the base press handling and then calls MenuManager.GoBack.
 */
using UnityEngine;

public class MenuBackCommand : ButtonCommand
{
	protected override void HandlePressed (Button button)
	{
		base.HandlePressed (button);
		MenuManager.Instance.GoBack ();
	}
}
