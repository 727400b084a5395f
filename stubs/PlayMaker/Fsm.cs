// Stand-in for PlayMaker: HutongGames.PlayMaker.Fsm (the state machine a PlayMakerFSM runs: its states, global
// transitions and variables; it enters the start state when started, moves along a transition when an event comes,
// runs the active state's actions each frame and sends FINISHED when they have all finished).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class Fsm
    {
        // As PlayMaker does, a state machine that changes state this often in one frame is stopped as a loop.
        private const int MaxTransitionsPerFrame = 1000;

        [SerializeField]
        private string name = "FSM";
        [SerializeField]
        private string startState = "";
        [SerializeField]
        private bool restartOnEnable = true;
        [SerializeField]
        private List<FsmState> states = new List<FsmState>();
        [SerializeField]
        private List<FsmTransition> globalTransitions = new List<FsmTransition>();
        [SerializeField]
        private FsmVariables variables = new FsmVariables();

        [NonSerialized]
        private PlayMakerFSM owner;
        [NonSerialized]
        private bool initialized;
        [NonSerialized]
        private bool started;
        [NonSerialized]
        private bool exiting;
        [NonSerialized]
        private FsmState activeState;
        [NonSerialized]
        private FsmState previousActiveState;
        [NonSerialized]
        private List<DelayedEvent> delayedEvents = new List<DelayedEvent>();
        [NonSerialized]
        private int transitionFrame = -1;
        [NonSerialized]
        private int transitionCount;

        /// <summary>
        /// Internal in this stub, whereas PlayMaker's Fsm exposes Name publicly, as it does
        /// Variables, GameObject and ActiveStateName, which are also internal here.
        /// </summary>
        internal string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        internal FsmState ActiveState
        {
            get { return activeState; }
        }

        internal string ActiveStateName
        {
            get { return activeState != null ? activeState.Name : ""; }
        }

        public FsmState PreviousActiveState
        {
            get { return previousActiveState; }
        }

        internal FsmVariables Variables
        {
            get { return variables; }
        }

        internal PlayMakerFSM Owner
        {
            get { return owner; }
        }

        internal GameObject GameObject
        {
            get { return owner != null ? owner.gameObject : null; }
        }

        internal bool Started
        {
            get { return started; }
        }

        internal bool RestartOnEnable
        {
            get { return restartOnEnable; }
            set { restartOnEnable = value; }
        }

        internal string StartState
        {
            get { return startState; }
            set { startState = value ?? ""; }
        }

        /// <summary>
        /// A list, and internal, in this stub; PlayMaker's public Fsm.States is an array of
        /// FsmState.
        /// </summary>
        internal List<FsmState> States
        {
            get { return states; }
        }

        /// <summary>
        /// A list, and internal, in this stub; PlayMaker's public Fsm.GlobalTransitions is an array
        /// of FsmTransition.
        /// </summary>
        internal List<FsmTransition> GlobalTransitions
        {
            get { return globalTransitions; }
        }

        internal FsmState GetState(string stateName)
        {
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i] != null && states[i].Name == stateName)
                    return states[i];
            }
            return null;
        }

        // Makes the actions of every state from their serialized form (once, when the owner wakes up).
        internal void Init(PlayMakerFSM owner)
        {
            this.owner = owner;
            if (initialized)
                return;
            initialized = true;
            foreach (FsmState state in states)
                state.Actions = FsmActionBuilder.Build(this, state);
            foreach (FsmState state in states)
            {
                foreach (FsmStateAction action in state.Actions)
                    action.Awake();
            }
        }

        internal void Start()
        {
            if (started)
                return;
            if (!initialized && owner != null)
                Init(owner);
            FsmState first = GetState(startState);
            if (first == null && states.Count > 0)
                first = states[0];
            if (first == null)
                return;
            started = true;
            previousActiveState = null;
            activeState = null;
            SwitchState(first);
        }

        internal void Stop()
        {
            if (!started)
                return;
            ExitActiveState();
            started = false;
            activeState = null;
            delayedEvents.Clear();
        }

        public void Event(string eventName)
        {
            Event(FsmEvent.GetFsmEvent(eventName));
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || !started || exiting || activeState == null)
                return;
            string target = activeState.TargetOf(fsmEvent.Name);
            if (target == null)
            {
                for (int i = 0; i < globalTransitions.Count && target == null; i++)
                {
                    if (globalTransitions[i] != null && globalTransitions[i].eventName == fsmEvent.Name)
                        target = globalTransitions[i].toState;
                }
            }
            if (target == null)
                return;
            FsmState next = GetState(target);
            if (next == null)
            {
                Debug.LogError(DebugName() + ": event " + fsmEvent.Name + " leads to a missing state " + target);
                return;
            }
            SwitchState(next);
        }

        // Sends an event to where the target says: this state machine, those of a GameObject, or all of them.
        internal void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
                return;
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            PlayMakerFSM[] targets;
            if (eventTarget.target == FsmEventTarget.EventTarget.GameObject)
            {
                GameObject go = GetOwnerDefaultTarget(eventTarget.gameObject);
                targets = go != null ? go.GetComponents<PlayMakerFSM>() : new PlayMakerFSM[0];
            }
            else
            {
                targets = Object.FindObjectsOfType<PlayMakerFSM>();
            }
            string only = eventTarget.fsmName != null ? eventTarget.fsmName.Value : "";
            foreach (PlayMakerFSM fsm in targets)
            {
                if (fsm == null || (eventTarget.excludeSelf != null && eventTarget.excludeSelf.Value && fsm.Fsm == this))
                    continue;
                if (!string.IsNullOrEmpty(only) && fsm.FsmName != only)
                    continue;
                fsm.Fsm.Event(fsmEvent);
            }
        }

        // An event sent after a delay in seconds of game time, unless the state that asked for it is left first.
        public DelayedEvent DelayedEvent(FsmEventTarget eventTarget, FsmEvent fsmEvent, float delay)
        {
            DelayedEvent delayed = new DelayedEvent(this, eventTarget, fsmEvent, delay);
            delayedEvents.Add(delayed);
            return delayed;
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
                return GameObject;
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        internal void Update()
        {
            if (!started)
                return;
            if (delayedEvents.Count > 0)
            {
                foreach (DelayedEvent delayed in delayedEvents.ToArray())
                {
                    if (delayedEvents.Contains(delayed))
                        delayed.Update(Time.deltaTime);
                }
                delayedEvents.RemoveAll(d => d.Sent);
            }
            RunActions(0);
        }

        internal void LateUpdate()
        {
            if (started)
                RunActions(1);
        }

        internal void FixedUpdate()
        {
            if (started)
                RunActions(2);
        }

        private void RunActions(int phase)
        {
            FsmState state = activeState;
            if (state == null)
                return;
            foreach (FsmStateAction action in state.Actions)
            {
                if (activeState != state || !started)
                    return;
                if (!action.Entered || action.Finished)
                    continue;
                if (phase == 0)
                    action.OnUpdate();
                else if (phase == 1)
                    action.OnLateUpdate();
                else
                    action.OnFixedUpdate();
            }
            CheckFinished(state);
        }

        private void CheckFinished(FsmState state)
        {
            if (activeState != state || !started || state.finishedSent || !state.AllActionsFinished())
                return;
            state.finishedSent = true;
            Event(FsmEvent.Finished);
        }

        private void SwitchState(FsmState next)
        {
            if (Time.frameCount != transitionFrame)
            {
                transitionFrame = Time.frameCount;
                transitionCount = 0;
            }
            if (++transitionCount > MaxTransitionsPerFrame)
            {
                Debug.LogError(DebugName() + ": loop count exceeded at state " + next.Name + "; the state machine stops");
                Stop();
                return;
            }
            ExitActiveState();
            previousActiveState = activeState;
            activeState = next;
            next.finishedSent = false;
            foreach (FsmStateAction action in next.Actions)
            {
                if (activeState != next || !started)
                    return;
                action.Enter();
            }
            CheckFinished(next);
        }

        private void ExitActiveState()
        {
            FsmState state = activeState;
            if (state == null)
                return;
            delayedEvents.Clear();
            exiting = true;
            try
            {
                foreach (FsmStateAction action in state.Actions)
                    action.Leave();
            }
            finally
            {
                exiting = false;
            }
        }

        private string DebugName()
        {
            return (GameObject != null ? GameObject.name + " : " : "") + name;
        }
    }
}
