// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmGameObject (a GameObject an action reads or writes, or an Fsm
// variable; the reference is serialized, so a copy of the owner points at the copy's objects).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        [SerializeField]
        private GameObject value;

        public FsmGameObject()
        {
        }

        public FsmGameObject(string name) : base(name)
        {
        }

        public GameObject Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal override object RawValue
        {
            get { return value; }
            set
            {
                Component c = value as Component;
                this.value = c != null ? c.gameObject : value as GameObject;
            }
        }

        public static implicit operator FsmGameObject(GameObject value)
        {
            return new FsmGameObject { value = value };
        }
    }
}
