// Stand-in for NGUI: UIScrollView (a clipped panel whose content scrolls: moving it moves the panel's transform and
// shifts its clip offset back, so the clipped area stays put while the content goes by; the content's bounds,
// whether it can and should move, reset to its start, keeping the content within the area (at once or by a
// spring), drag amounts and the scroll bars that show them; a press and release from UIDragScrollView; a drag moves
// the content with the touch, a scroll-wheel notch by scrollWheelFactor of the clipped area).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public float momentumAmount = 35f;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public float scrollWheelFactor = 0.25f;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    [System.NonSerialized] public OnDragNotification onDragFinished;

    [System.NonSerialized] protected Transform mTrans;
    [System.NonSerialized] protected UIPanel mPanel;
    [System.NonSerialized] protected Vector3 mMomentum = Vector3.zero;
    [System.NonSerialized] protected bool mPressed = false;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool isPressed
    {
        get { return mPressed; }
    }

    public Vector3 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; }
    }

    // The content's bounds in the scroll view's space.
    public virtual Bounds bounds
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
        }
    }

    public bool canMoveHorizontally
    {
        get
        {
            return movement == Movement.Horizontal || movement == Movement.Unrestricted
                || (movement == Movement.Custom && customMovement.x != 0f);
        }
    }

    public bool canMoveVertically
    {
        get
        {
            return movement == Movement.Vertical || movement == Movement.Unrestricted
                || (movement == Movement.Custom && customMovement.y != 0f);
        }
    }

    // Whether the content is wider than the clipped area.
    public virtual bool shouldMoveHorizontally
    {
        get
        {
            UIPanel p = panel;
            if (p == null)
                return false;
            float size = bounds.size.x;
            if (p.clipping == UIDrawCall.Clipping.SoftClip)
                size += p.clipSoftness.x * 2f;
            return Mathf.RoundToInt(size - p.width) > 0;
        }
    }

    public virtual bool shouldMoveVertically
    {
        get
        {
            UIPanel p = panel;
            if (p == null)
                return false;
            float size = bounds.size.y;
            if (p.clipping == UIDrawCall.Clipping.SoftClip)
                size += p.clipSoftness.y * 2f;
            return Mathf.RoundToInt(size - p.height) > 0;
        }
    }

    protected virtual void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
        if (mPanel != null && mPanel.clipping == UIDrawCall.Clipping.None)
            mPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
    }

    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    // Moves the content back within the clipped area (by a spring unless instant); true if it had to move.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null)
            return false;
        if (mTrans == null)
            mTrans = transform;
        Bounds b = bounds;
        Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal)
            constraint.x = 0f;
        if (!vertical)
            constraint.y = 0f;
        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                Vector3 pos = mTrans.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(p.gameObject, pos, 8f);
            }
            else
            {
                MoveRelative(constraint);
                if (Mathf.Abs(constraint.x) > 0.01f)
                    mMomentum.x = 0f;
                if (Mathf.Abs(constraint.y) > 0.01f)
                    mMomentum.y = 0f;
                if (Mathf.Abs(constraint.z) > 0.01f)
                    mMomentum.z = 0f;
            }
            return true;
        }
        return false;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
            sp.enabled = false;
    }

    // The scroll bars show where the clipped area is over the content.
    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        UIPanel p = panel;
        if (p == null || (horizontalScrollBar == null && verticalScrollBar == null))
            return;
        Bounds b = bounds;
        Vector2 bmin = b.min;
        Vector2 bmax = b.max;
        Vector4 clip = p.finalClipRegion;
        if (horizontalScrollBar != null && bmax.x > bmin.x)
        {
            float halfViewSize = Mathf.Round((((int)Mathf.Round(clip.z)) & ~1) * 0.5f);
            if (p.clipping == UIDrawCall.Clipping.SoftClip)
                halfViewSize -= p.clipSoftness.x;
            float contentSize = bmax.x - bmin.x;
            float viewSize = halfViewSize * 2f;
            float contentMin = clip.x - halfViewSize - bmin.x;
            float contentMax = bmax.x - (clip.x + halfViewSize);
            UpdateScrollbar(horizontalScrollBar, contentMin, contentMax, contentSize, viewSize, false);
        }
        if (verticalScrollBar != null && bmax.y > bmin.y)
        {
            float halfViewSize = Mathf.Round((((int)Mathf.Round(clip.w)) & ~1) * 0.5f);
            if (p.clipping == UIDrawCall.Clipping.SoftClip)
                halfViewSize -= p.clipSoftness.y;
            float contentSize = bmax.y - bmin.y;
            float viewSize = halfViewSize * 2f;
            float contentMin = clip.y - halfViewSize - bmin.y;
            float contentMax = bmax.y - (clip.y + halfViewSize);
            UpdateScrollbar(verticalScrollBar, contentMin, contentMax, contentSize, viewSize, true);
        }
    }

    private static void UpdateScrollbar(UIProgressBar slider, float contentMin, float contentMax, float contentSize, float viewSize, bool inverted)
    {
        float contentPadding;
        if (viewSize < contentSize)
        {
            contentMin = Mathf.Clamp01(contentMin / contentSize);
            contentMax = Mathf.Clamp01(contentMax / contentSize);
        }
        else
        {
            contentMin = Mathf.Clamp01(-contentMin / contentSize);
            contentMax = Mathf.Clamp01(-contentMax / contentSize);
        }
        contentPadding = contentMin + contentMax;
        slider.value = inverted ? (contentPadding > 0.001f ? 1f - contentMin / contentPadding : 0f)
            : (contentPadding > 0.001f ? contentMin / contentPadding : 1f);
    }

    // Scrolls so that the clipped area shows the content at x, y (0..1 each; y from the top).
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null)
            return;
        if (mTrans == null)
            mTrans = transform;
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y)
            return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x;
            right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y;
            top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = mTrans.localPosition;
            if (canMoveHorizontally)
                pos.x += clip.x - ox;
            if (canMoveVertically)
                pos.y += clip.y - oy;
            mTrans.localPosition = pos;
        }
        if (canMoveHorizontally)
            clip.x = ox;
        if (canMoveVertically)
            clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars)
            UpdateScrollbars(false);
    }

    // Back to the start: the content's pivot corner at the clipped area's.
    public void ResetPosition()
    {
        if (NGUITools.GetActive(this))
        {
            Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
            SetDragAmount(pv.x, 1f - pv.y, false);
            SetDragAmount(pv.x, 1f - pv.y, true);
        }
    }

    // Moves the content by an amount in the scroll view's space; the clip offset moves back by as much.
    public virtual void MoveRelative(Vector3 relative)
    {
        if (mTrans == null)
            mTrans = transform;
        mTrans.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
        UpdateScrollbars(false);
    }

    // A press on the content (from UIDragScrollView): the release keeps the content within the clipped area.
    public void Press(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
            return;
        if (pressed)
        {
            mMomentum = Vector3.zero;
            DisableSpring();
            mPressed = true;
        }
        else if (mPressed)
        {
            mPressed = false;
            UIPanel p = panel;
            if (restrictWithinPanel && p != null && p.clipping != UIDrawCall.Clipping.None)
                RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
        }
    }

    // A drag of the pressed content (from UIDragScrollView): the content follows the touch's move along the axes it
    // can move on.
    public void Drag()
    {
        if (!enabled || !mPressed || !NGUITools.GetActive(gameObject) || UICamera.currentTouch == null)
            return;
        Vector2 d = UICamera.currentTouch.delta;
        Vector3 offset = Vector3.zero;
        if (movement == Movement.Custom)
            offset = new Vector3(d.x * customMovement.x, d.y * customMovement.y, 0f);
        else
            offset = new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f);
        if (offset.sqrMagnitude < 0.0001f)
            return;
        DisableSpring();
        MoveRelative(offset);
    }

    // A scroll-wheel turn over the content: each notch moves it by scrollWheelFactor of the clipped area (up shows
    // what is above), kept within the area.
    public void Scroll(float delta)
    {
        UIPanel p = panel;
        if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f || p == null)
            return;
        DisableSpring();
        float step = delta * scrollWheelFactor;
        Vector3 offset = new Vector3(canMoveHorizontally ? step * p.width : 0f, canMoveVertically ? -step * p.height : 0f, 0f);
        MoveRelative(offset);
        if (restrictWithinPanel && p.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }
}
