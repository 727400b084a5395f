// Stand-in for NGUI: UIButtonColor (a button's colour states: the target widget tweens to the hover, pressed or
// disabled colour as the touch says, and back to its own colour).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [System.NonSerialized] protected Color mDefaultColor;
    [System.NonSerialized] protected bool mInitDone = false;
    [System.NonSerialized] protected UIWidget mWidget;
    [System.NonSerialized] protected State mState = State.Normal;

    public Color defaultColor
    {
        get
        {
            if (!mInitDone)
                OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone)
                OnInit();
            mDefaultColor = value;
            if (mState == State.Normal)
                UpdateColor(true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null)
            tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null)
            mDefaultColor = mWidget.color;
    }

    protected virtual void Awake()
    {
        if (!mInitDone)
            OnInit();
    }

    protected virtual void OnEnable()
    {
        if (mInitDone)
            OnHover(UICamera.IsHighlighted(gameObject));
        if (UICamera.currentTouch != null)
        {
            if (UICamera.currentTouch.pressed == gameObject)
                OnPress(true);
            else if (UICamera.currentTouch.current == gameObject)
                OnHover(true);
        }
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null)
        {
            SetState(State.Normal, true);
            TweenColor tc = tweenTarget.GetComponent<TweenColor>();
            if (tc != null)
            {
                tc.value = mDefaultColor;
                tc.enabled = false;
            }
        }
    }

    /// <summary>
    /// This stub has no OnDragOver or OnDragOut handlers, which in NGUI's UIButtonColor switch the
    /// button to pressed or back to normal while a drag passes over it.
    /// </summary>
    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            if (!mInitDone)
                OnInit();
            if (tweenTarget != null)
                SetState(isOver ? State.Hover : State.Normal, false);
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled && UICamera.currentTouch != null)
        {
            if (!mInitDone)
                OnInit();
            if (tweenTarget != null)
            {
                if (isPressed)
                    SetState(State.Pressed, false);
                else if (UICamera.currentTouch.current == gameObject && UICamera.currentScheme == UICamera.ControlScheme.Controller)
                    SetState(State.Hover, false);
                else
                    SetState(State.Normal, false);
            }
        }
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
            OnInit();
        if (mState != state)
        {
            mState = state;
            UpdateColor(instant);
        }
    }

    protected Color GetColor(State state)
    {
        switch (state)
        {
            case State.Hover:
                return hover;
            case State.Pressed:
                return pressed;
            case State.Disabled:
                return disabledColor;
            default:
                return mDefaultColor;
        }
    }

    public void UpdateColor(bool instant)
    {
        // A target with no widget keeps its colour here, while NGUI's UIButtonColor also tints a
        // target that only has a renderer, through its material.
        if (mWidget == null || tweenTarget == null)
            return;
        TweenColor tc = TweenColor.Begin(tweenTarget, duration, GetColor(mState));
        if (instant && tc != null)
        {
            tc.value = tc.to;
            tc.enabled = false;
        }
    }
}
