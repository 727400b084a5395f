/*
 * Friend popup with three tabs: the friend list, the event tab and the gift-point tab. It opens on
 * the gift-point tab when there is friend point mail. Backup saves the current tab and the
 * selected row, and the friend list panel reads the row back.
 */
using MaldivesUnity;
using UnityEngine;

public class UIFriendListPopup : UITabPopupActivity
{
    public override void OnCreate(Intent it)
    {
        int tab = DefaultTab;
        if (MaldivesMailPost.Available)
        {
            bool sendFriendPoint = MaldivesMailPost.Instance.FriendPointMailCount > 0;
            tab = sendFriendPoint ? 2 : tab;
        }
        SetTab(tab, it);
    }

    private void OnShowFriendList()
    {
        SetTab(0, null);
    }
    private void OnShowEvent()
    {
        SetTab(1, null);
    }
    private void OnShowGiftPoint()
    {
        SetTab(2, null);
    }

    void RefreshUI()
    {
        if (_tabs == null)
        {
            return;
        }
        foreach (var tab in _tabs)
        {
            // DontRequireReceiver lets tab panels without a RefreshUI method be skipped silently.
            tab.TabPanel.SendMessage("RefreshUI", SendMessageOptions.DontRequireReceiver);
        }
    }

    public override Intent Backup()
    {
        var it = base.Backup();
        it["TAB"] = curTabIdx;
        // Saved under the key that UIFriendListPanel.OnEnterPanel reads back to scroll to the same
        // row.
        if (currentTab != null)
            it["SELECT_INDEX"] = currentTab.TabPanel.SelectItemIndex;
        return it;
    }
}
