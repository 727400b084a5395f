// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmInt (an int an action reads or writes, or an Fsm variable).
using System;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmInt : NamedVariable
    {
        [SerializeField]
        private int value;

        public FsmInt()
        {
        }

        public FsmInt(string name) : base(name)
        {
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal override object RawValue
        {
            get { return value; }
            set { this.value = Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { value = value };
        }
    }
}
