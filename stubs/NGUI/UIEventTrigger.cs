// Stand-in for NGUI: UIEventTrigger (lists of delegates for an object's touch events, run when NGUI sends them,
// with UIEventTrigger.current set).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    /// <summary>
    /// Only press, release, select, deselect, click and double-click lists exist here; NGUI's
    /// trigger also has hover and drag lists.
    /// </summary>
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

    private void Run(List<EventDelegate> list)
    {
        if (current != null)
            return;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    private void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    private void OnSelect(bool selected)
    {
        Run(selected ? onSelect : onDeselect);
    }

    private void OnClick()
    {
        Run(onClick);
    }

    private void OnDoubleClick()
    {
        Run(onDoubleClick);
    }
}
