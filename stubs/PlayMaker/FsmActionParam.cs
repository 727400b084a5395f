// Stand-in for PlayMaker: one field value of a serialized action (see FsmActionData): its text, or the object it
// references, or for an array field the items' texts and references.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    [Serializable]
    internal sealed class FsmActionParam
    {
        [SerializeField]
        internal string field = "";
        [SerializeField]
        internal string text = "";
        [SerializeField]
        internal Object reference;
        [SerializeField]
        internal bool isArray;
        [SerializeField]
        internal List<string> itemTexts = new List<string>();
        [SerializeField]
        internal List<Object> itemReferences = new List<Object>();
    }
}
