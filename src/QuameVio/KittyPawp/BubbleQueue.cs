using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The bubbles waiting to be thrown.
    /// </summary>
    public class BubbleQueue : MonoBehaviour
    {
        public void GenerateNextBubble(bool playAnimation) { throw new NotImplementedException("issue 4"); }
        public void ReplaceInvalidBubblesOnQueue() { throw new NotImplementedException("issue 4"); }
    }
}
