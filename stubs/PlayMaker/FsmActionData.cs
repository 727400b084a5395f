// Stand-in for PlayMaker: the serialized form of an action (PlayMaker keeps an action as its class name and field
// values, and makes the action from them when its state machine starts up). Plain text values, and object
// references kept as references so that a copy of the owner points at the copy's objects.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    internal sealed class FsmActionData
    {
        [SerializeField]
        internal string typeName = "";
        [SerializeField]
        internal List<FsmActionParam> parameters = new List<FsmActionParam>();
    }
}
