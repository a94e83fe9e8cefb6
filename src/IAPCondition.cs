/*
 * Acts as a button condition that counts as met when a store item or its dependencies are owned,
 * and otherwise tries to obtain the item. TryFulfilling first prefers the in-game currency menu.
 * If that menu cannot open, it picks a route by item ID: a video callback, a 100-coin charge, or a
 * direct purchase request. Before each purchase request it subscribes to the store's success and
 * fail events. Each handler unsubscribes and then reports fulfilled or failed to the base class,
 * and OnDestroy also unsubscribes.
 */
using UnityEngine;
using System.Collections;
using IAP;

public class IAPCondition : ButtonConditionAsync {

    /// <summary>
    /// This is the store item the condition checks and tries to obtain, and every branch in
    /// TryFulfilling switches on it.
    /// </summary>
    public IAPItemID itemID;
    public bool informIfAlreadyPurchuased;

	/// <summary>
	/// Detaches the store handlers so that a purchase result arriving after destruction does not
	/// call into this object.
	/// </summary>
	private void OnDestroy () {
        ChangeStoreHandlersAttachment(false);
    }

    public override bool IsFullfiled ()
    {
        return StoreManager.Instance.ItemOrDependenciesPurchaseCheck(itemID);
    }

    /// <summary>
    /// Returns true only when the currency menu singleton exists, the item can be bought with
    /// currency, the menu manager knows that menu, and the menu is not already open. A missing
    /// singleton returns false before GetMenu is reached.
    /// </summary>
    bool CanOpenCurrencyMenu() {
        if (CurrencyIAPMenu.Instance != null) {
            MenuWindow item = MenuManager.Instance.GetMenu(CurrencyIAPMenu.Instance.name);
            return StoreManager.Instance.CanPurchaseWithCurrency(itemID) && item != null && item.CurrentMenuState != MenuWindow.MenuState.Open;
        } else {
            return false;
        }
    }

    public override void TryFulfilling()
    {
        Debug.Log("this.itemID>>>>>>>>>>>"+itemID);
        // The currency menu takes priority. When it opens, no purchase is requested here and no
        // handlers are attached on this path.
        if (CanOpenCurrencyMenu()) {
            CurrencyIAPMenu.Instance.OpenMenu(itemID);
            return;
        }

        switch (itemID)
        {
            case IAPItemID.iap_unlimited_chances:
                // The purchase starts only inside the callback given to WatchVideoGetCoins, so the
                // handlers are attached only once that callback runs.
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);  
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_unlimited_ads:
                // Charges 100 coins before requesting the purchase. With a balance of 100, the
                // balance drops to 0 and the request goes out. With 99, nothing is charged and a
                // dialog is shown instead.
                if (StoreManager.Instance.CurrencyCount >= 100)
                {
                    StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount - 100);
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                }
                else
                {
                    // Returns without attaching handlers, so neither fulfilled nor failed is
                    // raised for this attempt.
                    MessageMgr._Instance.ShowDialog("金币不足，请选择观看视频永久复活");
                }
                break;
            case IAPItemID.iap_level_Fun:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_level_Baby:
                // Unlike its neighbours, this item is requested directly, with no video step.
                ChangeStoreHandlersAttachment(true);
                StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                break;
            case IAPItemID.iap_deluxe:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                    // This runs right after the purchase request is issued, not after the success
                    // event, so it does not wait for the outcome.
                    Package._Instance.Init();
                });
                break;
            case IAPItemID.iap_currency_pack_300k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_currency_pack_3k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_currency_pack_10k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_currency_pack_25k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_currency_pack_55k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            case IAPItemID.iap_currency_pack_100k:
                UnityCallSDK.Instance.WatchVideoGetCoins(() =>
                {
                    ChangeStoreHandlersAttachment(true);
                    StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                });
                break;
            // Any item not listed above is requested directly, with the handlers attached first.
            default:
                ChangeStoreHandlersAttachment(true);
                StoreManager.Instance.TryPurchuase(itemID, informIfAlreadyPurchuased);
                break;
        }
      
    }
    /// <summary>
    /// Passing true subscribes both handlers and false removes both. Each subscription is undone by
    /// whichever handler fires, or by OnDestroy.
    /// </summary>
    void ChangeStoreHandlersAttachment(bool state)
    {
        if (state)
        {
            StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
            StoreManager.Instance.InAppPurchuaseFail += HandleStoreManagerInstanceInAppPurchuaseFail;

        }
        else
        {
            StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
            StoreManager.Instance.InAppPurchuaseFail -= HandleStoreManagerInstanceInAppPurchuaseFail;

        }
    }

    void HandleStoreManagerInstanceInAppPurchuaseFail(string obj)
    {
        // Unsubscribes first so that later store results do not reach this condition again.
        ChangeStoreHandlersAttachment(false);
        if (itemID == IAPItemID.iap_unlimited_ads)
        {
            // Returns the 100 coins charged in TryFulfilling for this item before the failure is
            // reported.
            StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + 100);
        }
        OnConditionFailedEvent();
    }

    void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
    {
        ChangeStoreHandlersAttachment(false);
        // Unity cannot run coroutines on an inactive GameObject, so the delayed path is used only
        // while active. Otherwise fulfilment is reported at once.
        if (gameObject.activeInHierarchy)
        {
            // The coroutine is started by name, so this string must match the method name exactly.
            StartCoroutine("WaitAndCallFullfilled");
        }  
        else
        {
            OnConditionFullfilled();
        }
    }

    IEnumerator WaitAndCallFullfilled() { 
    
        // Waits two frames before reporting fulfilment to the base class.
        yield return StartCoroutine(ParkingGame.Util.WaitForFrames(2));
        OnConditionFullfilled();

    }
}
