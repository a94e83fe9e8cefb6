/*
 * Lets an ad sequence show the rate-this-app prompt as if it were an ad: ShowAd subscribes to
 * PluginManager's rate success and fail events and shows the prompt, and either outcome leads to
 * Finish, which unsubscribes and raises EndOfAdEvent.
 */
using UnityEngine;
using PM.Utils;

// The rate-this-app prompt as an entry of an ad sequence (tag "RTA").
public class RTAProvider : MonoBehaviour, IProvider, IAdsProvider
{
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfMoreGamesEvent;

	private bool isProviderEnable = true;
	private bool isShowing;

	public bool IsProviderEnable
	{
		get { return isProviderEnable; }
		set { isProviderEnable = value; }
	}

	public void Initialize(Transform parent, string[] ids)
	{
		if (parent != null)
		{
			transform.parent = parent;
		}
	}

	public bool ShowAd(string variant)
	{
		// False, with nothing shown, when disabled, already showing or when PluginManager refuses
		// the prompt.
		if (!isProviderEnable || isShowing || !PluginManager.CanShowRateThisApp())
		{
			return false;
		}
		if (PMLogger.DEBUG) PMLogger.Log("RTAProvider : rate this app as ad " + variant, this);
		isShowing = true;
		PluginManager.RateThisAppSuccessEvent += OnRateThisAppSuccess;
		PluginManager.RateThisAppFailEvent += OnRateThisAppFail;
		PluginManager.ShowRateThisApp();
		return true;
	}

	public bool ShowMoreGames(string variant)
	{
		// This provider never shows more games.
		return false;
	}

	// A rating opens the store, so the next return from the background is not a real one.
	private void OnRateThisAppSuccess()
	{
		if (FalseBackFromBackgroundEvent != null)
		{
			FalseBackFromBackgroundEvent();
		}
		Finish();
	}

	private void OnRateThisAppFail()
	{
		Finish();
	}

	private void Finish()
	{
		// Unsubscribing here makes the handlers run once per ShowAd.
		PluginManager.RateThisAppSuccessEvent -= OnRateThisAppSuccess;
		PluginManager.RateThisAppFailEvent -= OnRateThisAppFail;
		isShowing = false;
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent();
		}
	}
}
