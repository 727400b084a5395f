// Stand-in for PlayMaker: PlayMakerGlobals (the settings asset "PlayMakerGlobals" under Resources that declares the
// global variables every state machine shares; the code sets them, e.g. "gameManager", "uiManager").
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerGlobals : ScriptableObject
{
    private static PlayMakerGlobals instance;

    [SerializeField]
    private FsmVariables variables = new FsmVariables();

    public static PlayMakerGlobals Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<PlayMakerGlobals>("PlayMakerGlobals");
                if (instance == null)
                    instance = CreateInstance<PlayMakerGlobals>();
            }
            return instance;
        }
    }

    public FsmVariables Variables
    {
        get { return variables; }
    }
}
