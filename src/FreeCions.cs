/*
 * A button that grants a fixed 500 currency when WatchVideoGetCoins invokes its callback; the
 * press itself adds nothing.
 */
using UnityEngine;

public class FreeCions : ButtonCommand
{
    #region Methods

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        UnityCallSDK.Instance.WatchVideoGetCoins(() => {
            IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount + 500);
        });
       
    }

    #endregion
}
