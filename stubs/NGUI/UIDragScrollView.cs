// Stand-in for NGUI: UIDragScrollView (passes a press on a scroll view's item to the scroll view: the one set, else
// the one above the item).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    [System.NonSerialized] private bool mAutoFind = false;

    private void OnEnable()
    {
        FindScrollView();
    }

    private void Start()
    {
        FindScrollView();
    }

    // A scroll view under the item itself is the blank a view leaves for an unset reference: the one above counts.
    private void FindScrollView()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(transform);
        if (scrollView == null || (mAutoFind && sv != scrollView) || IsBlank(scrollView))
        {
            scrollView = sv;
            mAutoFind = true;
        }
    }

    private bool IsBlank(UIScrollView sv)
    {
        return sv != null && sv.transform != transform && sv.transform.IsChildOf(transform);
    }

    private void OnPress(bool pressed)
    {
        if (mAutoFind && scrollView == null)
            FindScrollView();
        if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
            scrollView.Press(pressed);
    }
}
