/*
 * Holds a bubble color mask, a GameObject and a separate Transform as one serializable record, so
 * Unity can store and edit each color's object with its placement.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    [System.Serializable]
    public class ColorGameObjectPlacement
    {
        [BitMask(typeof(BubbleColorMask))]
        public BubbleColorMask color;
        public GameObject gameObject;
        public Transform placement;

        public ColorGameObjectPlacement()
        {
            this.color = 0;
            this.gameObject = null;
            // The placement stays null unless it is set through the second constructor or by
            // serialized data.
            this.placement = null;
        }

        public ColorGameObjectPlacement(BubbleColorMask color, GameObject gameObject, Transform placement)
        {
            this.color = color;
            this.gameObject = gameObject;
            this.placement = placement;
        }
    }
}
