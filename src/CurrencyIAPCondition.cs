/*
 * Makes a button condition out of owning a store item. The condition counts as fulfilled once the
 * store reports the item or its dependencies as purchased. TryFulfilling spends currency when the
 * player can afford the item: on a purchase success event it reports fulfilled one frame later,
 * and on a fail event it reports failure. When the player cannot afford it, TryFulfilling asks the
 * store to earn currency instead. The earning handlers only unsubscribe themselves, so that path
 * raises neither outcome. Handlers are attached only while a request is pending and are detached
 * on completion or in OnDestroy.
 */
using System.Collections;
using IAP;
using ParkingGame;

public class CurrencyIAPCondition : ButtonConditionAsync 
{
    public IAPItemID itemID;
    public bool informIfAlreadyPurchuased;
    
    /// <summary>
    /// Both handler sets are detached here because StoreManager is a long-lived singleton. Removing
    /// a handler that was never added is a no-op for C# events, so this works whichever path ran.
    /// </summary>
    void OnDestroy()
    {
        ChangeStoreHandlersAttachment(false);
        ChangeCurrencyHandlersAttachment(false);
    }
    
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
            ChangeStoreHandlersAttachment(true);
            StoreManager.Instance.TryCurrencyPurchase(itemID);
        }
        else 
        {
            ChangeCurrencyHandlersAttachment(true);
            StoreManager.Instance.TryEarnCurrency();
        }
    }
    
    void ChangeStoreHandlersAttachment(bool state)
    {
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
    
    void ChangeCurrencyHandlersAttachment(bool state)
    {
        if(state)
        {
            StoreManager.Instance.CurrencyEarningSuccess += HandleCurrencyEarningSuccess;
            StoreManager.Instance.CurrencyEarningFail += HandleCurrencyEarningFail;
        }
        else 
        {
            StoreManager.Instance.CurrencyEarningSuccess -= HandleCurrencyEarningSuccess;
            StoreManager.Instance.CurrencyEarningFail -= HandleCurrencyEarningFail;
        }
    }
    
    void HandleCurrencyEarningSuccess()
    {
        ChangeCurrencyHandlersAttachment(false);
    }
    
    void HandleCurrencyEarningFail()
    {
        ChangeCurrencyHandlersAttachment(false);
    }
    
    /// <summary>
    /// This handler reacts to any purchase failure event, whatever item id is passed, while it is
    /// attached.
    /// </summary>
    void HandleStoreManagerInstanceInAppPurchuaseFail(string obj)
    {
        ChangeStoreHandlersAttachment(false);
        OnConditionFailedEvent();
    }
    
    void HandleStoreManagerInstanceInAppPurchuaseSuccess(string obj)
    {
        ChangeStoreHandlersAttachment(false);
        // The coroutine is started by its string name, so renaming WaitAndCallFullfilled would
        // stop it from running, with no compile error.
        StartCoroutine("WaitAndCallFullfilled");
    }

    private IEnumerator WaitAndCallFullfilled()
    {
        // Waits one frame before reporting fulfilled, so store state changed by the purchase is in
        // place when listeners react.
        yield return StartCoroutine(Util.WaitForFrames(1));
        OnConditionFullfilled();
    }
}
