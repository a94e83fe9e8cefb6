/*
 * Keeps the player's store state: a currency count, a count for each game item, and a purchase
 * count for each item ID string. Missing entries read as zero or as a shared empty history.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace IAP
{
    public class ShopData
    {
        public class ItemPurchaseHistory
        {
            /// <summary>
            /// Returned for every unknown ID and never stored, so incrementing its count records
            /// nothing.
            /// </summary>
            public static readonly ItemPurchaseHistory emptyHistory = new ItemPurchaseHistory();

            public int PurchaseCount { get; set; }
        }

        public ShopData()
        {
            CurrencyCount = 0;
            ItemCount = new Dictionary<GameItemID, int>();
            ItemsPurchaseHistory = new Dictionary<string, ItemPurchaseHistory>();
        }

        public int CurrencyCount { get; set; }
      
        public Dictionary<GameItemID, int> ItemCount { get; set; }
        
        public Dictionary<string, ItemPurchaseHistory> ItemsPurchaseHistory { get; set; }

        public void AddItems(GameItemID itemID, int toAdd)
        {
            ItemCount[itemID] = GetItemCount(itemID) + toAdd;
        }

        /// <summary>
        /// All or nothing: holding 3 and asking for 5 returns false and leaves the count at 3.
        /// </summary>
        public bool ConsumeItems(GameItemID itemID, int toConsume)
        {
            int current = GetItemCount(itemID);
            if (current >= toConsume)
            {
                ItemCount[itemID] = current - toConsume;
                return true;
            }
            return false;
        }

        /// <summary>
        /// TryGetValue leaves 0 when the item has no entry, so unknown items count as 0.
        /// </summary>
        public int GetItemCount(GameItemID itemID)
        {
            int currentItemCount;
            ItemCount.TryGetValue(itemID, out currentItemCount);
            return currentItemCount;
        }

        /// <summary>
        /// Creates and stores a history on the first purchase, so the first call leaves a count of
        /// 1.
        /// </summary>
        public void IncreaseItemPurchaseCountHistory(string itemID)
        {
            ItemPurchaseHistory purchaseHistory;
            if (!ItemsPurchaseHistory.TryGetValue(itemID, out purchaseHistory))
            {
                purchaseHistory = new ItemPurchaseHistory();
                ItemsPurchaseHistory[itemID] = purchaseHistory;
            }
            purchaseHistory.PurchaseCount++;
        }

        public ItemPurchaseHistory GetItemPurchaseHistory(string itemID)
        {
            ItemPurchaseHistory result;
            if (ItemsPurchaseHistory.TryGetValue(itemID, out result))
            {
                return result;
            }
            return ItemPurchaseHistory.emptyHistory;
        }
    }
}
