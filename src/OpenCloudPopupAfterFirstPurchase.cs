/*
 * Opens the cloud info menu once, the first time the currency count goes down. Awake subscribes
 * only when the remote WasCloudInfoDisplayed flag is 0 and PluginManager.IsInReview is true. The
 * handler then compares each new count with the last one it saw.
 */
using UnityEngine;

using IAP;


using SmartLocalization;
using PluginAgents;

public class OpenCloudPopupAfterFirstPurchase : MonoBehaviour 
{
	private int lastCurrencyCount;

	public string infoMenuName = "CloudInfo";

	void Awake()
	{
		if(RemotePrefsAgent.GetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString()) == 0 && 
		   PluginManager.IsInReview())
		{
			lastCurrencyCount = StoreManager.Instance.CurrencyCount;
			StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
		}
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so this is harmless when Awake
		// skipped the subscription.
		StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
	}
	
	void HandleCurrencyCountChanged(int currencyCount)
	{
		// Only a drop counts, for example 50 to 30; a rise such as 30 to 80 just moves the
		// baseline.
		if(currencyCount < lastCurrencyCount)
		{	
			MenuManager.Instance.OpenMenu(infoMenuName);
			
			// Setting the flag and unsubscribing together keep the menu from opening a second
			// time, in this session or in later ones.
			RemotePrefsAgent.SetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString(), 1);
			
			StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
		}
		
		lastCurrencyCount = currencyCount;
	}
}
