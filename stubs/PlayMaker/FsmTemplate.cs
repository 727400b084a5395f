// Stand-in for PlayMaker: FsmTemplate (a state machine kept as an asset to be shared by PlayMakerFSMs; the project
// only holds a reference to one).
using UnityEngine;

public class FsmTemplate : ScriptableObject
{
}
