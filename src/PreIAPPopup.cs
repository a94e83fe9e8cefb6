/*
 * Shows a popup before an in-app purchase, with a title and text taken from remote parameters. The
 * configuration is applied in Initialize if the plugin manager is ready, and again on each
 * ConfigurationWasChangedEvent. ShowPopup fills the [NAME], [DESCRIPTION] and [PRICE]
 * placeholders. It then remembers the purchase id so the click handler can report it through
 * BuyInappEvent or CancelBuyInappEvent.
 */
using UnityEngine;

public class PreIAPPopup : PMPopup {

    private bool shouldBeUsed = false;

    public bool ShouldBeUsed
    {
        get
        {
            return shouldBeUsed;
        }
    }

    private string inapp;

    public AdActionString BuyInappEvent;
    public AdActionString CancelBuyInappEvent;

    private string title;
    private string text;
    public override void Initialize(Transform parent)
    {
    
        base.Initialize(parent);

        if (PluginManager.IsPluginManagerReady == true)
        {
            SetConfiguration();
        }

        PlatformPluginManager.ConfigurationWasChangedEvent += () =>
        {
            SetConfiguration();
        };

    }
    void SetConfiguration()
    {
        // ToUpper makes the flag case-insensitive, so "true" or "True" both enable the popup.
        if (PluginManager.GetRemoteParameter("USE_PRE_IAP_POPUP").ToUpper() == "TRUE")
        {
            title = PluginManager.GetRemoteParameter("PRE_IAP_POPUP_TITLE");
            text = PluginManager.GetRemoteParameter("PRE_IAP_POPUP_TEXT");

            // The click handler is added only while the popup is marked unused, so repeated
            // enabling configurations do not stack handlers.
            if (shouldBeUsed == false)
            {
                ClickButtonEvent += (button) =>
                {
                    if (button == "Buy")
                    {
                        if (BuyInappEvent != null)
                        {
                            BuyInappEvent(inapp);
                        }
                    }
                    else
                    {
                        if (CancelBuyInappEvent != null)
                        {
                            CancelBuyInappEvent(inapp);
                        }
                    }
                };
            }

            shouldBeUsed = true;
        }
        else
        {
            shouldBeUsed = false;
        }
    }

     public void ShowPopup(string inapp, string iapName, string iapDescription, string iapPrice)
    {
        // Stored for the click handler, which fires after the popup closes.
        this.inapp = inapp;

        string t = title;
        string te = text;

        // For example, a title "Get [NAME] for [PRICE]" with "Coins" and "0.99" becomes "Get Coins
        // for 0.99".
        t = t.Replace("[NAME]", iapName);
        te = te.Replace("[NAME]", iapName);

        t = t.Replace("[DESCRIPTION]", iapDescription);
        te = te.Replace("[DESCRIPTION]", iapDescription);

        t = t.Replace("[PRICE]", iapPrice);
        te = te.Replace("[PRICE]", iapPrice);

        StartPMPopup(t, te, new string[] { "Buy", "No, thanks" });
    }

}
