/*
 * Serializable description of one ad provider; the constructor sets every string to empty, every
 * array to empty rather than null, and every enable flag to true.
 */
using System;
using UnityEngine;

[Serializable]
public class PMProvider
{
	public string tag;
	public string providerName;
	public string className;
	public PMProviderPriority priority;
	public PMProviderType type;
	public string[] keys;
	public string[] alternativeTag;
	public bool enableAds;
	public bool enableVideo;
	public bool enableBanners;
	public bool waitForInit;

	public PMProvider()
	{
		tag = String.Empty;
		providerName = String.Empty;
        className = String.Empty;
        priority = PMProviderPriority.on_idle;
        type = PMProviderType.ad;
        keys = new string[0];
        alternativeTag = new String[0];
        waitForInit = false;
		enableAds = true;
		enableVideo = true;
		enableBanners = true;
	}

	public bool HaveAllFields()
	{
		// True only when tag, providerName and className are non-empty and both arrays are
		// non-null; empty arrays still pass.
		return !String.IsNullOrEmpty( tag ) && 
			!String.IsNullOrEmpty( providerName ) && 
				!String.IsNullOrEmpty( className ) &&
					keys != null && alternativeTag != null;
	}
}
