// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmTransition (an event and the state it leads to, from one state or,
// as a global transition, from any state).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    internal sealed class FsmTransition
    {
        [SerializeField]
        internal string eventName = "";
        [SerializeField]
        internal string toState = "";
    }
}
