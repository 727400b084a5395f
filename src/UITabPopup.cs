/*
 * A popup that shows one of several tab panels at a time. OnCreate clamps the default tab, lets a
 * subclass pick the shared root popup, hands it to every panel and opens the default tab. SetTab
 * activates the chosen panel and sends it OnEnterPanel with the last received Intent. Every other
 * panel gets OnLeavePanel and is hidden.
 */
using UnityEngine;


// 일반적인 팝업은 버튼 인풋에서 액션 호출식으로 뮤테이터가 실행됨.
// 상점, 성좌, 트레이닝, 제작 등 공통의 팔레트 인터페이스를 갖는 팝업에서만 사용하길 바란다.
public class UITabPopup : UIPopupActivity
{
    [System.Serializable]
    protected class TabMenu
    {
        [SerializeField] private string _tabName;
        [SerializeField] private UITabButton _tabButton;
        [SerializeField] private UITabPanel _tabPanel;
        public UITabButton TabButton { get { return _tabButton; } }
        public UITabPanel TabPanel { get { return _tabPanel; } }
    }
    protected UITabPopup.TabMenu currentTab { get { return _tabs[curTabIdx]; } }

    [SerializeField]
    TabMenu[] _tabs;
    [SerializeField]
    private int _defaultTab;
    private UITabPopup _shared;

    protected int curTabIdx = -1;
    protected int DefaultTab { get { return _defaultTab; } set { _defaultTab = value; } }
    protected UITabPopup sharedPopup { get { return _shared; } }

    Intent receivedIntent;

    void InitSharedPopup()
    {
        foreach (TabMenu tabMenu in _tabs)
        {
            var tab = tabMenu;
            tab.TabPanel.SharedRootPopup = _shared;
        }
    }

    /// <summary>
    /// Subclasses can hand out a different popup as the shared root; by default it is this popup.
    /// </summary>
    protected virtual void OnInitSharedRootPopup(out UITabPopup shared)
    {
        shared = this;
    }

    public override void OnCreate(Intent it)
    {
        receivedIntent = it;
        // Only an index past the end is reset: with 3 tabs and _defaultTab 5, 2 < 5, so tab 0
        // opens.
        if (_tabs.Length - 1 < _defaultTab)
        {
            _defaultTab = 0;
        }

        OnInitSharedRootPopup(out _shared);
        InitSharedPopup();
        SetTab(DefaultTab);
    }

    public override void OnCreateCompleted()
    {
        if (currentTab != null)
            currentTab.TabPanel.SendMessage("OnCreateCompleted", SendMessageOptions.DontRequireReceiver);
    }

    public override void OnUpdate()
    { }

    public override void OnClose()
    {
        // Sent only to the current panel, with the default SendMessage option, which requires a
        // receiver.
        currentTab.TabPanel.SendMessage("OnClose");
    }

    #region SetTab() Members
    /// <summary>
    /// Stores the intent even when index is already current, in which case no panel is entered
    /// again.
    /// </summary>
    public virtual void SetTab(int index, Intent it)
    {
        receivedIntent = it;
        SetTab(index);
    }

    public virtual void SetTab(int index)
    {
        if (curTabIdx == index) return;

        // An index outside the array matches no tab, so every panel gets OnLeavePanel and is
        // hidden while curTabIdx keeps its old value.
        for (int i = 0; i < _tabs.Length; ++i)
        {
            if (i == index)
            {
                curTabIdx = i; // On

                _tabs[i].TabPanel.SharedRootPopup = _shared;
                if( _tabs[i].TabButton != null )
                    _tabs[i].TabButton.isChecked = true;

                _tabs[i].TabPanel.gameObject.SetActive(true);
                // The object is activated first. RequireReceiver makes Unity log an error when the
                // panel has no OnEnterPanel.
                _tabs[i].TabPanel.SendMessage("OnEnterPanel", receivedIntent, SendMessageOptions.RequireReceiver);
            }
            else
            {
                _tabs[i].TabPanel.SharedRootPopup = _shared;
                if( _tabs[i].TabButton != null )
                    _tabs[i].TabButton.isChecked = false;

                // Every panel that is not selected gets OnLeavePanel on each switch, including
                // panels that were not showing.
                _tabs[i].TabPanel.SendMessage("OnLeavePanel", SendMessageOptions.DontRequireReceiver);
                _tabs[i].TabPanel.gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
