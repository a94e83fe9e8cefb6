/*
 * Wraps a single purchase menu, found lazily through FindObjectOfType. Setting ItemID pushes the
 * item id to the IAP condition, the currency condition and the cost display, and sets the label to
 * "Buy" plus the item's display name. OpenMenu sets the item first, then opens the menu named
 * after this GameObject.
 */
using IAP;
using UnityEngine;

public class CurrencyIAPMenu : MonoBehaviour 
{
    public IAPCondition iapCondition;
    public CurrencyIAPCondition currencyIAPCondition;
    public DisplayIAPCurrencyCost iapCurrencyCost;
    public Label iapName;
	IAPItemID itemID;
    public IAPItemID ItemID 
    {
        get { return itemID; }
        // The item must be set before the menu opens, so the child components already show and
        // check the new item.
        set
        {
            iapCondition.itemID = value;
            currencyIAPCondition.itemID = value;
            iapCurrencyCost.ItemID = value;
            itemID = value;
            iapName.Text = "Buy\n" + StoreManager.Instance.GetItemDisplayName(itemID);
        }
    }
    private static CurrencyIAPMenu instance;
    public static CurrencyIAPMenu Instance
    {
        get
        {
            if(instance == null)
            {
                // The lookup is cached after the first hit. While no instance exists in the scene,
                // the property returns null and searches again on every access.
                instance = FindObjectOfType(typeof(CurrencyIAPMenu)) as CurrencyIAPMenu;
            }
            
            return instance;
        }
    }
    
    public void OpenMenu(IAPItemID itemID)
    {
        ItemID = itemID;
		MenuManager.Instance.OpenMenu(name, true);
    }
}
