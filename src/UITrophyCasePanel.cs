/*
 * Refreshes every trophy case list item on entry. When the context names a known achievement, it
 * opens that achievement's popup through the list item for its tab.
 */
using Champion.SceneManagement;
using Marlboro.Achievement;
using Marlboro.Xml;
using UnityEngine;

public class UITrophyCasePanel : UIPanelActivity
{
    [SerializeField]
    private GameObject _trophyListRoot;

    public override void OnEnter()
    {
        RefreshList();

        AchievementData _achievementData = null;
        Intent it = GameManager.instance.GetContext();
        if (it != null)
        {
            if (it.Contains("AchievementId"))
            {
                int achievementId = it.GetValue<int>("AchievementId");
                _achievementData = AchievementTable.Instance.Get(achievementId);
            }
        }
        // The popup opens only when "AchievementId" is present and found in the table.
        if (_achievementData != null)
        {
            UITrophyCaseListItem[] caseListItem = _trophyListRoot.GetComponentsInChildren<UITrophyCaseListItem>();
            foreach (UITrophyCaseListItem t in caseListItem)
            {
                // Only the first list item whose tab matches the achievement's tab opens the
                // popup.
                if (t.tabs == _achievementData.Tab)
                {
                    t.OnPopup(_achievementData.AchievementID);
                    break;
                }
            }
        }
    }

    public void RefreshList()
    {
        UITrophyCaseListItem[] caseListItem = _trophyListRoot.GetComponentsInChildren<UITrophyCaseListItem>();
        foreach (UITrophyCaseListItem t in caseListItem)
        {
            t.Refresh();
        }
    }
}
