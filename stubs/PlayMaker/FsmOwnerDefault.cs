// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmOwnerDefault (an action's target GameObject: the owner of the state
// machine by default, or a given one; Fsm.GetOwnerDefaultTarget reads it).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmOwnerDefault
    {
        [SerializeField]
        private OwnerDefaultOption ownerOption;
        [SerializeField]
        private FsmGameObject gameObject = new FsmGameObject();

        internal OwnerDefaultOption OwnerOption
        {
            get { return ownerOption; }
            set { ownerOption = value; }
        }

        internal FsmGameObject GameObject
        {
            get { return gameObject; }
            set { gameObject = value; }
        }
    }
}
