using UnityEngine;

/// <summary>
/// Attaching this script to a child of a scroll view will make it so the scroll view will get dragged instead.
/// Note that unlike 'UIDragScrollView', the collider used for interaction must be on the parent object.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Recycling Drag Scroll View")]
public class UIRecyclingDragScrollView : MonoBehaviour
{
    /// <summary>
    /// Reference to the scroll panel which will be dragged by the script.
    /// </summary>

    public UIRecyclingScrollView scrollView;

    /// <summary>
    /// Reference to the scroll view that should be dragged instead.
    /// </summary>

    [HideInInspector][SerializeField] private UIRecyclingScrollView draggablePanel;

    Transform mTrans;
    UIRecyclingScrollView mScroll;
    bool mAutoFind = false;

    void OnEnable()
    {
        mTrans = transform;

        if (scrollView == null && draggablePanel != null)
        {
            scrollView = draggablePanel;
            draggablePanel = null;
        }

        if (mAutoFind || mScroll == null) FindScrollView();
    }

    void FindScrollView()
    {
        // Automatically find the scroll view
        UIRecyclingScrollView sv = NGUITools.FindInParents<UIRecyclingScrollView>(mTrans);

        if (scrollView == null)
        {
            scrollView = sv;
            mAutoFind = true;
        }
        else if (scrollView == sv)
        {
            mAutoFind = true;
        }
        mScroll = scrollView;
    }

    void Start() { FindScrollView(); }

    /// <summary>
    /// Pass the press state on to the scroll view.
    /// </summary>

    void OnPress(bool pressed)
    {
        if (mAutoFind && mScroll != scrollView)
        {
            mScroll = scrollView;
            mAutoFind = false;
        }
        if (scrollView && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);

            if (!pressed && mAutoFind)
            {
                scrollView = NGUITools.FindInParents<UIRecyclingScrollView>(mTrans);
                mScroll = scrollView;
            }
        }
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Drag();
        }
    }

    /// <summary>
    /// If the object should support the scroll wheel, do it.
    /// </summary>

    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
    }
}
