using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A popup that answers yes or no.
    /// </summary>
    public class ConfirmPopup : AnimatorPopup
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public void Open(Action<bool> callback) { throw new NotImplementedException("issue 8"); }
    }
}
