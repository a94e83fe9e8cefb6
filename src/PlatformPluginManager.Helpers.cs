using UnityEngine;
using System;
using System.Collections;

public abstract partial class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{
	private const string FIRST_IN_VERSION_KEY = "PM_FIRST_IN_VERSION";

	private bool isProvInit;

	private bool gotVideoFromRequestNow;

	// Every interstitial that cannot be shown ends here: listeners hear it as a failed ad.
	private Action interstitialFailCallback
	{
		get { return OnInterstitialFail; }
	}

	private void OnInterstitialFail()
	{
		if (AdFailEvent != null)
			AdFailEvent();
	}

	private string GetFormatedVersionString()
	{
		return PMVersion.Version + (PMVersion.IsDevelopment ? " (development)" : string.Empty);
	}

	private void CacheSuccessEvent()
	{
		OnVideoAvailable(LastVideo.Name);
	}

	// A video found by a cache request counts as fresh until the next automatic cache would run.
	private IEnumerator EndGotVideoRequestAfterDelay()
	{
		yield return new WaitForSecondsRealtime(autoCacheDelay);
		gotVideoFromRequestNow = false;
	}
}
