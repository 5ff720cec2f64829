// Stand-in for the PlayMaker plug-in: a finite state machine (Fsm) run by a PlayMakerFSM component,
// its states, events and actions, and PlayMaker's standard SendMessage action. The host defines the
// states, their transitions and the start state, as PlayMaker's editor would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        /// <summary>
        /// The category is ignored in this stub; in PlayMaker it groups the action in the editor's
        /// action browser.
        /// </summary>
        public ActionCategoryAttribute(string category)
        {
        }
    }

    public class FsmEvent
    {
        public static readonly FsmEvent Finished = new FsmEvent("FINISHED");

        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class FsmBool
    {
        public bool Value;

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public GameObject Owner { get { return Fsm.Owner; } }
        public bool Finished { get; internal set; }

        public void Finish()
        {
            Finished = true;
        }

        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
    }

    public class FsmState
    {
        internal readonly Dictionary<string, string> m_transitions = new Dictionary<string, string>();

        public FsmState(string name, FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
        }

        public string Name { get; private set; }
        public FsmStateAction[] Actions { get; private set; }

        /// <summary>
        /// On the event named eventName the FSM goes to the state named toState.
        /// </summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            m_transitions[eventName] = toState;
            return this;
        }
    }

    /// <summary>
    /// Entering a state calls OnEnter on its actions in order (stopping when an event moved the FSM);
    /// each frame OnUpdate on the unfinished ones; when all have finished, the FINISHED transition;
    /// leaving calls OnExit on every action.
    /// </summary>
    public class Fsm
    {
        readonly Dictionary<string, FsmState> m_states = new Dictionary<string, FsmState>();
        int m_transitionCount;

        public GameObject Owner { get; internal set; }
        public string StartState { get; set; }
        public FsmState ActiveState { get; private set; }
        public FsmState PreviousActiveState { get; private set; }

        public string ActiveStateName
        {
            get { return ActiveState == null ? null : ActiveState.Name; }
        }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState(name, actions);
            m_states[name] = state;
            foreach (FsmStateAction action in actions)
            {
                action.Fsm = this;
            }
            return state;
        }

        internal void Start()
        {
            foreach (FsmStateAction action in m_states.Values.SelectMany(s => s.Actions))
            {
                action.Awake();
            }
            Enter(m_states[StartState]);
        }

        public void Event(FsmEvent fsmEvent)
        {
            string target;
            // Only the active state's own transitions are looked up; PlayMaker also follows global
            // transitions, which this stub lacks.
            if (fsmEvent == null || ActiveState == null || !ActiveState.m_transitions.TryGetValue(fsmEvent.Name, out target))
            {
                return;
            }
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                action.OnExit();
            }
            PreviousActiveState = ActiveState;
            Enter(m_states[target]);
        }

        void Enter(FsmState state)
        {
            int transition = ++m_transitionCount;
            ActiveState = state;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Finished = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                action.OnEnter();
                if (transition != m_transitionCount)
                {
                    return;
                }
            }
            CheckFinished();
        }

        internal void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            int transition = m_transitionCount;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (!action.Finished)
                {
                    action.OnUpdate();
                    if (transition != m_transitionCount)
                    {
                        return;
                    }
                }
            }
            CheckFinished();
        }

        void CheckFinished()
        {
            if (ActiveState.Actions.All(a => a.Finished))
            {
                Event(FsmEvent.Finished);
            }
        }
    }
}

public class PlayMakerFSM : MonoBehaviour
{
    readonly HutongGames.PlayMaker.Fsm m_fsm = new HutongGames.PlayMaker.Fsm();

    public HutongGames.PlayMaker.Fsm Fsm
    {
        get { return m_fsm; }
    }

    public void SendEvent(string eventName)
    {
        m_fsm.Event(new HutongGames.PlayMaker.FsmEvent(eventName));
    }

    void Start()
    {
        m_fsm.Owner = gameObject;
        m_fsm.Start();
    }

    void Update()
    {
        m_fsm.Update();
    }
}

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Calls a method by name on every component of a GameObject, then finishes.
    /// </summary>
    public class SendMessage : FsmStateAction
    {
        public GameObject gameObject;
        public string methodName;

        public override void OnEnter()
        {
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                // Only methods without parameters are found, and a component lacking the method is
                // passed over; PlayMaker's action goes through Unity's SendMessage, can pass an
                // argument, and through its options can require a receiver.
                System.Reflection.MethodInfo method = component.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(component, null);
                }
            }
            Finish();
        }
    }
}
