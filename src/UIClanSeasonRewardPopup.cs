/*
 * Shows the clan's season id, rank and up to three season rewards, then lets the player claim
 * them. OnCreate reads the season from ClanManager and fetches the reward row for that season and
 * rank. It then instantiates one copy of the template item under the grid for each non-empty
 * reward image. The Intent's END_EVENT object is kept so that a claim can hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Xml;
using Marlboro.Clan;
using Marlboro.StringTable;

public class UIClanSeasonRewardPopup : UIPopupActivity
{
    [SerializeField] UILabelHelper _labelTitle;
    [SerializeField] UILabelHelper _labelRank;
    [SerializeField] UIGrid _grid;
    [SerializeField] GameObject _rewardItem;
    /// <summary>
    /// Object handed in by the opener under END_EVENT, hidden after a claim when present.
    /// </summary>
    GameObject _seasonRewardMark;

    public override void OnCreate(Intent it)
    {
        int seasonId = MonoSingleton<ClanManager>.instance.clanRewardInfo.SeasonId;
        int seasonRank = MonoSingleton<ClanManager>.instance.clanRewardInfo.SeasonRank;
        _labelTitle.DoRefresh(seasonId);
        _labelRank.DoRefresh(seasonRank);

        SeasonCycleRewardData seasonReward = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetSeasonReward(seasonId, seasonRank);
        GameObject newObj = null;
        // A slot is shown only when its image path is set. Its label comes from the string key
        // with the same number, so image 1 pairs with string 1, and so on.
        if (!string.IsNullOrEmpty(seasonReward.RewardImg1))
        {
            newObj = GameObject.Instantiate(_rewardItem);
            newObj.GetComponent<UIClanSeasonRewardItem>().SetData(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(seasonReward.RewardString1), Resources.Load(seasonReward.RewardImg1) as Texture);
            newObj.SetActive(true);
            // Scale and position are reset after parenting so the copy takes the grid's space.
            // Reposition below then lays out all copies at once.
            newObj.transform.SetParent(_grid.transform);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
        }
        if (!string.IsNullOrEmpty(seasonReward.RewardImg2))
        {
            newObj = GameObject.Instantiate(_rewardItem);
            newObj.GetComponent<UIClanSeasonRewardItem>().SetData(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(seasonReward.RewardString2), Resources.Load(seasonReward.RewardImg2) as Texture);
            newObj.SetActive(true);
            newObj.transform.SetParent(_grid.transform);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
        }
        if (!string.IsNullOrEmpty(seasonReward.RewardImg3))
        {
            newObj = GameObject.Instantiate(_rewardItem);
            newObj.GetComponent<UIClanSeasonRewardItem>().SetData(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(seasonReward.RewardString3), Resources.Load(seasonReward.RewardImg3) as Texture);
            newObj.SetActive(true);
            newObj.transform.SetParent(_grid.transform);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;
        }
        _grid.Reposition();
        // The as cast gives null when the stored value is not a GameObject, and the claim path
        // checks for that null.
        _seasonRewardMark = it["END_EVENT"] as GameObject;
    }

    /// <summary>
    /// Sends the claim request, then clears the local HasSeasonReward flag and refreshes the
    /// notification icon without waiting for a reply. It also hides the END_EVENT object and closes
    /// the popup through the base cancel.
    /// </summary>
    public void OnGetSeasonRewardItem()
    {
        MonoSingleton<ClanManager>.instance.RequestGetSeasonReward();
        MonoSingleton<ClanManager>.instance.clanRewardInfo.HasSeasonReward = false;
        UIClanNotificationIcon.Refresh();
        if (_seasonRewardMark != null)
        { 
            _seasonRewardMark.SetActive(false);
        }
        base.OnCancel();
    }

    public override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnClose()
    {

    }
}
