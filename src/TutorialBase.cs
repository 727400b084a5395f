/*
 * Caches the PlayMakerFSM that RequireComponent guarantees on the same object and lets callers
 * send it events, read its active state name, and set its named string, int and bool variables.
 * OnEnter, OnExit and OnUpdate are empty hooks for subclasses.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[RequireComponent(typeof(PlayMakerFSM))]
public class TutorialBase : MonoBehaviour
{
    protected PlayMakerFSM _fsm;

    void Awake()
    {
        _fsm = GetComponent<PlayMakerFSM>();
    }

    public virtual void OnEnter()
    {

    }

    public virtual void OnExit()
    {

    }

    public virtual void OnUpdate()
    {

    }

    public void SendEvent(string eventName)
    {
        if (_fsm != null)
        {
            _fsm.SendEvent(eventName);
        }
    }

    public string stateName
    {
        get
        {
            if(_fsm != null)
            {
                return _fsm.ActiveStateName;
            }
            return string.Empty;
        }
    }

    public void SetStringValue(string name, string value)
    {
        if (string.IsNullOrEmpty(name) == true)
        {
            return;
        }
        // Unlike SendEvent and stateName, the setters use _fsm without a check, so they need Awake
        // to have run.
        _fsm.FsmVariables.GetFsmString(name).Value = value;
    }

    public void SetIntValue(string name, int value)
    {
        var i = _fsm.FsmVariables.GetFsmInt(name);
        if (i == null)
        {
            return;
        }
        i.Value = value;
    }

    public void SetBoolValue(string name, bool value)
    {
        var i = _fsm.FsmVariables.GetFsmBool(name);
        if (i == null)
        {
            return;
        }
        i.Value = value;
    }
}
