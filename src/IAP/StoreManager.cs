/*
 * Keeps the game's store state: a singleton created on first access wraps a native plugin's
 * purchase, restore and offer-wall callbacks, a persisted store record of soft currency and game
 * item counts, and star totals kept in remote prefs. A real-money purchase runs TryPurchuase,
 * initializes the plugin if needed, may show a question popup, then calls the plugin buy method.
 * The plugin's success or fail event, sometimes after a popup click, grants packs, currency and
 * level unlocks or reports failure. TryPurchuase and ForceUnlockIAP refuse to start while
 * isPurchasing is set, and the current request and popup fields describe that one purchase until
 * ClearPurchaseData. Results go out as C# events, and every currency change goes through
 * CurrencyCount, whose setter saves and notifies.
 */
using System;
using UnityEngine;
using System.Linq;
using ParkingGame.Scoring;
using System.Collections.Generic;

namespace IAP
{
	public class StoreManager
	{
		/// <summary>
		/// Set when TryPurchuase or ForceUnlockIAP starts a request, and cleared by Restore and
		/// ClearPurchaseData; while false, a plugin success is processed at once with no success
		/// popup.
		/// </summary>
		private bool showPurchuasePopups;
		/// <summary>
		/// In this file it is cleared only by the already-bought branches, ProcessInappSuccess, the
		/// fail handlers and a cancelled question popup, so a purchase that never gets a plugin
		/// answer keeps blocking new ones.
		/// </summary>
		private bool isPurchasing;
		/// <summary>
		/// True while a plugin init request is pending, so repeated InitInApps calls do not send a
		/// second request; either permanent init handler resets it.
		/// </summary>
		private bool isInitializing;
		/// <summary>
		/// SetCurencyStarCount moves currentStarCount here before storing the new value, so star
		/// thresholds fire only when a new count crosses them.
		/// </summary>
		private int previousStarCount;
		private int currentStarCount;
		/// <summary>
		/// Popup contents for the request in progress, kept between TryPurchuase and the
		/// asynchronous plugin callbacks and reset by ClearPurchaseData.
		/// </summary>
		private PopupContent currentPopupFail;
		private PopupContent currentPopupSuccess;
		private PopupContent currentPopupQuestion;
		/// <summary>
		/// The request in progress; the popup-click handlers read its iapID after the plugin event,
		/// so it must stay set until they run.
		/// </summary>
		private PurchuaseReques currentPurchuaseRequest;
		/// <summary>
		/// Loaded in the constructor and replaced whenever remote prefs finish loading; several
		/// members check it for null and then do nothing.
		/// </summary>
		private ShopData storeData;
		private static StoreManager instance;
		private string offerWallVariant = "DEFAULT_WALL";

		public bool IsInitialized { get; private set; }

		/// <summary>
		/// The setter acts only on a real change: going from 100 to 100 neither saves nor raises
		/// CurrencyCountChanged, while 100 to 80 saves and raises it with 80.
		/// </summary>
		public int CurrencyCount {
			get {
				return storeData.CurrencyCount;
			}
			private set {
				if (storeData.CurrencyCount != value) {
					storeData.CurrencyCount = value;
					SaveStoreData ();
					OnCurrencyCountChanged ();
				}
			}
		}

		/// <summary>
		/// The first read builds the manager, and the constructor subscribes it to the plugin
		/// events, so nothing is wired to the plugin until something touches Instance.
		/// </summary>
		public static StoreManager Instance {
			get {
				if (instance == null) {
					instance = new StoreManager ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Each On... raiser below invokes its event only when it has a subscriber, passing the
		/// item id where the event takes one.
		/// </summary>
		public event Action<string> InAppPurchuaseStoreKitStarted;

		public void OnInAppPurchuaseStoreKitStarted (string iapID)
		{
			if (this.InAppPurchuaseStoreKitStarted != null) {
				this.InAppPurchuaseStoreKitStarted (iapID);
			}
		}

		public event Action<string> InAppPurchuaseStarted;

		public void OnInAppPurchuaseStarted (string iapID)
		{
			if (this.InAppPurchuaseStarted != null) {
				this.InAppPurchuaseStarted (iapID);
			}
		}


		public event Action<string> InAppPurchuaseSuccess;

		public void OnInAppPurchaseSuccess (string iapID)
		{
			if (this.InAppPurchuaseSuccess != null) {
				this.InAppPurchuaseSuccess (iapID);
			}
		}


		public event Action<string> InAppPurchuaseFail;

		public void OnInAppPutchuaseFail (string iapID)
		{
			if (this.InAppPurchuaseFail != null) {
				this.InAppPurchuaseFail (iapID);
			}
		}

		public event Action RestoreSuccess;

		public void OnRestoreSuccess ()
		{
			if (this.RestoreSuccess != null) {
				this.RestoreSuccess ();
			}
		}

		public event Action RestoreFail;

		public void OnRestoreFail ()
		{
			if (this.RestoreFail != null) {
				this.RestoreFail ();
			}
		}

		public event Action<string> ConsumableUsed;
		
		void OnConsumableUsed (string itemID)
		{
			if (this.ConsumableUsed != null) {
				this.ConsumableUsed (itemID);
			}
		}
		
		public event Action<string> ConsumablePurchased;

		void OnConsumablePurchased (string itemID)
		{
			if (this.ConsumablePurchased != null) {
				this.ConsumablePurchased (itemID);
			}
		}

		public event Action<GameItemID> GameItemUsed;
		
		void OnGameItemUsed (GameItemID itemID)
		{
			if (this.GameItemUsed != null) {
				this.GameItemUsed (itemID);
			}
		}
		
		public event Action<GameItemID> GameItemPurchased;
		
		void OnGameItemPurchased (GameItemID itemID)
		{
			if (this.GameItemPurchased != null) {
				this.GameItemPurchased (itemID);
			}
		}

		public event Action<int> CurrencyCountChanged;

		void OnCurrencyCountChanged ()
		{
			if (this.CurrencyCountChanged != null) {
				this.CurrencyCountChanged (CurrencyCount);
			}
		}
		
		public event Action CurrencyEarningSuccess;
		
		void OnCurrencyEarningSuccess ()
		{
			if (this.CurrencyEarningSuccess != null) {
				this.CurrencyEarningSuccess ();
			}
		}

		public event Action CurrencyEarningFail;
		
		void OnCurrencyEarningFail ()
		{
			if (this.CurrencyEarningFail != null) {
				this.CurrencyEarningFail ();
			}
		}

		public event Action<IAPItemID> ItemUnlockedWithStars;

		void OnItemUnlockedWithStars (IAPItemID itemID)
		{
			if (this.ItemUnlockedWithStars != null) {
				this.ItemUnlockedWithStars (itemID);
			}
		}

		public event Action StoreInitialized;

		/// <summary>
		/// The all-levels unlock check runs before subscribers hear that the store is ready.
		/// </summary>
		void OnStoreInitialized ()
		{
			CheckForAllLevelsIAPUnlock ();
			if (this.StoreInitialized != null) {
				this.StoreInitialized ();
			}
		}


		public event Action StoreInitializationFailed;

		void OnStoreInitializationFailed ()
		{
			if (this.StoreInitializationFailed != null) {
				this.StoreInitializationFailed ();
			}
		}

		/// <summary>
		/// Every request built in this file passes an empty display name, so the popup messages are
		/// formatted with an empty name.
		/// </summary>
		private class PurchuaseReques
		{
			public string iapID = string.Empty;
			public string iapDisplaName = string.Empty;
			
			public PurchuaseReques (string iapID, string iapDisplayName)
			{
				this.iapID = iapID;
				this.iapDisplaName = iapDisplayName;
			}
			
			public PurchuaseReques ()
				:this(string.Empty, string.Empty)
			{
				
			}
		}

		/// <summary>
		/// The star count is read first, and GetCurencyStarCount also sets currentStarCount, so the
		/// previous and current counts start equal and no star unlock fires at startup. These
		/// plugin subscriptions are never removed.
		/// </summary>
		public StoreManager ()
		{
			previousStarCount = GetCurencyStarCount ();
			storeData = StoreDataManager.LoadStoreData ();

			PluginManager.PurchaseInappSucesfullEvent += HandlePluginManagerPurchaseInappSucesfullEvent;
			PluginManager.PurchaseInappFailEvent += HandlePluginManagerPurchaseInappFailEvent;
			PluginManager.RestoreInappsSuccessfullEvent += HandlePluginManagerRestoreInappsSuccessfullEvent;
			PluginManager.RestoreInappsFailEvent += HandlePluginManagerRestoreInappsFailEvent;
			PluginManager.InitInappsSuccessfullEvent += HandlePluginManagerInitInappsSuccessfullEvent;
			PluginManager.InitInappsFailEvent += HandlePluginManagerInitInappsFailEvent;
			PluginManager.EarnPointsByOfferWallEvent += HandleEarnPointsByOfferWallEvent;
			PluginManager.FailWhileShowingOfferWallEvent += HandleFailWhileShowingOfferWallEvent;
			PluginManager.GetAllOfferWallPointsEvent += HandleGetAllOfferWallPointsEvent;

			PluginAgents.RemotePrefsAgent.RemotePrefsLoadedHandler += LoadStoreData;
		}

		/// <summary>
		/// Store data is reloaded only when a currency cost table has entries. The init request
		/// goes out once, with every IAPItemID name as a product id. The offer-wall points query is
		/// sent on every call, even when init is skipped.
		/// </summary>
		public void InitInApps ()
		{
			if (IAPStoreData.gameItemCurrencyCost.Count + IAPStoreData.iapCurrencyCost.Count > 0) {
				storeData = StoreDataManager.LoadStoreData ();
			}
			CheckForAllLevelsIAPUnlock ();
			if (!IsInitialized && !isInitializing) {
				isInitializing = true;
				string[] iapNames = Enum.GetNames (typeof(IAPItemID));
				PluginManager.InitInapps (iapNames);
			} else {
				Debug.Log ("DON'T START INITIALIZING IsInitialized = " + IsInitialized + " : isInitializing = " + isInitializing);
			}
			PluginManager.GetOfferWallPoints (offerWallVariant);
		}

		/// <summary>
		/// Popups are turned off so restored items are granted without success popups. The screen
		/// stays dimmed until a button on the restore result popup is clicked.
		/// </summary>
		public void Restore ()
		{
			showPurchuasePopups = false;
			PluginManager.RestoreInapps ();
			LockScreen ();
			EtceteraWrapper.ShowActivityView ();
		}

		/// <summary>
		/// The shorter overloads all lead to the five-argument string version with the default
		/// query, fail and success popups.
		/// </summary>
		public void TryPurchuase (IAPItemID iapID)
		{
			TryPurchuase (iapID, false);
		}

		public void TryPurchuase (IAPItemID iapID, bool informIfAlreadyPurchuased)
		{
			TryPurchuase (iapID.ToString (), informIfAlreadyPurchuased);
		}

		public void TryPurchuase (string iapID, bool informIfAlreadyPurchuased)
		{
			TryPurchuase (iapID,
			              PopupContent.contentPurchuaseQuery,
			              PopupContent.contentPurchuaseFail,
			              PopupContent.contentPurchuaseSuccess,
			              informIfAlreadyPurchuased);
		}

		public void TryPurchuase (IAPItemID iapID, PopupContent popupQuestion, PopupContent popupFail, PopupContent popupSuccess, bool informIfAlreadyPurchuased)
		{
			TryPurchuase (iapID.ToString (), popupQuestion, popupFail, popupSuccess, informIfAlreadyPurchuased);
		}

		/// <summary>
		/// Consumables always go to the store, and owned non-consumables skip it and report success
		/// at once. When the plugin is not ready, one-shot init handlers are added beside the
		/// permanent ones, so an init result both continues this purchase and updates
		/// IsInitialized.
		/// </summary>
		public void TryPurchuase (string iapID, PopupContent popupQuestion, PopupContent popupFail, PopupContent popupSuccess, bool informIfAlreadyPurchuased)
		{
			if (isPurchasing) {
				Debug.Log ("PURCHASE ALREADY IN PROGRESS");
				return;
			}
			isPurchasing = true;
			showPurchuasePopups = true;
			currentPurchuaseRequest = new PurchuaseReques (iapID, string.Empty);
			if (!ItemPurchuaseCheck (iapID) || IsConsumable (iapID)) {
				currentPopupFail = popupFail;
				currentPopupSuccess = popupSuccess;
				LockScreen ();
				if (IsInitialized) {
					ProcessPurchase ();
				} else {
					PluginManager.InitInappsSuccessfullEvent += HandleInitInappsSuccessfullEvent;
					PluginManager.InitInappsFailEvent += HandleInitInappsFailedEvent;
					InitInApps ();
					EtceteraWrapper.ShowActivityView ();
				}
			} else {
				if (informIfAlreadyPurchuased) {
					ShowPopup (PopupContent.contentPurchuaseAlreadyDone);
				}
				isPurchasing = false;
				OnInAppPurchaseSuccess (currentPurchuaseRequest.iapID);
			}
		}

		/// <summary>
		/// Skips the isPurchasing guard and all popups, asks the plugin to unlock the item, and
		/// raises success without waiting for any plugin event.
		/// </summary>
		public void ForceUnlockFakeIAP (IAPItemID iapID)
		{
			ForceUnlockFakeIAP (iapID.ToString ());
		}

		public void ForceUnlockFakeIAP (string iapID)
		{
			if (!ItemPurchuaseCheck (iapID) || IsConsumable (iapID)) {
				UnlockInapp (iapID);
				OnInAppPurchaseSuccess (iapID);
			}
		}

		/// <summary>
		/// Unlike ForceUnlockFakeIAP, this takes the purchase guard and success popup settings, so
		/// it is blocked while another purchase is in progress.
		/// </summary>
		public void ForceUnlockIAP (string iapID)
		{
			if (isPurchasing) {
				Debug.Log ("PURCHASE ALREADY IN PROGRESS");
				return;
			}
			isPurchasing = true;
			showPurchuasePopups = true;
			currentPurchuaseRequest = new PurchuaseReques (iapID, string.Empty);
			if (!ItemPurchuaseCheck (iapID) || IsConsumable (iapID)) {
				currentPopupFail = PopupContent.contentPurchuaseFail;
				currentPopupSuccess = PopupContent.contentPurchuaseSuccess;
				UnlockInapp (iapID);
			} else {
				isPurchasing = false;
				OnInAppPurchaseSuccess (currentPurchuaseRequest.iapID);
			}
		}

		private void UnlockInapp (string iapID)
		{
			PluginManager.UnlockInapp (iapID);
		}

		public bool ItemPurchuaseCheck (IAPItemID iapID)
		{
			return ItemPurchuaseCheck (iapID.ToString (), false);
		}

		public bool ItemPurchuaseCheck (IAPItemID iapID, bool checkLocked)
		{
			return ItemPurchuaseCheck (iapID.ToString (), checkLocked);
		}

		public bool ItemPurchuaseCheck (string iapID)
		{
			return ItemPurchuaseCheck (iapID, false);
		}

		/// <summary>
		/// Consumables always count as not bought. With checkLocked set once
		/// ApplicationInitialization reports ready, the plugin's lock state is used instead of its
		/// bought flag. Before that, the bought flag is used in both modes.
		/// </summary>
		public bool ItemPurchuaseCheck (string iapID, bool checkLocked)
		{
			if (IsConsumable (iapID)) {
				return false;
			}
			if (!checkLocked) {
				return PluginManager.IsInappBought (iapID);
			}
			if (ApplicationInitialization.IsInitialized) {
				return !PluginManager.IsInappLock (iapID);
			}
			return PluginManager.IsInappBought (iapID);
		}

		/// <summary>
		/// Like ItemPurchuaseCheck, but it uses the plugin's real-money flag, and a consumable
		/// counts as bought once its purchase count in store data is above zero.
		/// </summary>
		public bool ItemRealPurchuaseCheck (string iapID, bool checkLocked)
		{
			if (IsConsumable (iapID)) {
				return storeData.GetItemPurchaseHistory (iapID).PurchaseCount > 0;
			}
			if (!checkLocked) {
				return PluginManager.InappBoughtForRealMoney (iapID);
			}
			if (ApplicationInitialization.IsInitialized) {
				return !PluginManager.IsInappLock (iapID);
			}
			return PluginManager.InappBoughtForRealMoney (iapID);
		}

		public bool InappDefined (string iapID)
		{
			// Enum.IsDefined matches the exact member name, so a name in the wrong case counts as
			// undefined, and null or empty strings return false before it is called.
			return !string.IsNullOrEmpty (iapID) && Enum.IsDefined (typeof(IAPItemID), iapID);
		}

		public bool ItemOrDependenciesPurchaseCheck (string iapID)
		{
			// The InappDefined check runs first so that Enum.Parse never sees an unknown name.
			return InappDefined (iapID) && ItemOrDependenciesPurchaseCheck ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapID));
		}

		public bool ItemOrDependenciesPurchaseCheck (IAPItemID iapID)
		{
			return ItemOrDependenciesPurchaseCheck (iapID, false);
		}

		/// <summary>
		/// An item counts as owned when it or any item listed directly in its dependency entry is
		/// owned. Entries are not followed recursively, and checkXML is passed on as checkLocked.
		/// </summary>
		public bool ItemOrDependenciesPurchaseCheck (IAPItemID iapID, bool checkXML)
		{
			if (ItemPurchuaseCheck (iapID, checkXML)) {
				return true;
			}
			IAPItemID[] dependencies;
			if (IAPStoreData.iapUnlockDependencies.TryGetValue (iapID, out dependencies)) {
				for (int i = 0; i < dependencies.Length; i++) {
					if (ItemPurchuaseCheck (dependencies [i], checkXML)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True only when dependencyID appears directly in itemID's dependency array; items with no
		/// entry return false.
		/// </summary>
		public bool ItemDependencyCheck (IAPItemID itemID, IAPItemID dependencyID)
		{
			IAPItemID[] dependencies;
			if (IAPStoreData.iapUnlockDependencies.TryGetValue (itemID, out dependencies)) {
				for (int i = 0; i < dependencies.Length; i++) {
					if (dependencies [i] == dependencyID) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Both one-shot handlers are removed here so a later TryPurchuase does not add them a
		/// second time and process a purchase twice.
		/// </summary>
		void HandleInitInappsSuccessfullEvent ()
		{
			PluginManager.InitInappsSuccessfullEvent -= HandleInitInappsSuccessfullEvent;
			PluginManager.InitInappsFailEvent -= HandleInitInappsFailedEvent;
			EtceteraWrapper.HideActivityView ();
			ProcessPurchase ();
		}

		/// <summary>
		/// Shows the not-ready popup. The screen dimmed by TryPurchuase stays dimmed until that
		/// popup's button closes it through HandleNotReadyPopupClosed.
		/// </summary>
		void HandleInitInappsFailedEvent ()
		{
			PluginManager.InitInappsSuccessfullEvent -= HandleInitInappsSuccessfullEvent;
			PluginManager.InitInappsFailEvent -= HandleInitInappsFailedEvent;
			PluginManager.PopupButtonClickEvent += HandleNotReadyPopupClosed;
			EtceteraWrapper.HideActivityView ();
			ShowPopup (PopupContent.storeNotReady);
			isPurchasing = false;
		}

		void HandlePluginManagerInitInappsSuccessfullEvent ()
		{
			Debug.Log ("INIT INAPPS WAS SUCCESS");
			IsInitialized = true;
			isInitializing = false;
			OnStoreInitialized ();
		}
		

		void HandlePluginManagerInitInappsFailEvent ()
		{
			Debug.Log ("INIT INAPPS FAILED");
			IsInitialized = false;
			isInitializing = false;
			OnStoreInitializationFailed ();
		}
		
		/// <summary>
		/// The dim comes off only when the result popup's button is clicked; the restore success
		/// event is raised right away.
		/// </summary>
		void HandlePluginManagerRestoreInappsSuccessfullEvent ()
		{
			Debug.Log ("HandlePluginManagerRestoreInappsSuccessfullEvent ");
			PluginManager.ShowPopup (PopupContent.restoreSuccess.title,
			                         PopupContent.restoreSuccess.message,
			                         PopupContent.restoreSuccess.buttons);
			PluginManager.PopupButtonClickEvent += DisableScreenLockAfterPopup;
			EtceteraWrapper.HideActivityView ();
			OnRestoreSuccess ();
		}
		
		void HandlePluginManagerRestoreInappsFailEvent ()
		{
			Debug.Log ("HandlePluginManagerRestoreInappsFailEvent ");
			PluginManager.ShowPopup (PopupContent.restoreFail.title,
			                         PopupContent.restoreFail.message,
			                         PopupContent.restoreFail.buttons);
			PluginManager.PopupButtonClickEvent += DisableScreenLockAfterPopup;
			EtceteraWrapper.HideActivityView ();
			OnRestoreFail ();
		}

		/// <summary>
		/// The deluxe item unlocks all levels as soon as the event arrives. If popups are shown,
		/// granting waits for the popup click and then uses the stored request's id, not value.
		/// </summary>
		void HandlePluginManagerPurchaseInappSucesfullEvent (string value, bool s)
		{
			Debug.Log ("HandlePluginManagerPurchaseInappSucesfullEvent " + value);
			if (value == IAPItemID.iap_deluxe.ToString ()) {
				LevelScoreDataManager.Instance.UnlockAllLevels ();
			}
			if (showPurchuasePopups && currentPopupSuccess != null) {
				EtceteraWrapper.HideActivityView ();
				ShowPopup (currentPopupSuccess);
				PluginManager.PopupButtonClickEvent += ProcessInappSuccessAfterPopup;
			} else {
				ProcessInappSuccess (value);
			}
		}
		
		/// <summary>
		/// Steps run in order: record a consumable purchase, grant item packs, add currency packs,
		/// unlock vehicle levels, and only then clear the request and raise success, so subscribers
		/// see the granted state.
		/// </summary>
		private void ProcessInappSuccess (string itemID)
		{
			if (IsConsumable (itemID)) {
				storeData.IncreaseItemPurchaseCountHistory (itemID);
				int itemsBefore = GetConsumableItemsCount (itemID);
				int finalValue = itemsBefore + GetConsumablePackSize (itemID);
				SaveStoreData ();
				OnConsumablePurchased (itemID);
			}
			CheckGameItemPack (itemID);
			CheckCurrencyPack (itemID);
			CheckLevelsUnlockedByVehicle (itemID);

			isPurchasing = false;
			ClearPurchaseData ();
			OnInAppPurchaseSuccess (itemID);
		}

		void ProcessInappSuccessAfterPopup (string s)
		{
			PluginManager.PopupButtonClickEvent -= ProcessInappSuccessAfterPopup;
			// ProcessInappSuccess clears the request, so its id is read here before that happens.
			ProcessInappSuccess (currentPurchuaseRequest.iapID);
			UnlockScreen ();
		}
		
		/// <summary>
		/// TryCurrencyPurchase also calls this on failure, so the same fail popup and fail event
		/// follow a failed currency purchase.
		/// </summary>
		void HandlePluginManagerPurchaseInappFailEvent (string value)
		{
			Debug.Log ("HandlePluginManagerPurchaseInappFailEvent " + value);
			EtceteraWrapper.HideActivityView ();
			ShowPopup (currentPopupFail);
			PluginManager.PopupButtonClickEvent += SignalInappFailAfterPopup;			
			isPurchasing = false;
		}

		void SignalInappFailAfterPopup (string s)
		{
			PluginManager.PopupButtonClickEvent -= SignalInappFailAfterPopup;
			// The request id is read here before SignalInappFail clears the request.
			SignalInappFail (currentPurchuaseRequest.iapID);
			UnlockScreen ();
		}
		
		void SignalInappFail (string itemID)
		{
			ClearPurchaseData ();
			OnInAppPutchuaseFail (itemID);
		}
		
		public void TryEarnCurrency ()
		{
			OpenOfferWall ();
		}

		/// <summary>
		/// Example: cost 300 with 500 currency leaves 200, and a non-consumable is then unlocked
		/// through the plugin. An unpriced item or too little currency takes the fail path and
		/// returns false.
		/// </summary>
		public bool TryCurrencyPurchase (IAPItemID itemID)
		{
			if (IAPStoreData.iapCurrencyCost.ContainsKey (itemID)) {
				int cost = IAPStoreData.iapCurrencyCost [itemID];
				if (CurrencyCount >= cost) {
					currentPurchuaseRequest = new PurchuaseReques (itemID.ToString (), string.Empty);
					CurrencyCount -= cost;
					SaveStoreData ();
					if (!IsConsumable (itemID.ToString ())) {
						UnlockInapp (itemID.ToString ());
					}
					return true;
				}
			}
			HandlePluginManagerPurchaseInappFailEvent (itemID.ToString());
			return false;
		}

		/// <summary>
		/// Records the request and unlocks a non-consumable with no currency check or deduction,
		/// and always returns true.
		/// </summary>
		public bool TryCurrencyPurchaseAds (IAPItemID itemID)
		{
					currentPurchuaseRequest = new PurchuaseReques (itemID.ToString (), string.Empty);
					Debug.Log ("itemID>>>>>>>>>>"+itemID.ToString());
					SaveStoreData ();
					if (!IsConsumable (itemID.ToString ())) {
						UnlockInapp (itemID.ToString ());
					}
					Debug.Log ("itemID=================="+itemID.ToString());
					return true;
		}

		public bool TryCurrencyPurchase (GameItemID itemID)
		{
			return TryCurrencyPurchase (itemID, 1);
		}

		/// <summary>
		/// The total is cost times count, for example 50 × 3 = 150. Currency is deducted before the
		/// items are added and the data is saved.
		/// </summary>
		public bool TryCurrencyPurchase (GameItemID itemID, int count)
		{
			if (IAPStoreData.gameItemCurrencyCost.ContainsKey (itemID)) {
				int cost = IAPStoreData.gameItemCurrencyCost [itemID];
				if (CurrencyCount >= cost * count) {
					CurrencyCount -= cost * count;
					AddGameItems (itemID, count);
					SaveStoreData ();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Items with no currency price report false, the same as unaffordable ones.
		/// </summary>
		public bool CanAffordCurrencyPurchase (IAPItemID itemID)
		{
			if (IAPStoreData.iapCurrencyCost.ContainsKey (itemID)) {
				int cost = IAPStoreData.iapCurrencyCost [itemID];
				if (CurrencyCount < cost) {
					return false;
				}
				return true;
			}
			return false;
		}

		public bool CanAffordCurrencyPurchase (GameItemID itemID)
		{
			return CanAffordCurrencyPurchase (itemID, 1);
		}

		/// <summary>
		/// Uses the same cost × count total as TryCurrencyPurchase, so the two agree on whether a
		/// purchase is allowed.
		/// </summary>
		public bool CanAffordCurrencyPurchase (GameItemID itemID, int count)
		{
			if (IAPStoreData.gameItemCurrencyCost.ContainsKey (itemID)) {
				int cost = IAPStoreData.gameItemCurrencyCost [itemID];
				if (CurrencyCount < cost * count) {
					return false;
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns 0 for items with no currency price.
		/// </summary>
		public int GetItemCurrencyCost (IAPItemID itemID)
		{
			int returnValue = 0;
			if (IAPStoreData.iapCurrencyCost.ContainsKey (itemID)) {
				returnValue = IAPStoreData.iapCurrencyCost [itemID];
			}
			return returnValue;
		}

		public bool CanPurchaseWithCurrency (IAPItemID itemID)
		{
			return IAPStoreData.iapCurrencyCost.ContainsKey (itemID);
		}

		/// <summary>
		/// These string overloads ignore names outside IAPItemID, so a product id that is not in
		/// the enum grants nothing.
		/// </summary>
		private void CheckCurrencyPack (string iapName)
		{
			if (!Enum.IsDefined (typeof(IAPItemID), iapName))
				return;
			CheckCurrencyPack ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapName));
		}
		
		private void CheckCurrencyPack (IAPItemID iapID)
		{
			// Adds the pack's currency and saves, then takes one from the item's consumable
			// counter.
			if (IAPStoreData.iapCurrencyPacks.ContainsKey (iapID)) {
				int num = IAPStoreData.iapCurrencyPacks [iapID];
				if (iapID == IAPItemID.iap_currency_pack_25k) {
					num = 500;
				}
				Debug.Log ("killer--StoreManager--iapId:" + iapID + "   num:" + num);
				CurrencyCount += num;
				SaveStoreData ();
				UseConsumableItem (iapID);
			}
		}

		private void CheckGameItemPack (string iapName)
		{
			if (!Enum.IsDefined (typeof(IAPItemID), iapName))
				return;
			CheckGameItemPack ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapName));
		}

		private void CheckGameItemPack (IAPItemID iapID)
		{
			// Takes one from the pack's consumable counter, then adds each item and count in the
			// pack's array.
			if (IAPStoreData.iapGameItemPacks.ContainsKey (iapID)) {
				UseConsumableItem (iapID);
				IAPGameItemPackData[] packs = IAPStoreData.iapGameItemPacks [iapID];
				for (int i = 0; i < packs.Length; ++i) {
					AddGameItems (packs [i].itemID, packs [i].count);
				}
			}
		}

		private void CheckLevelsUnlockedByVehicle (string iapName)
		{
			if (!Enum.IsDefined (typeof(IAPItemID), iapName))
				return;
			CheckLevelsUnlockedByVehicle ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapName));
		}

		/// <summary>
		/// Vehicle items unlock their vehicle type's levels from the first matching map entry.
		/// Then, once every mapped vehicle counts as owned, directly or through dependencies, the
		/// all-cars item is unlocked too. For example, 3 of 3 owned unlocks it. The
		/// purchasedVehicles &gt; 0 test keeps an empty map from triggering this.
		/// </summary>
		private void CheckLevelsUnlockedByVehicle (IAPItemID iapID)
		{
			if (IAPStoreData.vehiclesToIAPsMap.ContainsValue (iapID)) {
				LevelScoreDataManager scoreDataManager = LevelScoreDataManager.Instance;
				KeyValuePair<VehicleType, IAPItemID> vehicleType = IAPStoreData.vehiclesToIAPsMap.First (x => x.Value == iapID);
				scoreDataManager.UnlockLevelsWithVehicleType (vehicleType.Key);
				int purchasedVehicles = 0;
				foreach (IAPItemID vehicleIapID in IAPStoreData.vehiclesToIAPsMap.Values) {
					if (ItemOrDependenciesPurchaseCheck (vehicleIapID)) {
						purchasedVehicles++;
					}
				}
				if (purchasedVehicles > 0 && purchasedVehicles == IAPStoreData.vehiclesToIAPsMap.Values.Count) {
					ForceUnlockIAP (IAPItemID.iap_unlock_all_cars.ToString ());
				}
			} else if (iapID == IAPItemID.iap_unlock_all_cars || iapID == IAPItemID.iap_deluxe) {
				LevelScoreDataManager.Instance.UnlockAllLevels ();
			}
		}

		/// <summary>
		/// Picks the smallest pack that covers the shortfall. Cost 800 with 300 currency gives a
		/// difference of 500; with packs of 400, 600 and 1000, the 600 pack is chosen. When no pack
		/// covers it, the result is (IAPItemID)(-1). When the item is already affordable, the
		/// difference is zero or less, so the smallest pack is returned.
		/// </summary>
		public IAPItemID GetLowestCurrencyPackAllowingToBuyItem (IAPItemID itemID)
		{
			int currencyCost = GetItemCurrencyCost (itemID);
			int difference = currencyCost - CurrencyCount;
			int leastCurrencyAmount = int.MaxValue;
			IAPItemID iapID = (IAPItemID)(-1);
			foreach (KeyValuePair<IAPItemID, int> currencyPack in IAPStoreData.iapCurrencyPacks) {
				if (currencyPack.Value >= difference && currencyPack.Value < leastCurrencyAmount) {
					leastCurrencyAmount = currencyPack.Value;
					iapID = currencyPack.Key;
				}
			}
			return iapID;
		}

		public void OpenOfferWall ()
		{
			OpenOfferWall (offerWallVariant);
		}

		public void OpenOfferWall (string variant)
		{
			PluginManager.ShowOfferWall (variant);
		}

		/// <summary>
		/// Availability comes from the plugin's offer_walls functionality flag.
		/// </summary>
		public bool IsOfferWallAvailable ()
		{
			return PluginManager.IsFunctionalityEnableInReview (PMFunctionality.offer_walls);
		}

		void HandleEarnPointsByOfferWallEvent (int value)
		{
			EarnCurrency (value);
		}

		/// <summary>
		/// After a failed offer-wall display, points are queried again and the failure is reported.
		/// </summary>
		void HandleFailWhileShowingOfferWallEvent ()
		{
			PluginManager.GetOfferWallPoints (offerWallVariant);
			OnCurrencyEarningFail ();
		}

		void HandleGetAllOfferWallPointsEvent (int value)
		{
			EarnCurrency (value);
		}

		/// <summary>
		/// Assigning through the property saves and notifies only on a change, but the explicit
		/// save and the earning event happen every time.
		/// </summary>
		public void SetCurrencyCount (int value)
		{
			CurrencyCount = value;
			StoreDataManager.SaveStoreData (storeData);

			OnCurrencyEarningSuccess ();
		}
		
		/// <summary>
		/// Both offer-wall events pass their point value here.
		/// </summary>
		private void EarnCurrency (int value)
		{
			CurrencyCount += value;
			TryCurrencyPurchase (GameItemID.continue_level, CurrencyCount);
			SaveStoreData ();
			OnCurrencyEarningSuccess ();
		}
		
		/// <summary>
		/// With no store data loaded, nothing is added and no event is raised.
		/// </summary>
		public void AddGameItems (GameItemID itemID, int count)
		{
			if (storeData != null) {
				storeData.AddItems (itemID, count);
				OnGameItemPurchased (itemID);
			}
		}

		public void UseGameItem (GameItemID gameItem)
		{
			// The used event fires only when ConsumeItems reports success.
			if (storeData != null && storeData.ConsumeItems (gameItem, 1)) {
				OnGameItemUsed (gameItem);
			}
		}

		public int GetGameItemCount (GameItemID itemID)
		{
			if (storeData != null) {				
                    return storeData.GetItemCount (itemID);
			}
			return 0;
		}

		private void SaveStoreData ()
		{
			if (storeData != null) {
				StoreDataManager.SaveStoreData (storeData);
			}
		}
		
        /// <summary>
        /// Runs when remote prefs finish loading and raises CurrencyCountChanged with the loaded
        /// count, even if it did not change.
        /// </summary>
        public void LoadStoreData ()
        {
			storeData = StoreDataManager.LoadStoreData ();
			OnCurrencyCountChanged ();				
		}

		/// <summary>
		/// An item fires only when the count crosses its threshold. With a requirement of 30, going
		/// from 25 to 32 fires, but 32 to 35 does not, and owned items never fire.
		/// </summary>
		public void SetCurencyStarCount (int value)
		{
			PluginAgents.RemotePrefsAgent.SetInt (PrefNamesInt.StarCount.ToString (), value);
			previousStarCount = currentStarCount;
			currentStarCount = value;
			foreach (KeyValuePair<IAPItemID, int> pair in IAPStoreData.starRequirements) {
				if (!ItemPurchuaseCheck (pair.Key) && previousStarCount < pair.Value && currentStarCount >= pair.Value) {
					OnItemUnlockedWithStars (pair.Key);
				}
			}
		}

		/// <summary>
		/// Besides returning the stored count, this refreshes currentStarCount, which
		/// SetCurencyStarCount uses as the previous value.
		/// </summary>
		public int GetCurencyStarCount ()
		{
			currentStarCount = PluginAgents.RemotePrefsAgent.GetInt (PrefNamesInt.StarCount.ToString ());
			return currentStarCount;
		}

		/// <summary>
		/// Sums the star counts of all saved level scores for the given mode, difficulty and
		/// vehicle type; an empty list gives 0.
		/// </summary>
		public int GetCurrentStarCount (GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
		{
			List<LevelScoreData> scores = LevelScoreDataManager.Instance.LoadModeScores (gameMode,
			                                                                             gameDifficulty,
			                                                                             vehicleType);
			int starCount = 0;
			for (int i = 0; i < scores.Count; i++) {
				starCount += scores [i].StarCount;
			}
			return starCount;
		}

		public int GetRequiredStarCount (IAPItemID itemID)
		{
			int requiredStars;
			if (IAPStoreData.starRequirements.TryGetValue (itemID, out requiredStars)) {
				return requiredStars;
			}
			// -1 means the item has no star requirement.
			return -1;
		}
		
		private void LockScreen ()
		{
			DimmManager.Instance.EnableDimm (true, DimmLayer.Everything);
		}

		private void UnlockScreen ()
		{
			DimmManager.Instance.DisableDimm (true, DimmLayer.Everything);
		}

		/// <summary>
		/// One-shot handler: it removes itself on the first popup click, so later popups leave the
		/// dim alone.
		/// </summary>
		void DisableScreenLockAfterPopup (string s)
		{
			PluginManager.PopupButtonClickEvent -= DisableScreenLockAfterPopup;
			UnlockScreen ();
		}

		/// <summary>
		/// The pref key includes the app version, so this runs at most once per version. The flag
		/// is set before the ownership check, so a player without the item is not checked again
		/// until the version changes.
		/// </summary>
		void CheckForAllLevelsIAPUnlock ()
		{
			string prefName = PrefNames.AllLevelUnlockedThisVersion.ToString ();
			prefName += PM.Utils.PMNativeUtils.GetAppVersion ();
			if (PluginAgents.RemotePrefsAgent.GetInt (prefName) == 0) {
				PluginAgents.RemotePrefsAgent.SetInt (prefName, 1);
				if (Instance.ItemOrDependenciesPurchaseCheck (IAPItemID.iap_level_all)) {
					Debug.Log ("UNLOCKING ALL " + prefName);
					LevelScoreDataManager.Instance.UnlockAllLevels ();
				}
			}
		}		
		
		private void ShowPopup (PopupContent content)
		{
			// The message is formatted with the request's display name, which is empty for the
			// requests built here.
			PluginManager.ShowPopup (content.title,
			                         content.GetPopupMessage (currentPurchuaseRequest.iapDisplaName),
			                         content.buttons);
		}

		/// <summary>
		/// Question popups are looked up by product id string; a null result makes ProcessPurchase
		/// go straight to the store.
		/// </summary>
		private PopupContent SetPopupQuestion (string iapID)
		{
			PopupContent question;
			if (IAPStoreData.popupQuestions.TryGetValue (iapID, out question)) {
				return question;
			}
			return null;
		}

		private void HandleNotReadyPopupClosed (string value)
		{
			PluginManager.PopupButtonClickEvent -= HandleNotReadyPopupClosed;
			UnlockScreen ();
		}

		/// <summary>
		/// Only the first button of the question popup confirms. Any other button cancels, lifts
		/// the dim, frees the purchase guard and raises fail with the clicked button's value.
		/// </summary>
		void HandlePluginManagerPopupButtonClickEvent (string value)
		{
			PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
			if (value == currentPopupQuestion.buttons [0] && currentPurchuaseRequest != null) {
				CallStore ();
			} else {
				currentPurchuaseRequest = null;
				UnlockScreen ();
				isPurchasing = false;
				OnInAppPutchuaseFail (value);
			}
		}

		/// <summary>
		/// The started event is raised only when a question popup is shown. Without one, the store
		/// is called at once.
		/// </summary>
		void ProcessPurchase ()
		{
			currentPopupQuestion = SetPopupQuestion (currentPurchuaseRequest.iapID);
			if (currentPopupQuestion != null) {
				PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
				OnInAppPurchuaseStarted (currentPurchuaseRequest.iapID);
				ShowPopup (currentPopupQuestion);
			} else {
				CallStore ();
			}
		}
	
		void CallStore ()
		{
			EtceteraWrapper.ShowActivityView ();
			OnInAppPurchuaseStoreKitStarted (currentPurchuaseRequest.iapID);
			// The consumable flag goes with the product id to the plugin buy call.
			PluginManager.BuyInapp (currentPurchuaseRequest.iapID, IsConsumable (currentPurchuaseRequest.iapID));
		}
		
		/// <summary>
		/// The display name is the enum member's name.
		/// </summary>
		public string GetItemDisplayName (IAPItemID itemID)
		{
			return itemID.ToString ();
		}

		private void ClearPurchaseData ()
		{
			currentPopupSuccess = null;
			currentPopupFail = null;
			currentPopupQuestion = null;
			currentPurchuaseRequest = null;
			showPurchuasePopups = false;
		}

		#region Consumables
		public bool IsConsumable (IAPItemID iapID)
		{			
			// An item is consumable exactly when it has an entry in the pack size table.
			return IAPStoreData.consumablePackSize.ContainsKey (iapID);
		}
		
		public bool IsConsumable (string iapID)
		{
			// Names outside IAPItemID are not consumable, so the string checks treat unknown
			// product ids as non-consumable.
			return Enum.IsDefined (typeof(IAPItemID), iapID) && IsConsumable ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapID));
		}

		public int GetConsumableItemsCount (string iapID)
		{
			if (!Enum.IsDefined (typeof(IAPItemID), iapID))
				return 0;
			return GetConsumableItemsCount ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapID));
		}

		/// <summary>
		/// The count lives in remote prefs under the item's name. Non-consumables and stored values
		/// of zero or less give 0.
		/// </summary>
		public int GetConsumableItemsCount (IAPItemID iapID)
		{
			if (!IsConsumable (iapID)) {
				return 0;
			}
			int remotePrefsCount = PluginAgents.RemotePrefsAgent.GetInt (iapID.ToString ());
			if (remotePrefsCount > 0) {
				return remotePrefsCount;
			}
			
			return 0;
		}

		public int GetConsumablePackSize (string iapID)
		{
			if (!Enum.IsDefined (typeof(IAPItemID), iapID))
				return 0;
			return GetConsumablePackSize ((IAPItemID)Enum.Parse (typeof(IAPItemID), iapID));
		}

		public int GetConsumablePackSize (IAPItemID iapID)
		{
			int packSize;
			if (IAPStoreData.consumablePackSize.TryGetValue (iapID, out packSize)) {
				return packSize;
			}
			return 0;
		}

		/// <summary>
		/// Decrements only a positive count, so the stored value never drops below zero, and the
		/// used event fires only on a real decrement.
		/// </summary>
		public void UseConsumableItem (IAPItemID iapID)
		{
			int itemsCount = GetConsumableItemsCount (iapID);
			if (itemsCount > 0) {
				itemsCount--;
				PluginAgents.RemotePrefsAgent.SetInt (iapID.ToString (), itemsCount);
				OnConsumableUsed (iapID.ToString ());
			}
		}

		#endregion Consumables
	}
}
