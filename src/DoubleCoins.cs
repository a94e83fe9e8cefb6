/*
 * A button that, after a rewarded video finishes, adds the coins held in
 * UnityCallSDK.Instance.coins to the store currency.
 */
using UnityEngine;

public class DoubleCoins : ButtonCommand
{
    #region Fields

    public ShowCurrencyRewardAtEndScreen endScreen;
    public GameObject doubleBtn;
    public int currencyCount = 1;
    #endregion

    #region Methods

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void HandlePressed(Button button)
    {
        Debug.Log("DoubleCions>>>>>>>>>>" + button.name);

        Debug.Log("UnityCallSDK.Instance.coins>>>>>>>>>>" + UnityCallSDK.Instance.coins);

        base.HandlePressed(button);

        // The reward is given in the callback. coins is zeroed right after, so a repeated callback
        // adds nothing, and the button is hidden.
        UnityCallSDK.Instance.WatchVideo(()=> {
            IAP.StoreManager.Instance.SetCurrencyCount(IAP.StoreManager.Instance.CurrencyCount + UnityCallSDK.Instance.coins);
            UnityCallSDK.Instance.coins = 0;
            doubleBtn.SetActive(false);
        });
    }
    
    #endregion
}
