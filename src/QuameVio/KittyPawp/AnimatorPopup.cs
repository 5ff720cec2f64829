/*
 * Shows and hides a popup through animator triggers. The isOn setter starts one coroutine, Intro
 * or Outro, and stores it so a later change can stop it. Each coroutine raises its start event,
 * waits in PlayTrigger for the triggered state to finish, then raises its end event. An outro ends
 * by deactivating the GameObject. Events are raised only through the virtual On* hooks, so
 * subclasses can add behaviour there.
 */
using System;
using System.Collections;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A popup that opens and closes by playing its intro and outro animator triggers. Opening
    /// activates its GameObject; it is deactivated once the outro has played.
    /// </summary>
    public class AnimatorPopup : MonoBehaviour, IPopup
    {
        const string introTrigger = "Intro";
        const string outroTrigger = "Outro";

        public event Action<IPopup> IntroStartEvent;
        public event Action<IPopup> IntroEndEvent;
        public event Action<IPopup> OutroStartEvent;
        public event Action<IPopup> OutroEndEvent;

        bool m_isOn;
        /// <summary>
        /// The running transition, kept so that a new isOn value can stop it.
        /// </summary>
        Coroutine m_transition;

        /// <summary>
        /// Setting it starts the intro or outro at once, cutting short a transition still running.
        /// </summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                // Setting the current value again does not restart the animation.
                if (value == m_isOn)
                {
                    return;
                }
                m_isOn = value;
                if (m_transition != null)
                {
                    // A stopped transition never reaches its end event. The next coroutine resets
                    // both transitioning flags at its start.
                    StopCoroutine(m_transition);
                }
                // Unity cannot start a coroutine on an inactive GameObject, and the outro leaves
                // it inactive, so it is activated first.
                gameObject.SetActive(true);
                m_transition = StartCoroutine(value ? Intro() : Outro());
            }
        }

        public bool interactable { get; set; }
        public bool isTransitioningIn { get; private set; }
        public bool isTransitioningOut { get; private set; }

        IEnumerator Intro()
        {
            // The outro flag is cleared here because an outro that was cut short never cleared it.
            isTransitioningOut = false;
            isTransitioningIn = true;
            OnIntroStart();
            yield return PlayTrigger(introTrigger);
            isTransitioningIn = false;
            OnIntroEnd();
        }

        IEnumerator Outro()
        {
            isTransitioningIn = false;
            isTransitioningOut = true;
            OnOutroStart();
            yield return PlayTrigger(outroTrigger);
            isTransitioningOut = false;
            OnOutroEnd();
            // Deactivation comes after the OutroEnd listeners have run.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Ends when the trigger's state has played once or another state has taken over.
        /// </summary>
        IEnumerator PlayTrigger(string trigger)
        {
            // Requires an Animator on the same GameObject.
            Animator animator = GetComponent<Animator>();
            animator.SetTrigger(trigger);
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            // Waiting goes on only while the current layer-0 state is named like the trigger
            // ("Intro" or "Outro") and has not finished one play. At a normalizedTime of 0.5 it
            // waits another frame; at 1.0 it stops.
            while (state.IsName(trigger) && state.normalizedTime < 1f)
            {
                yield return null;
                state = animator.GetCurrentAnimatorStateInfo(0);
            }
        }

        /// <summary>
        /// An override that does not call the base method stops that event from being raised.
        /// </summary>
        protected virtual void OnIntroStart()
        {
            if (IntroStartEvent != null)
            {
                IntroStartEvent(this);
            }
        }

        protected virtual void OnIntroEnd()
        {
            if (IntroEndEvent != null)
            {
                IntroEndEvent(this);
            }
        }

        protected virtual void OnOutroStart()
        {
            if (OutroStartEvent != null)
            {
                OutroStartEvent(this);
            }
        }

        protected virtual void OnOutroEnd()
        {
            if (OutroEndEvent != null)
            {
                OutroEndEvent(this);
            }
        }
    }
}
