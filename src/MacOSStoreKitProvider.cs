/*
 * In-app purchase provider for standalone macOS that reports every outcome through events, each
 * raised by an On helper that checks for subscribers first. Unlock state is kept in PlayerPrefs
 * under a hash of the game key, where a value above zero means the item is bought. Game keys are
 * mapped to store product ids through PluginManager local parameters, and product ids are mapped
 * back the same way. While isStandaloneOSX is false, InitInapps and RestoreInapps report failure
 * at once.
 */
using UnityEngine;
using PM.Utils;

public class MacOSStoreKitProvider : MonoBehaviour
{
	private bool purchaseInProgress = false;
	private bool restoreInProgress = false;
	private bool isStandaloneOSX = false;

	/// <summary>
	/// When the app is paused while a purchase or restore is marked in progress,
	/// FalseBackFromBackgroundEvent is raised.
	/// </summary>
	private void OnApplicationPause (bool pause)
	{
		if (pause) {
			if (purchaseInProgress || restoreInProgress) {
				OnFalseBackFromBackground ();
			}
		}
	}

	public void Initialize (Transform parent)
	{
		// Resets the platform flag and the purchase state on every initialization; a null parent
		// leaves the current parent in place.
		isStandaloneOSX = false;

		if (parent != null) {
			transform.parent = parent;
		}
		purchaseInProgress = false;
	}

	public void Initialize ()
	{
		Initialize (null);
	}

	//logic events
	public event AdActionString PurchaseSucesfullEvent;
	public event AdActionString PurchaseFailEvent;
	public event AdAction RestoreInappsSuccessfullEvent;
	public event AdAction RestoreInappsFailEvent;
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction InitInappsSuccessfullEvent;
	public event AdAction InitInappsFailEvent;
	public event AdAction DisableAllTouchesEvent;
	public event AdAction EnableAllTouchesEvent;

	private void OnDisableAllTouches ()
	{
		if (DisableAllTouchesEvent != null) {
			DisableAllTouchesEvent ();
		}
	}

	private void OnEnableAllTouches ()
	{
		if (EnableAllTouchesEvent != null) {
			EnableAllTouchesEvent ();
		}
	}

	private void OnInitInappsSuccessfull ()
	{		
		if (PMLogger.DEBUG) {
			PMLogger.Log ("MacOSStoreKitProvider.OnInitInappsSuccessfull");
		}
		if (InitInappsSuccessfullEvent != null) {
			InitInappsSuccessfullEvent ();
		}
	}

	private void OnInitInappsFail ()
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("MacOSStoreKitProvider.OnInitInappsFail");
		}
		if (InitInappsFailEvent != null) {
			InitInappsFailEvent ();
		}
	}

	private void OnFalseBackFromBackground ()
	{
		if (FalseBackFromBackgroundEvent != null) {
			FalseBackFromBackgroundEvent ();
		}
	}

	protected void OnPurchaseSuccessful (string key)
	{
		if (PurchaseSucesfullEvent != null) {
			PurchaseSucesfullEvent (key);
		}
	}

	protected void OnPurchaseFail (string key)
	{
		if (PurchaseFailEvent != null) {
			PurchaseFailEvent (key);
		}
	}

	protected void OnRestoreInappsSuccesssfull ()
	{				
		if (RestoreInappsSuccessfullEvent != null) {
			RestoreInappsSuccessfullEvent ();
		}
	}

	protected void OnRestoreInappsFail ()
	{
		if (RestoreInappsFailEvent != null) {
			RestoreInappsFailEvent ();
		}
	}

	private void PurchaseFail (string inapp)
	{
		purchaseInProgress = false;
		// Failure reports carry the game key when the product id maps back to one, and the raw
		// product id otherwise.
		string key;
		if (TryGetInappKey (inapp, out key)) {
			OnPurchaseFail (key);
		} else {
			OnPurchaseFail (inapp);
		}
	}

	private void RestoreFail (string info)
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("RestoreFail: " + info);
		}
		restoreInProgress = false;
		OnRestoreInappsFail ();
	}

	private void RestoreSuccessfull ()
	{
		restoreInProgress = false;
		OnRestoreInappsSuccesssfull ();
	}

	/// <summary>
	/// Converts each game key to its store product id; the first key without a local parameter ends
	/// the method with no event raised.
	/// </summary>
	public void InitInapps (string[] keys)
	{
		if (!isStandaloneOSX) {
			OnInitInappsFail ();
			return;
		}

		string[] inappArray = new string[keys.Length];

		for (int i = 0; i < keys.Length; i++) {
			string inappKey;
			if (!TryGetInapp (keys [i], out inappKey)) {
				return;
			}

			inappArray [i] = inappKey;

			if (PMLogger.DEBUG) {
				PMLogger.Log ("MacOSStoreKitProvider.InitInapps[" + i + "]: " + inappArray [i]);
			}
		}
	}

	public void BuyInapp (string key)
	{
		
	}

	public bool IsInappBought (string key)
	{
		// A missing PlayerPrefs entry defaults to 0, so the item counts as not bought.
		int inappPurchased = PlayerPrefs.GetInt (FastHash.GenerateFastUniqueHash (key), 0);
		return inappPurchased > 0;
	}

	public void RestoreInapps ()
	{
		if (!isStandaloneOSX) {
			RestoreFail ("RestoreInapps NOT IMPLEMENTED in EDITOR");
			return;
		}
		restoreInProgress = true;
	}

	public void DisplayAppInStore (string appId)
	{
		// Raised before opening the store page, because the app is about to lose focus on purpose.
		OnFalseBackFromBackground ();
		Application.OpenURL ("https://itunes.apple.com/app/id" + appId);
	}

	public void DisplayAppInStore (string appId, string banner)
	{
		// The banner argument is ignored.
		DisplayAppInStore (appId);
	}

	public void UnlockInapp (string key)
	{
		string inappKey = PluginManager.GetLocalParameter (key);
		// Only keys that have a local parameter can be unlocked.
		if (inappKey != string.Empty) {
			if (PMLogger.DEBUG) {
				PMLogger.Log ("StoreKitProvider Unlock inapp: " + key);
			}
			// The success event is raised only on the first unlock; later calls only log, which
			// prevents duplicate rewards.
			if (PlayerPrefs.GetInt (FastHash.GenerateFastUniqueHash (key), 0) == 0) {
				PlayerPrefs.SetInt (FastHash.GenerateFastUniqueHash (key), 1);
				OnPurchaseSuccessful (key);
			} else {
				if (PMLogger.DEBUG) {
					PMLogger.Log ("StoreKitProvider inapp " + key + " is already unlocked");
				}
			}
		} else {
			if (PMLogger.DEBUG) {
				PMLogger.Log ("StoreKitProvider can't Unlock inapp: " + key);
			}
		}
	}

	public void DisableInappUnlocking (string key)
	{
		// Clearing the flag makes IsInappBought false and lets a later UnlockInapp raise success
		// again.
		PlayerPrefs.SetInt (FastHash.GenerateFastUniqueHash (key), 0);
	}

	private bool TryGetInapp (string key, out string inapp)
	{
		inapp = PluginManager.GetLocalParameter (key);
		// Null and empty both count as missing here, whereas TryGetInappKey treats only null as
		// missing.
		if (inapp == null || inapp.Length < 1) {
			if (PMLogger.DEBUG) {
				PMLogger.Log ("Plugin Manager doesn't have inapp with key = '" + key + "' in file with local parameters, please add this tag to local parameters file");
			}
			return false;
		}
		return true;
	}

	private bool TryGetInappKey (string inapp, out string key)
	{
		key = PluginManager.GetLocalParameterKey (inapp);
		if (key == null) {
			if (PMLogger.DEBUG) {
				PMLogger.Log ("Plugin Manager doesn't have inapp = '" + inapp + "' in file with local parameters, please add this tag to local parameters file");
			}
			return false;
		}
		return true;
	}

	public string GetInappPrice (string key, bool getFormattedPrice, out string priceSymbol)
	{
		// Both the price and the symbol come back empty.
		priceSymbol = string.Empty;
		return string.Empty;
	}
}
