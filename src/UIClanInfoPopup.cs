/*
 * Shows another clan's details, all taken from the ClanInfo in the Intent, and lets the player ask
 * to join. The join button is shown only when the player's ClanIdx is 0 or less. OnJoin rejects
 * the request locally when the player's LeaderScore is below the clan's JoinCondition or the clan
 * is at the member cap, showing a popup in each case; otherwise it calls JoinClanMember. The reply
 * is handled in OnJoinResult, which tells the main panel whether the player joined directly or
 * only sent a request.
 */
using System.Collections.Generic;
using Champion.UI;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.Shop;
using Marlboro.Xml;
using Marlboro.Constants;
using Marlboro.GameCustomData;
using Marlboro.Clan;

public class UIClanInfoPopup : UIPopupActivity
{
    [SerializeField]
    UITexture _mark;

    [SerializeField]
    UILabelHelper _clanName;

    [SerializeField]
    UILabelHelper _desc;

    [SerializeField]
    UILabelHelper _memberCount;

    [SerializeField]
    UILabelHelper _masterName;

    [SerializeField]
    UILabelHelper _condition;

    [SerializeField]
    GameObject _typeAuto;

    [SerializeField]
    GameObject _typeManual;

    [SerializeField]
    UILabelHelper _score;

    [SerializeField]
    UILabelHelper _rank;

    [SerializeField]
    GameObject _button;

    /// <summary>
    /// Index used for the join request, taken from CLAN_IDX rather than from clanInfo.
    /// </summary>
    long clanIdx;

    UIClanMainPanel _mainPanel;

    ClanInfo clanInfo;

    public override void OnCreate(Intent it)
    {
        clanIdx = (long)it["CLAN_IDX"];
        _mainPanel = (UIClanMainPanel)it["PARENT"];
        clanInfo = (ClanInfo)it["CLAN_INFO"];

        // The emblem path is ClanManager's mark path with the clan's SymbolMarkId appended.
        string path = string.Format("{0}{1}", MonoSingleton<ClanManager>.instance.ClanMarkPath, clanInfo.SymbolMarkId);

        _mark.SetTexture(path);
        _clanName.DoRefresh(clanInfo.Name);
        _desc.DoRefresh(clanInfo.Notice);
        int MaxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        _memberCount.DoRefresh(clanInfo.MemberCount, MaxCount);
        _masterName.DoRefresh(clanInfo.MasterMembmerName);
        _condition.DoRefresh(clanInfo.JoinCondition);
        _typeAuto.SetActive(clanInfo.AutoJoin);
        _typeManual.SetActive(!clanInfo.AutoJoin);
        _score.DoRefresh(clanInfo.ClanPoint);
        _rank.DoRefresh(clanInfo.ClanRank);
        _button.SetActive(MonoSingleton<PCDataManager>.instance.ClanIdx <= 0);
    }

    public override void OnClose()
    {

    }

    public void OnJoin()
    {
        // The score check comes first, so a full clan the player also doesn't qualify for shows
        // the score popup.
        if (MonoSingleton<PCDataManager>.instance.LeaderScore < clanInfo.JoinCondition)
        {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanjoinUnsatisfied_Title");
            string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanjoinUnsatisfied_Desc");

            UIPopupUtil.ShowCommonPopup(title, desc);

            return;
        }
        else if (clanInfo.MemberCount >= BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount())
        {
            string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TargetClanMemberFull_Title");
            string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_TargetClanMemberFull_Desc");

            UIPopupUtil.ShowCommonPopup(title, desc);
            return;
        }

        MonoSingleton<ClanManager>.instance.JoinClanMember(clanIdx, OnJoinResult);
    }

    public void OnJoinResult(MaldivesUnity.MaldivesResult result, int resultCode, List<PlayLog> playLogList, ClanInfo info, List<ClanMemberInfo> listMemberInfo, ClanRewardInfo rewardInfo, ClanRankInfo seasonRankInfo)
    {
        if (result.isSuccess)
		{
			// Code 1 means the player joined at once: the main panel is refreshed before the popup
			// closes, and then it is told the join succeeded.
			if(resultCode == 1)
			{
				_mainPanel.OnRefresh(true);
		        OnCancel();

		        _mainPanel.OnSuccessJoinClan();
			}
			else if(resultCode == 0)
			{
				OnCancel();

				_mainPanel.OnSuccessJoinClanRequest();
			}
		}
    }
}
