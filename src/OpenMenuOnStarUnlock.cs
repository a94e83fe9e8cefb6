/*
 * Opens the StarUnlockCongratulations menu each time the store reports that this component's
 * itemID was unlocked with stars; other item IDs are ignored.
 */
using UnityEngine;
using IAP;

public class OpenMenuOnStarUnlock : MonoBehaviour
{
	public IAPItemID itemID;

	void Start ()
	{
		StoreManager.Instance.ItemUnlockedWithStars += HandleStoreManagerInstanceItemUnlockedWithStars;
	}

	void HandleStoreManagerInstanceItemUnlockedWithStars (IAPItemID obj)
	{
		if (obj == itemID)
		{
			MenuManager.Instance.OpenMenu("StarUnlockCongratulations", true);
		}
	}
}
