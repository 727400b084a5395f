// Stand-in for NGUI: UIProgressBar (a bar showing a value from 0 to 1, in steps if it has any: its foreground
// widget is filled or cut to the value along its direction, its thumb placed at the value's end; onChange runs when
// the value changes, with UIProgressBar.current set).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a value clamped to 0..1, rounded to numberOfSteps when there are more than one, by filling
/// or cutting the foreground widget and placing the thumb along the fill direction. It also runs
/// onChange, with current set, at Start and whenever the shown value changes.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
    }

    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public Transform thumb;
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [System.NonSerialized] public OnDragFinished onDragFinished;

    [SerializeField] protected UIWidget mBackgroundWidget;
    [SerializeField] protected UIWidget mForegroundWidget;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.LeftToRight;

    [System.NonSerialized] protected bool mStarted = false;

    public UIWidget foregroundWidget
    {
        get { return mForegroundWidget; }
        set
        {
            if (mForegroundWidget != value)
            {
                mForegroundWidget = value;
                ForceUpdate();
            }
        }
    }

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
                return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue != val)
            {
                float before = this.value;
                mValue = val;
                // This stub runs onChange and ForceUpdate even before Start has set mStarted. NGUI
                // waits until the bar has started before doing either.
                if (before != this.value)
                {
                    ForceUpdate();
                    if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
                    {
                        current = this;
                        try
                        {
                            EventDelegate.Execute(onChange);
                        }
                        finally
                        {
                            current = null;
                        }
                    }
                }
            }
        }
    }

    protected bool isHorizontal
    {
        get { return mFillDirection == FillDirection.LeftToRight || mFillDirection == FillDirection.RightToLeft; }
    }

    protected bool isInverted
    {
        get { return mFillDirection == FillDirection.RightToLeft || mFillDirection == FillDirection.TopToBottom; }
    }

    protected void Start()
    {
        mStarted = true;
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
        ForceUpdate();
    }

    // The foreground shows the value: a filled sprite by its fill amount, any other widget by its draw region.
    public virtual void ForceUpdate()
    {
        float v = value;
        if (mForegroundWidget != null)
        {
            UIBasicSprite sprite = mForegroundWidget as UIBasicSprite;
            if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
            {
                if (isHorizontal)
                {
                    if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
                        sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                }
                else if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
                {
                    sprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
                }
                sprite.invert = isInverted;
                sprite.fillAmount = v;
            }
            else if (isHorizontal)
            {
                mForegroundWidget.drawRegion = isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
                mForegroundWidget.enabled = v > 0.001f;
            }
            else
            {
                mForegroundWidget.drawRegion = isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
                mForegroundWidget.enabled = v > 0.001f;
            }
        }
        if (thumb != null && (mForegroundWidget != null || mBackgroundWidget != null))
        {
            UIWidget w = mBackgroundWidget != null ? mBackgroundWidget : mForegroundWidget;
            Vector3[] corners = w.worldCorners;
            Vector3 from;
            Vector3 to;
            if (isHorizontal)
            {
                from = Vector3.Lerp(corners[0], corners[1], 0.5f);
                to = Vector3.Lerp(corners[2], corners[3], 0.5f);
            }
            else
            {
                from = Vector3.Lerp(corners[0], corners[3], 0.5f);
                to = Vector3.Lerp(corners[1], corners[2], 0.5f);
            }
            thumb.position = isInverted ? Vector3.Lerp(to, from, v) : Vector3.Lerp(from, to, v);
        }
    }
}
