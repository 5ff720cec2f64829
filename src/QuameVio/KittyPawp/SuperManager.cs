using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Charges the super with popped bubbles; once activated, its animation plays and the next
    /// shot becomes a fireball.
    /// </summary>
    public class SuperManager : MonoBehaviour
    {
        public bool isActivatable { get; set; }
        public bool isAnimating { get; private set; }
    }
}
