/*
 * Exposes activity-view show and hide calls whose bodies do nothing.
 */
using UnityEngine;

public static class EtceteraWrapper
{
	public static void ShowActivityView()
	{
	}
	
	
	public static void HideActivityView()
	{
	}
		

}
