// Stand-in for NGUI: UIPopupList (a drop-down list: its items and the data that goes with each, the item chosen and
// its data; onChange runs when the choice changes, with UIPopupList.current set; with none chosen, Start chooses the
// first item).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
                return;
            mValue = value;
            if (mValue == null)
                return;
            TriggerCallbacks();
        }
    }

    // The data of the item chosen.
    public object data
    {
        get
        {
            int index = items.IndexOf(mValue);
            return index > -1 && index < itemData.Count ? itemData[index] : null;
        }
    }

    protected void TriggerCallbacks()
    {
        if (current != this)
        {
            UIPopupList old = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = old;
            }
        }
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(mValue) && items.Count > 0)
            value = items[0];
    }

    public void Clear()
    {
        items.Clear();
        itemData.Clear();
    }

    public void AddItem(string text)
    {
        items.Add(text);
        itemData.Add(null);
    }

    public void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }
}
