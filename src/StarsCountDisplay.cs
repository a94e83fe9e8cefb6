/*
 * Writes a one-time sentence comparing the player's star currency with the count an item needs,
 * such as "You have collected 7/20 stars so far."
 */
using IAP;
using UnityEngine;

public class StarsCountDisplay : MonoBehaviour
{
	public IAP.IAPItemID itemID;
	
	public Label label;
	
	/// <summary>
	/// Falls back to a Label on the same object when none is assigned, and caches it.
	/// </summary>
	private Label Label
	{
		get
		{
			if (this.label == null)
			{
				this.label = base.GetComponent<Label>();
			}
			return this.label;
		}
	}
	
	private void Start()
	{
		int starCount = StoreManager.Instance.GetCurencyStarCount();
		this.Label.Text = string.Concat(new object[]
		                                {
			"You have collected ",
			starCount,
			"/",
			StoreManager.Instance.GetRequiredStarCount(this.itemID),
			" stars so far."
		});
	}
}
