// Stand-in for PlayMaker: HutongGames.PlayMaker.NamedVariable (what every Fsm variable shares: its name, and whether
// an action's field is bound to a variable or left as "None").
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class NamedVariable
    {
        [SerializeField]
        private string name = "";
        [SerializeField]
        private bool useVariable;

        protected NamedVariable()
        {
        }

        protected NamedVariable(string name)
        {
            this.name = name ?? "";
            useVariable = !string.IsNullOrEmpty(name);
        }

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        public bool UseVariable
        {
            get { return useVariable; }
            set { useVariable = value; }
        }

        // A field set to use a variable but bound to none: the action treats it as not given.
        public bool IsNone
        {
            get { return useVariable && string.IsNullOrEmpty(name); }
        }

        // The value as an object, for the graph reader and for variables bound by name.
        internal abstract object RawValue { get; set; }
    }
}
