/*
 * Registers this object under its GameObject name with the intro tutorial manager, which looks
 * positions up by that name and calls ResetDepth on all of them in DetachUI. The depth it handles
 * is that of the UIWidget on the button's tween target, recorded on wake.
 */
using UnityEngine;

public class AddTutorialUIPosition : MonoBehaviour
{
    private UIWidget _widget;
    public int defaultDepth = 0;
    void Awake()
    {
        // The manager keeps one object a name: the latest registered (a panel built again replaces the old one's).
        MonoSingleton<IntroTutorialManager>.instance.AddTutorialUIPosition(gameObject.name, this);

        UIButton button = gameObject.GetComponent<UIButton>();
        if (button != null)
        {
            _widget = button.tweenTarget.GetComponent<UIWidget>();
        }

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
