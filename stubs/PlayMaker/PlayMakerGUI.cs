// Stand-in for PlayMaker: PlayMakerGUI (the component that draws the active state's name over each state machine's
// owner while debugging; nothing is drawn here, the switch and the instance are kept).
using UnityEngine;

public class PlayMakerGUI : MonoBehaviour
{
    private static PlayMakerGUI instance;
    private static bool enableStateLabels = true;

    public static PlayMakerGUI Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<PlayMakerGUI>();
            return instance;
        }
    }

    public static bool EnableStateLabels
    {
        get { return enableStateLabels; }
        set { enableStateLabels = value; }
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
