/*
 * Makes a button condition out of owning a store item. When the player can afford the item,
 * TryFulfilling buys it with currency. Otherwise it starts a real purchase of the lowest currency
 * pack that covers the item, stored in iapCurrencyPack. Both paths share one pair of success and
 * fail handlers, which detach themselves on the first result. Success reports fulfilled one frame
 * later through a coroutine run on CoroutineHost. Failure reports failure at once.
 */
using UnityEngine;
using System.Collections;
using IAP;
using ParkingGame;
using ParkingGame.Gameplay;
using SimpleAnalytics;

public class CurrencyOnlyCondition : ButtonConditionAsync 
{
    public IAPItemID itemID;
    IAPItemID iapCurrencyPack;
    
    public override bool IsFullfiled()
    {
        return StoreManager.Instance.ItemOrDependenciesPurchaseCheck(itemID);
    }
    
    public override void TryFulfilling()
    {
        // Handlers are attached before each store call, so a result raised during that call is
        // still caught.
        if (StoreManager.Instance.CanAffordCurrencyPurchase(itemID))
        {
            Debug.Log("TryCurrencyPurchase");
            ChangeStoreHandlersAttachment(true);
            StoreManager.Instance.TryCurrencyPurchase(itemID);
        }
        else 
        {
            iapCurrencyPack = StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(itemID);
            ChangeStoreHandlersAttachment(true);
            StoreManager.Instance.TryPurchuase(iapCurrencyPack);
        }
    }
    
    public void ChangeStoreHandlersAttachment(bool state)
    {
        Debug.Log("车辆state>>>>>>>>>"+state);
        if(state)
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
        ChangeStoreHandlersAttachment(false);
        OnConditionFailedEvent();
    }
    
    /// <summary>
    /// Any purchase success event completes the condition, including the currency pack's. The item
    /// itself is not bought on that path.
    /// </summary>
    void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
    {
        ChangeStoreHandlersAttachment(false);
        CoroutineHost.HostCoroutine(WaitAndCallFullfilled());
    }

    private IEnumerator WaitAndCallFullfilled()
    {
        // Both the one-frame wait and this coroutine run on CoroutineHost rather than on this
        // component.
        yield return CoroutineHost.HostCoroutine(Util.WaitForFrames(1));
        OnConditionFullfilled();
    }
}
