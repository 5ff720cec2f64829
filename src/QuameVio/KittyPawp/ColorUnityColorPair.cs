/*
 * Maps a bubble color mask to a Unity Color in a serializable class, so Unity can store and edit
 * each mapping as data.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    [System.Serializable]
    public class ColorUnityColorPair
    {
        [BitMask(typeof(BubbleColorMask))]
        public BubbleColorMask m_colorMask;
        public Color m_unityColor;

        public ColorUnityColorPair()
        {
            this.m_colorMask = 0;
            // Black is the fallback color for an empty mask until real values are assigned.
            this.m_unityColor = Color.black;
        }

        public ColorUnityColorPair(BubbleColorMask colorMask, Color color)
        {
            this.m_colorMask = colorMask;
            this.m_unityColor = color;
        }
    }
}
