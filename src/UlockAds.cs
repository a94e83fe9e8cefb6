/*
 * Keeps the first started instance in _Instance and overrides TryFulfilling with an empty body.
 */
using UnityEngine;

public class UlockAds : CurrencyOnlyCondition {

    public static UlockAds _Instance;
    void Start()
    {
        if(_Instance==null)
        {
            _Instance = this;
        }
    }

    public override void TryFulfilling()
    {
    }
}
