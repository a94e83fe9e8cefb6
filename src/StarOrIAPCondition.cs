/*
 * Lets a button proceed when the store's purchase check for the item passes or the player holds
 * enough stars. Otherwise it opens a popup menu and blocks the press.
 */
using IAP;
using UnityEngine;

public class StarOrIAPCondition : ButtonCondition
{
	public IAP.IAPItemID itemID;
	
	public string menuPopupName;
	
	private int requiredStars;
	
	protected void Start()
	{
		this.requiredStars = StoreManager.Instance.GetRequiredStarCount(this.itemID);
	}
	
	public override bool IsFullfiled()
	{
		// A negative required count turns off the star path, leaving only the purchase check.
		if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(this.itemID) || (this.requiredStars >= 0 && StoreManager.Instance.GetCurencyStarCount() >= this.requiredStars))
		{
			return true;
		}
		MenuManager.Instance.OpenMenu(this.menuPopupName, true);
		return false;
	}
}
