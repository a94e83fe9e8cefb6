/*
 * One entry of a pack: a game item and how many of it.
 */
using System;
using UnityEngine;

namespace IAP
{
    [Serializable]
	public class IAPGameItemPackData
    {
        public GameItemID itemID;
        public int count;
    }
}
