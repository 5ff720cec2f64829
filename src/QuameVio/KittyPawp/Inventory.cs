/*
 * Keeps a count per item type; a type that was never added or was removed reads as zero.
 */
using System;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// How many of each item the player holds.
    /// </summary>
    [Serializable]
    public class Inventory
    {
        public Dictionary<ItemType, int> items = new Dictionary<ItemType, int>();

        public void Add(ItemType itemType, int quantity)
        {
            // An absent type starts from 0, so Add(t, 3) on an empty inventory stores 3; a
            // negative quantity lowers the count and nothing here clamps it at zero.
            items[itemType] = GetQuantity(itemType) + quantity;
        }

        public int GetQuantity(ItemType itemType)
        {
            int quantity;
            return items.TryGetValue(itemType, out quantity) ? quantity : 0;
        }

        public void RemoveAll(ItemType itemType)
        {
            items.Remove(itemType);
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
