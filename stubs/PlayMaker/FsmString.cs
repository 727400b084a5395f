// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmString (a string an action reads or writes, or an Fsm variable).
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmString : NamedVariable
    {
        [SerializeField]
        private string value = "";

        public FsmString()
        {
        }

        public FsmString(string name) : base(name)
        {
        }

        public string Value
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        internal override object RawValue
        {
            get { return value; }
            set { this.value = value as string ?? ""; }
        }

        public static implicit operator FsmString(string value)
        {
            return new FsmString { value = value ?? "" };
        }
    }
}
