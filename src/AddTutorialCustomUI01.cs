/*
 * Init registers this widget with the out-game tutorial manager and records its NGUI depth.
 * Tutorials can then raise the depth with SetDepth and restore it with ResetDepth. Init must run
 * before either call, and without a UIWidget both calls do nothing.
 */
using UnityEngine;

public class AddTutorialCustomUI01 : MonoBehaviour
{

    private UIWidget _widget;
    public int defaultDepth = 0;
    // Use this for initialization
    public void Init()
    {
        MonoSingleton<OutGameTutorialManager>.instance._custom01_0 = this;

        _widget = this.gameObject.GetComponent<UIWidget>();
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
