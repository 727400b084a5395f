/*
 * Shows a level-up popup. It reads the reached level from the intent, writes it into a formatted
 * label and clears any entries left in the grid. It then adds one reward list item for each reward
 * in the package of every level-up achievement whose mission type is ACHIEVEMENT. Cancelling runs
 * the same OnOK handling as confirming.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Rewards;
using Marlboro.Achievement;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UILevelUpPopup : UIPopupActivity
{
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    protected PlayMakerFSM _FSM;
    [SerializeField]
    protected UILabel levelLabel;

    public override void OnCreate(Intent it)
    {
        // The intent must hold a boxed int under "LEVEL", or the unboxing cast throws.
        int level = (int)it["LEVEL"];

        levelLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Label_GameResult_Popup_LevelUp_LevelValueColor", level);
        
        // Removes items from an earlier fill so that only this level's rewards are listed.
        if ( grid != null )
        {
            foreach (Transform child in grid.transform)
            {
                GameObjectUtils.SafeDestroy(child.gameObject);
            }
        }

        List<RewardItem> reward = null;

        List<AchievementData> milestoneAchieves = MonoSingleton<AchievementManager>.instance.GetLevelUpAchievement(level);
        if (milestoneAchieves != null)
        {
            for (int i = 0; i < milestoneAchieves.Count; i++)
            {
                AchievementData data = milestoneAchieves[i];
                // Achievements of other mission types add nothing to the list.
                if (data.missionType != MissionType.ACHIEVEMENT )
                {
                    continue;
                }

                // Each qualifying package's items are appended to the grid, so two packages with 2
                // and 3 items give 5 entries. A null package is skipped.
                reward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem( data.reward_package_id );
                if (reward != null)
                {
                    for (int rewardIndex = 0; rewardIndex < reward.Count; rewardIndex++)
                    {
                        RewardListItem rewardItem = RewardListItem.Create(grid.transform, "RewardListItem", reward[rewardIndex]);
                    }
                }
            }
        }

        SetOnOK(it);
    }

    public override void OnCancel()
    {
        OnOK();
    }

    public override void OnClose()
    {
    }

    public override void OnUpdate()
    {
    }
}
