/*
 * Popup with a row of tabs, each pairing an optional button with a panel. OnCreate clamps the
 * inspector's default tab and opens it. SetTab leaves the current panel, activates the chosen one,
 * and unchecks and hides the others. OnClose passes OnClose on to the open panel. curTabIdx starts
 * at -1, meaning no tab is open yet.
 */
using UnityEngine;

[System.Serializable]
public class TabMenu
{
    // UI
    [SerializeField] private string _tabName;

    [SerializeField] private UITabButton _tabButton;

    [SerializeField] private UITabActivity _tabPanel;

    [SerializeField] private UILabel _tabNameLabel;
    [SerializeField] private string _tabOnStringColorID;
    [SerializeField] private string _tabOffStringColorID;
    [SerializeField] private string _tabNameStringID;

    // property

    public bool TabChecked
    {
        get
        {
            if (_tabButton == null) return false;
            return _tabButton.isChecked;
        }
        set
        {
            // Checking a tab also switches its label between the on and off colour strings; if no
            // colour id is set, the plain tab name is used.
            if (_tabButton != null) _tabButton.isChecked = value;

            if(_tabNameLabel != null)
            {
                string colorID = (value) ? _tabOnStringColorID : _tabOffStringColorID;
                if(string.IsNullOrEmpty(colorID))
                    _tabNameLabel.text = Marlboro.StringTable.StringTable.Instance.GetItem(_tabNameStringID);
                else
                    _tabNameLabel.text = Marlboro.StringTable.StringTable.Instance.Format(colorID, Marlboro.StringTable.StringTable.Instance.GetItem(_tabNameStringID));
            
            }
        }
    }
    /// <summary>
    /// A tab counts as linked only when it has a button.
    /// </summary>
    public bool IsTabLinked
    {
        get
        {
            if (_tabButton == null) return false;
            return true;
        }
    }
    public UITabActivity TabPanel { get { return _tabPanel; } }
    
}

public class UITabPopupActivity : UIPopupActivity
{
    #region UI
    [SerializeField] protected TabMenu[] _tabs;

    [SerializeField] private int _defaultTab = 0;

    protected int curTabIdx = -1;
    #endregion

    #region property

    protected TabMenu currentTab
    {
        get
        {
            return _tabs[curTabIdx];
        }
    }

    protected int DefaultTab
    {
        get
        {
            return _defaultTab;
        }
        set
        {
            _defaultTab = value;
        }
    }

    protected int tabCount
    {
        get
        {
            return _tabs != null ? _tabs.Length : 0;
        }
    }

    #endregion

    public override void OnCreate(Intent it)
    {
        // safe code : tab fail ok
        if ((_tabs.Length - 1) < _defaultTab) _defaultTab = 0;

        // tab fail ok
        if(DefaultTab < -1)
        {
            // A default below -1 hides every panel and opens no tab.
            foreach (var item in _tabs)
            {
                if (item.TabPanel == null) continue;

                item.TabPanel.gameObject.SetActive(false);
            }

            return;
        }

        // A default of -1 opens nothing, because SetTab returns at once when curTabIdx is already
        // -1.
        SetTab(DefaultTab, null);
    }

    public override void OnClose()
    {
        // tab fail ok
        if (curTabIdx < 0 || currentTab == null || currentTab.TabPanel == null) return;

        // Reached only after the index check, since currentTab would otherwise index the array
        // with -1.
        currentTab.TabPanel.SendMessage("OnClose");
    }

    public virtual void SetTab(int index,Intent it = null)
    {
        // Selecting the tab that is already open does nothing, so its panel is not entered a
        // second time.
        if (curTabIdx == index) return;

        if(curTabIdx >= 0)
        {
            // The old panel is told it is being left before it is hidden and its parcel is
            // cleared.
            _tabs[curTabIdx].TabPanel.OnLeavePanel();
            _tabs[curTabIdx].TabPanel.gameObject.SetActive(false);
            _tabs[curTabIdx].TabPanel.SetParcel(null);
        }
        

        for (int i = 0; i < _tabs.Length; i++)
        {
            if(i == index)
            {
                curTabIdx = i;
                if (_tabs[i].IsTabLinked) _tabs[i].TabChecked = true;

                _tabs[i].TabPanel.gameObject.SetActive(true);
                // The parcel is set before OnEnterPanel so the panel can read the intent when it
                // is entered.
                _tabs[i].TabPanel.SetParcel(it);
                _tabs[i].TabPanel.OnEnterPanel();
            }
            else
            {
                // Tabs without a button are neither unchecked nor hidden here.
                if(_tabs[i].IsTabLinked)
                {
                    _tabs[i].TabChecked = false;
                    _tabs[i].TabPanel.gameObject.SetActive(false);
                }
            }

        }
    }
}
