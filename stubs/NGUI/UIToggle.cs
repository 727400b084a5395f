// Stand-in for NGUI: UIToggle (a checkbox or, with a group, a radio button: a click flips it; turning one of a group
// on turns the others off; its active sprite shows the state; onChange runs with UIToggle.current set).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] private bool mIsActive = true;
    [System.NonSerialized] private bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
                startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted)
                Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            // With no 3D collider this stub gives true; NGUI's UIToggle then looks at a Collider2D
            // instead and gives false when there is none.
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    private void OnEnable()
    {
        if (!list.Contains(this))
            list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    private void Start()
    {
        if (mStarted)
            return;
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    private void OnClick()
    {
        if (enabled && isColliderEnabled && UICamera.currentTouchID != -2)
            value = !value;
    }

    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null)
                activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        // NGUI's UIToggle first asks its validator whether the state may change; this stub has no
        // such check.
        if (mIsActive == state)
            return;
        if (group != 0 && state)
        {
            for (int i = 0, imax = list.size; i < imax; )
            {
                UIToggle cb = list[i];
                if (cb != null && cb != this && cb.group == group)
                    cb.Set(false);
                if (list.size != imax)
                {
                    imax = list.size;
                    i = 0;
                }
                else
                {
                    ++i;
                }
            }
        }
        mIsActive = state;
        if (activeSprite != null)
        {
            if (instantTween || !NGUITools.GetActive(this))
                activeSprite.alpha = mIsActive ? 1f : 0f;
            else
                TweenAlpha.Begin(activeSprite.gameObject, 0.15f, mIsActive ? 1f : 0f);
        }
        if (current == null)
        {
            UIToggle before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}
