// Stand-in for NGUI: UIEventListener (delegates for an object's touch events: Get adds the listener to the object;
// the events NGUI sends it call them).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;

    /// <summary>
    /// Only click, double-click, hover, press and select have delegates in this stub; NGUI's
    /// listener also forwards submit, drag, drop, key, scroll and tooltip.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;

    private bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    private void OnClick()
    {
        if (isColliderEnabled && onClick != null)
            onClick(gameObject);
    }

    private void OnDoubleClick()
    {
        if (isColliderEnabled && onDoubleClick != null)
            onDoubleClick(gameObject);
    }

    private void OnHover(bool isOver)
    {
        if (isColliderEnabled && onHover != null)
            onHover(gameObject, isOver);
    }

    private void OnPress(bool isPressed)
    {
        if (isColliderEnabled && onPress != null)
            onPress(gameObject, isPressed);
    }

    private void OnSelect(bool selected)
    {
        if (isColliderEnabled && onSelect != null)
            onSelect(gameObject, selected);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
