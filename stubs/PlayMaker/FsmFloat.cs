// Stand-in for PlayMaker: HutongGames.PlayMaker.FsmFloat (a float an action reads or writes, or an Fsm variable).
using System;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmFloat : NamedVariable
    {
        [SerializeField]
        private float value;

        public FsmFloat()
        {
        }

        public FsmFloat(string name) : base(name)
        {
        }

        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal override object RawValue
        {
            get { return value; }
            set { this.value = Convert.ToSingle(value, CultureInfo.InvariantCulture); }
        }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { value = value };
        }
    }
}
