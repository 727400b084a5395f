/*
 * Previews the daily clan reward box for the player's league tier. OnCreate maps myTierGrade to a
 * reward package, takes the package's first item ID as the box ID, and fills in the box's tier,
 * image, name, item count text and reward columns.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Champion.UI;
using Marlboro.Box;
using Marlboro.Clan;
using Marlboro.Rewards;

public class UIClanRewardBoxPopup : UIPopupActivity
{
    [SerializeField]
    private UITexture rewardBoxImg;
    [SerializeField]
    private UILabelHelper labelTier;
    [SerializeField]
    private UILabelHelper labelBoxName;
    [SerializeField]
    private UILabelHelper labelItemCount;
    [SerializeField]
    private List<UITimeBoxRewardColumn> listReward = new List<UITimeBoxRewardColumn>();

    

    public override void OnCreate(Intent it)
    {
        int idx = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDailyClanReward(MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
        // The package must hold at least one item; an empty list makes packageItem[0] throw
        // ArgumentOutOfRangeException.
        List<RewardItem> packageItem = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(idx);
        BoxData boxInfo = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(packageItem[0].ID);

        // With no box data the popup stays open with its widgets unfilled.
        if (boxInfo == null)
            return;

        labelTier.DoRefresh(boxInfo.BoxTier);
        rewardBoxImg.SetTexture(boxInfo.BoxImage);
        labelBoxName.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(boxInfo.BoxName));
        labelItemCount.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(boxInfo.Info_B_Value));

        if (boxInfo != null)
        {
            // Column i shows the box's rate group i, so the number of columns set in the inspector
            // decides how many groups appear.
            for (int i = 0; i < listReward.Count; i++)
            {
                listReward[i].SetRewardColumn(boxInfo.GetRateGroup(i));
            }
        }  
    }

    public override void OnCancel()
    {
        base.OnCancel();      
    }

    public override void OnClose()
    {

    }
}
