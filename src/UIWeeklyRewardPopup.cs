/*
 * Lists the weekly league rewards for the player's current division. OnCreate takes the division
 * from the current ranking and fetches its reward list. UIRewardSlot then creates one list item
 * per reward under the grid. Each item gets its reward set and a rank label; a label runs from the
 * rank after the previous entry's RewardRange up to its own. The grid is repositioned once all
 * items exist.
 */
using UnityEngine;
using System.Collections.Generic;

using Marlboro;
using Marlboro.Xml;
using Marlboro.Shop;
using Marlboro.Constants;
using Marlboro.StringTable;
using Marlboro.DivisionLeague;

public class UIWeeklyRewardPopup : UIPopupActivity
{
    [SerializeField] private UIGrid grid;
    [SerializeField] private UISprite sprite;
    [SerializeField] private int fontSizeFirst = 50;
    [SerializeField] private int fontSizeOther = 25;


    public override void OnCreate(Intent it)
    {
        DivisionRanking target = DivisionLeagueManager.instance.curRanking;

        if(target == null)
            return;

        // MyData is cast to DivisionRankingItem to read the division; the second argument is
        // passed as 1.
        List<DivisionLeagueReward> rewards = BaseTable<System.Int32, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewards(((DivisionRankingItem)target.MyData).DIVISION, 1);

        if(rewards == null)
            return;

        UIRewardSlot(rewards);

        // Repositioning after every slot is attached lays out the whole list in one pass.
        grid.Reposition();
    }

    private void UIRewardSlot(List<DivisionLeagueReward> rewardList)
    {
        // Holds the first rank of the range being labelled; it starts at rank 1.
        int temp = 1;

        foreach(DivisionLeagueReward reward in rewardList)
        {
            if(reward == null)
                continue;

            GameObject listItem = CreateRewardSlot();

            if(listItem == null)
                continue;

            UILeagueWeeklyReward rewards = listItem.GetComponent<UILeagueWeeklyReward>();

            if(rewards != null)
                rewards.Set(reward.Rewards);

            UILabelHelper labelHelper = listItem.GetComponentInChildren<UILabelHelper>();

            if(labelHelper != null)
            {
                UILabel label = labelHelper.GetComponent<UILabel>();

                // Only the entry whose range starts at rank 1 gets the large font.
                SetTextSize(label, temp);

                int maxNumber = reward.RewardRange;
                string text = Marlboro.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(maxNumber.ToString());

                // A range is written as "min ~ max" only when it spans more than one rank. For
                // example, temp 1 with max 1 shows "1", temp 2 with max 10 shows "2 ~ 10", and
                // temp 11 with max 12 shows "11 ~ 12".
                if(maxNumber - temp > 0)
                {
                    string minText = Marlboro.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(temp.ToString());
                    string maxText = Marlboro.Xml.BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(maxNumber.ToString());

                    text = string.Format("{0} ~ {1}", minText, maxText);
                }

                labelHelper.DoRefresh(text);

                // The next range starts one rank past this entry's maximum.
                temp = maxNumber + 1;
            }
        }
    }

    private GameObject CreateRewardSlot()
    {
        GameObject prefab = ResourceManager.LoadPrefab(Constants.instance.GetPrefabPath(eUISourceType.LISTITEM, "WeeklyListItem"), null);

        if(prefab == null)
            return null;
        
        // Slots are attached under the grid's transform so that grid.Reposition lays them out.
        return GameObjectUtils.AttatchObject(grid.transform, prefab);
    }

    private void SetTextSize(UILabel label, int num)
    {
        if(num == 1)
        {
            label.fontSize = fontSizeFirst;
        }
        else
        {
            label.fontSize = fontSizeOther;
        }
    }

    public override void OnClose() {}
}
