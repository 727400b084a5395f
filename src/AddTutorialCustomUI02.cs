/*
 * Works like the widget variant but for a UIPanel. Init registers it with the out-game tutorial
 * manager and records the panel depth, which ResetDepth restores after SetDepth has changed it.
 * Without a UIPanel both calls do nothing.
 */
using UnityEngine;

public class AddTutorialCustomUI02 : MonoBehaviour
{

    private UIPanel _widget;
    public int defaultDepth = 0;

    // Use this for initialization
    public void Init()
    {
        MonoSingleton<OutGameTutorialManager>.instance._custom01_1 = this;

        _widget = this.gameObject.GetComponent<UIPanel>();
        if (_widget != null)
        {
            defaultDepth = _widget.depth;
        }
    }

    public void ResetDepth()
    {
        if (_widget != null)
        {
            _widget.depth = defaultDepth;
        }
    }

    public void SetDepth(int depth)
    {
        if (_widget != null)
        {
            _widget.depth = depth;
        }
    }
}
