using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Aims while the mouse is held, throws the queued bubble on release and flies it to the board.
    /// </summary>
    public class BubbleLauncher : MonoBehaviour
    {
        public event Action<IBubble> BubbleThrownEvent;
        public event Action<IBubble> BubbleLandedEvent;

        public IBubble lastBubbleShot { get; private set; }
    }
}
