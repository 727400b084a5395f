// Stand-in for NGUI: UIButton (a button: its onClick delegates run on a click while it is enabled, with
// UIButton.current set; disabling it turns off its collider and shows the disabled colour). A button with no
// collider counts as one whose collider is on.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public override bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled != value)
            {
                Collider col = GetComponent<Collider>();
                if (col != null)
                {
                    col.enabled = value;
                    enabled = true;
                }
                else
                {
                    enabled = value;
                }
                SetState(value ? State.Normal : State.Disabled, false);
            }
        }
    }

    protected override void OnEnable()
    {
        if (isEnabled)
        {
            base.OnEnable();
        }
        else
        {
            SetState(State.Disabled, true);
        }
    }

    protected override void OnHover(bool isOver)
    {
        if (isEnabled)
            base.OnHover(isOver);
    }

    protected override void OnPress(bool isPressed)
    {
        if (isEnabled)
            base.OnPress(isPressed);
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}
