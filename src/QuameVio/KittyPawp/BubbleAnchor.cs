/*
 * Holds one bubble together with two flags, anchored and visited, which start false unless the
 * constructor is given other values.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
	public class BubbleAnchor
	{
	    public IBubble bubble;
	    public bool isAnchored;
	    public bool isVisited;

        public BubbleAnchor(IBubble bubble, bool isAnchored = false, bool isVisited = false)
        {
            this.bubble = bubble;
            this.isAnchored = isAnchored;
            this.isVisited = isVisited;
        }
    } 
}
