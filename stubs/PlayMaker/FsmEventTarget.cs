// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmEventTarget (where an event goes: this state machine, the state
// machines of a GameObject (one by name, or all), or every state machine).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmEventTarget
    {
        internal enum EventTarget
        {
            Self,
            GameObject,
            BroadcastAll
        }

        [SerializeField]
        internal EventTarget target;
        [SerializeField]
        internal FsmOwnerDefault gameObject = new FsmOwnerDefault();
        [SerializeField]
        internal FsmString fsmName = new FsmString();
        [SerializeField]
        internal FsmBool excludeSelf = new FsmBool();
    }
}
