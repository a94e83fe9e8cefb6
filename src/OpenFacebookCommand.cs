/*
 * Press handling only runs the base ButtonCommand behavior.
 */
using UnityEngine;

using SmartLocalization;

public class OpenFacebookCommand : ButtonCommand
{
	void Start ()
	{
	}
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
	
	}
}
