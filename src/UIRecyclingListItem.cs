using UnityEngine;

/// <summary>
/// UIRecyclingListItem wrapper class that contains index and object model for each recycling list item
/// </summary>


public class UIRecyclingListItem
{
    public UIRecyclingListItem()
    {
        index = -1;
        target = null;
    }

    public int index
    {
        get;
        set;
    }
    public GameObject target
    {
        get;
        set;
    }
    public object script
    {
        get;
        set;
    }

    public T GetComponent<T>()
    {
        if (script == null)
            script = target.GetComponent(typeof(T));

        return (T)script;
    }
}
