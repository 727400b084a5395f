// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmBool (a bool an action reads or writes, or an Fsm variable).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmBool : NamedVariable
    {
        [SerializeField]
        private bool value;

        public FsmBool()
        {
        }

        public FsmBool(string name) : base(name)
        {
        }

        public bool Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal override object RawValue
        {
            get { return value; }
            set { this.value = (bool)value; }
        }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { value = value };
        }
    }
}
