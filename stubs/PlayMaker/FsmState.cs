// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmState (a state: its actions in order and its transitions).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmState
    {
        [SerializeField]
        private string name = "";
        [SerializeField]
        private List<FsmActionData> actionData = new List<FsmActionData>();
        [SerializeField]
        private List<FsmTransition> transitions = new List<FsmTransition>();

        [NonSerialized]
        private FsmStateAction[] actions = new FsmStateAction[0];
        [NonSerialized]
        internal bool finishedSent;

        internal FsmState()
        {
        }

        internal FsmState(string name)
        {
            this.name = name ?? "";
        }

        public string Name
        {
            get { return name; }
        }

        internal List<FsmActionData> ActionData
        {
            get { return actionData; }
        }

        internal List<FsmTransition> Transitions
        {
            get { return transitions; }
        }

        internal FsmStateAction[] Actions
        {
            get { return actions; }
            set { actions = value ?? new FsmStateAction[0]; }
        }

        internal string TargetOf(string eventName)
        {
            for (int i = 0; i < transitions.Count; i++)
            {
                if (transitions[i] != null && transitions[i].eventName == eventName)
                    return transitions[i].toState;
            }
            return null;
        }

        internal bool AllActionsFinished()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                if (!actions[i].Finished)
                    return false;
            }
            return true;
        }
    }
}
