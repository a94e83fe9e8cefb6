using IAP;
using UnityEngine;

/// <summary>
/// Shows the coin price of itemID in its Label; Refresh after changing the field, or set ItemID.
/// </summary>
public class DisplayIAPCurrencyCost : MonoBehaviour
{
	public IAPItemID itemID;
	public Label label;

	public IAPItemID ItemID
	{
		get { return itemID; }
		set
		{
			itemID = value;
			Refresh();
		}
	}

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (label == null)
		{
			label = GetComponent<Label>();
		}
		if (label != null && StoreManager.Instance != null)
		{
			label.Text = StoreManager.Instance.GetItemCurrencyCost(itemID).ToString();
		}
	}
}
