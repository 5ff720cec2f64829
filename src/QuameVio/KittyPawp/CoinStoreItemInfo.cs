/*
 * Plain serializable record describing one coin store entry, with no behaviour of its own.
 */
using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    [Serializable]
    public class CoinStoreItemInfo
    {
        public CoinPackType coinPackType;
        public float amount;
        public int coinQuantity;
        public string itemSKU;
    }
}
