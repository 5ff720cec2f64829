using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A popup that opens and closes by playing its intro and outro animator triggers.
    /// </summary>
    public class AnimatorPopup : MonoBehaviour, IPopup
    {
        public event Action<IPopup> IntroStartEvent;
        public event Action<IPopup> IntroEndEvent;
        public event Action<IPopup> OutroStartEvent;
        public event Action<IPopup> OutroEndEvent;

        public bool isOn { get { throw new NotImplementedException("issue 8"); } set { throw new NotImplementedException("issue 8"); } }
        public bool interactable { get; set; }
        public bool isTransitioningIn { get; private set; }
        public bool isTransitioningOut { get; private set; }

        protected virtual void OnIntroStart() { throw new NotImplementedException("issue 8"); }
        protected virtual void OnIntroEnd() { throw new NotImplementedException("issue 8"); }
        protected virtual void OnOutroStart() { throw new NotImplementedException("issue 8"); }
        protected virtual void OnOutroEnd() { throw new NotImplementedException("issue 8"); }
    }
}
