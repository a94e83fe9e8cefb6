/*
 * Button that starts a store purchase restore. While it exists, it unlocks all levels on any
 * purchase success for the all-levels item.
 */
using UnityEngine;
using ParkingGame.Scoring;

public class RestorePurchaseCommand : ButtonCommand
{
    protected override void Awake()
    {
        base.Awake();

        IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleStoreManagerInstanceInAppPurchuaseSuccess;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        IAP.StoreManager.Instance.InAppPurchuaseSuccess -= HandleStoreManagerInstanceInAppPurchuaseSuccess;
    }

    protected override void HandlePressed (Button button)
    {
        base.HandlePressed (button);

        IAP.StoreManager.Instance.Restore();
    }

    void HandleStoreManagerInstanceInAppPurchuaseSuccess (string obj)
    {
        // Compares against the enum member's name, so the reported ID must match that name
        // exactly.
        if (obj == IAP.IAPItemID.iap_level_all.ToString())
        {
            LevelScoreDataManager.Instance.UnlockAllLevels();
        }
    }
}
