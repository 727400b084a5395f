// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmStateAction (an action of a state: Reset gives its defaults, Awake
// runs once when its state machine starts up, OnEnter when its state is entered, OnUpdate/OnLateUpdate/OnFixedUpdate
// each frame until it calls Finish, OnExit when the state is left; FINISHED is sent once every action has finished).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        private Fsm fsm;
        private FsmState state;
        private bool finished;
        private bool entered;

        public Fsm Fsm
        {
            get { return fsm; }
        }

        internal FsmState State
        {
            get { return state; }
        }

        internal bool Finished
        {
            get { return finished; }
        }

        internal bool Entered
        {
            get { return entered; }
        }

        internal void Init(Fsm fsm, FsmState state)
        {
            this.fsm = fsm;
            this.state = state;
        }

        internal void Enter()
        {
            finished = false;
            entered = true;
            OnEnter();
        }

        internal void Leave()
        {
            bool wasEntered = entered;
            entered = false;
            if (wasEntered)
                OnExit();
        }

        public virtual void Reset()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        // What the editor shows as a setup error of the action; null when there is none.
        public virtual string ErrorCheck()
        {
            return null;
        }

        public void Finish()
        {
            finished = true;
        }

        public void LogWarning(string text)
        {
            Debug.LogWarning((fsm != null ? fsm.Name + " : " + (state != null ? state.Name : "") + " : " : "") + GetType().Name + " : " + text);
        }
    }
}
