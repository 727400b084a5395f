// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmVector3 (a Vector3 an action reads or writes, or an Fsm variable).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmVector3 : NamedVariable
    {
        [SerializeField]
        private Vector3 value;

        public FsmVector3()
        {
        }

        public FsmVector3(string name) : base(name)
        {
        }

        public Vector3 Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal override object RawValue
        {
            get { return value; }
            set { this.value = (Vector3)value; }
        }

        public static implicit operator FsmVector3(Vector3 value)
        {
            return new FsmVector3 { value = value };
        }
    }
}
