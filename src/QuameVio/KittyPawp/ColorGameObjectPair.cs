/*
 * Holds one bubble color mask together with one GameObject, marked serializable so Unity can store
 * and edit such pairs as data.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    [System.Serializable]
    public class ColorGameObjectPair
    {
        [BitMask(typeof(BubbleColorMask))]
        public BubbleColorMask color;
        public GameObject gameObject;

        public ColorGameObjectPair()
        {
            // Zero clears every flag bit, so a default pair starts with an empty mask and no
            // object.
            this.color = 0;
            this.gameObject = null;
        }

        public ColorGameObjectPair(BubbleColorMask color, GameObject gameObject)
        {
            this.color = color;
            this.gameObject = gameObject;
        }
    }
}
