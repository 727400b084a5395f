// Stand-in for PlayMaker: PlayMakerFSM (the component that runs a state machine on its GameObject: set up when it
// wakes, started at Start, run each frame; disabled, it stops, and it starts again from its start state when enabled
// (restartOnEnable). Its graph is read from the view that holds it (see FsmGraphReader) and kept in serialized
// fields, so a copy made by Instantiate runs its own).
using System.Xml.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.StandIn;

public class PlayMakerFSM : MonoBehaviour, IViewReader
{
    [SerializeField]
    private Fsm fsm = new Fsm();

    private bool startedOnce;

    public Fsm Fsm
    {
        get { return fsm; }
    }

    public string FsmName
    {
        get { return fsm.Name; }
    }

    public FsmVariables FsmVariables
    {
        get { return fsm.Variables; }
    }

    public string ActiveStateName
    {
        get { return fsm.ActiveStateName; }
    }

    public void SendEvent(string eventName)
    {
        fsm.Event(eventName);
    }

    public void ReadView(XElement element, ViewContext context)
    {
        FsmGraphReader.Read(fsm, element, context);
    }

    private void Awake()
    {
        fsm.Init(this);
    }

    private void Start()
    {
        startedOnce = true;
        fsm.Init(this);
        fsm.Start();
    }

    private void OnEnable()
    {
        if (startedOnce)
            fsm.Start();
    }

    private void OnDisable()
    {
        if (fsm.RestartOnEnable)
            fsm.Stop();
    }

    private void Update()
    {
        fsm.Update();
    }

    private void LateUpdate()
    {
        fsm.LateUpdate();
    }

    private void FixedUpdate()
    {
        fsm.FixedUpdate();
    }
}
