/*
 * Keeps the client-side copy of the player's clan state and wraps each clan request so that the
 * server's answer updates it. That state covers clan info, members, rewards, league rankings,
 * clan-war stages and inventories, the defence loadout and clan skills. Most request methods share
 * one shape: a local guard on the clan index or master rights, a ClanService or GameItemService
 * call, and a callback. On success the callback stores what came back; on failure it shows a popup
 * chosen by result.errorCode, or the generic server-failure popup. It then usually forwards the
 * raw results to the caller. Membership is judged by PCDataManager's ClanIdx and MEMBER_IDX, and
 * clanInfo being null makes ClanIdx and MasterIdx here read -1. Init loads the level table and
 * fetches clan info. The clan-war helpers read the stage lists, inventories and defence info that
 * GetClanWarInfo fills.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Maldives_PH2;
using Evdebex;
using Marlboro.Clan;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Util;
using UnityEngine;

/// <summary>
/// Most state properties have private setters, so they change only in the request callbacks,
/// SetMyClanSkill and Reset; the few public fields and setters (restorePanelName,
/// isNeedRefreshClanInventory, currentMatchIdx, the chat fields) are the exceptions.
/// </summary>
public class ClanManager : MonoSingleton<ClanManager>
{
    /// <summary>
    /// Null means no clan is loaded; ClanIdx and MasterIdx then return -1, and the ClanIdx &lt;= 0
    /// guards in the request methods stop those requests early.
    /// </summary>
    public ClanInfo clanInfo { get; private set; }

    private ClanRewardInfo _clanRewardInfo;
    /// <summary>
    /// Every assignment, including null, refreshes UIClanNotificationIcon. Code that changes a
    /// field inside the object instead of replacing it skips this setter, which is why
    /// RequestClanDailyReward calls Refresh itself.
    /// </summary>
    public ClanRewardInfo clanRewardInfo
    {
        get { return _clanRewardInfo; }
        set
        {
            _clanRewardInfo = value;
            UIClanNotificationIcon.Refresh();
        }
    }
    public ClanRankInfo clanSeasonRankInfo { get; private set; }

    /// <summary>
    /// GetMyClanInfo moves the current player's entry to index 0. Other assignments (joining,
    /// kicking, accepting, creating, changing master) store the list in the order the server sent
    /// it.
    /// </summary>
    public List<ClanMemberInfo> clanMemberList { get; private set; }
    public List<ClanInfo> recommendClanList { get; private set; }
    /// <summary>
    /// Shared by GetClanJoinReqList and GetClanJoinRecvList, so it holds whichever of the two lists
    /// completed last. clanJoinReqList exposes the same list object.
    /// </summary>
    public List<ClanJoinHistoryInfo> _clanJoinReqList { get; private set; }
    /// <summary>
    /// Set only by OnRefreshMyClanMemberInfo, which takes it from clanMemberList. It is cleared by
    /// Reset and by the non-member guards, so it can lag behind clanMemberList after calls that
    /// replace the list without refreshing it.
    /// </summary>
    public ClanMemberInfo myClanMemberInfo { get; private set; }

    public ClanProfileInfo lastClanProfileInfo { get; private set; }
    public ClanWarInfo clanWarInfo { get; private set; }
    public ClanWarDefenceInfo clanWarDefenceInfo { get; private set; }
    /// <summary>
    /// List 1 belongs to clanWarInfo.ClanIdx1 and list 2 to ClanIdx2. GetClanWarInfo sorts both by
    /// OrderNo; GetClanWarStageList replaces one of them unsorted.
    /// </summary>
    public List<ClanWarStageInfo> warStageInfoList1 { get; private set; }
    public List<ClanWarStageInfo> warStageInfoList2 { get; private set; }
    /// <summary>
    /// clan1Inventory and clan2Inventory follow the same side numbering as the stage lists.
    /// myClanInventory and opponentClanInventory below point at the same objects, picked by which
    /// side matches ClanIdx.
    /// </summary>
    public ClanInventory clan1Inventory { get; private set; }
    public ClanInventory clan2Inventory { get; private set; }
    public List<ClanWarBattleLogInfo> clanWarBattleLogList { get; private set; }
    public ClanInventory myClanInventory { get; private set; }
    public ClanInventory opponentClanInventory { get; private set; }

    /// <summary>
    /// Filled together with selectedWarStageInfo by GetClanWarTargetUserInfo, on success only.
    /// </summary>
    public ClanMatchUserProfile currentWarTargetProfile { get; private set; }
    public ClanWarStageInfo selectedWarStageInfo { get; private set; }
    public ClanDivisionInfo clanDivisionInfo { get; private set; }
    public string restorePanelName { get; set; }

    public List<ClanRankingItem> clanRankingList { get; private set; }
    /// <summary>
    /// Stored exactly as GetClanLeagueRanking receives it. Unlike clanRankingList and
    /// clanWinPointRankingList, it is not re-sorted here.
    /// </summary>
    public Dictionary<int, List<ClanTopRankingItem>> clanDivisionTopRankingList { get; private set; }
    public List<ClanTopRankingItem> clanTopRankingList { get; private set; }
    public List<ClanWarLogInfo> clanWarLogList { get; private set; }
    public List<ClanWinPointRankingItem> clanWinPointRankingList { get; private set; }

    /// <summary>
    /// Filled only from Init's CLAN_LEVEL_TABLE intent entry. While it is null, clanMaxLevel
    /// returns 0 and GetClanLevelExpInfo returns null.
    /// </summary>
    private List<ClanLevelExpInfo> clanLevelExpTable;
    /// <summary>
    /// Sent to the server as GetClanWarInfo's isRefresh flag. GetClanWarInfo reads and clears it
    /// before each request, and only a successful response sets it again, to !isWarEnd. So the
    /// first request, a request after a war has ended and a request after a failed one all send
    /// false.
    /// </summary>
    private bool isRequiredRefreshClanWarInfo;
    public bool isNeedRefreshClanInventory;
    /// <summary>
    /// Set by a successful RequestGameStart and sent back by RequestGameResult, so a result request
    /// must follow its own start request. A second start before the result overwrites it.
    /// </summary>
    public long currentMatchIdx;

    /// <summary>
    /// Plain get/set wrapper over _saveMemberIdx, with no checks; it starts at 0.
    /// </summary>
    public long saveMemberIndx
    {
        get
        {
            return _saveMemberIdx;
        }
        set
        {
            _saveMemberIdx = value;
        }
    }

    /// <summary>
    /// Starts empty. GetClanWarInfo replaces it with the server's list, which may be null, and
    /// RequestGameStart appends targets, recreating the list if it is null.
    /// </summary>
    private List<long> warStageAttackTargetList = new List<long>();
    public readonly string ClanMarkPath = "Textures/";

    long _saveMemberIdx;

    /// <summary>
    /// Equals the number of rows in the level table, for example 20 rows give 20. It is 0 until
    /// Init has loaded the table.
    /// </summary>
    public int clanMaxLevel
    {
        get
        {
            if (clanLevelExpTable == null)
                return 0;
            return clanLevelExpTable.Count;
        }
    }

    /// <summary>
    /// 1-based position of the own clan in clanRankingList after OnSortRankingList has ordered it.
    /// If the clan is missing, FindIndex gives -1, so the result is 0, the same as when there is no
    /// list or no clan. Example: own clan at index 2 gives 3.
    /// </summary>
    public int divisionRank
    {
        get
        {
            if (clanRankingList != null && ClanIdx > 0)
            {
                return clanRankingList.FindIndex(x => x.ClanIdx == ClanIdx) + 1;
            }
            return 0;
        }
    }
    /// <summary>
    /// 1-based position of the current player in the sorted win-point list. Example: index 4 gives
    /// 5. A player missing from a loaded list gets 30; no list or no clan gives 0.
    /// </summary>
    public int myPointRank
    {
        get
        {
            if (clanWinPointRankingList != null && ClanIdx > 0)
            {
                const int defaultRank = 30;

                int index = clanWinPointRankingList.FindIndex(o => o.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
                if (index >= 0)
                {
                    return index + 1;
                }
                else
                {
                    return defaultRank;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Turns negative once Constants.UTCNow passes NextClanWeekDataTime, because TimeSpan.Subtract
    /// is not clamped.
    /// </summary>
    public TimeSpan NextRankingRemainTime
    {
        get
        {
            return Constants.NextClanWeekDataTime.Subtract(Constants.UTCNow);
        }
    }

    /// <summary>
    /// Read-only property, but it returns the live list, so callers and JoinCancelClanMember can
    /// still change its contents.
    /// </summary>
    public List<ClanJoinHistoryInfo> clanJoinReqList
    {
        get
        {
            return _clanJoinReqList;
        }
    }

    /// <summary>
    /// -1 when no clan info is loaded. The guards test ClanIdx &lt;= 0, so both -1 and a zero index
    /// block requests.
    /// </summary>
    public long ClanIdx
    {
        get
        {
            if (clanInfo == null)
                return -1;
            return clanInfo.ClanIdx;
        }
    }

    public long MasterIdx
    {
        get
        {
            if (clanInfo == null)
                return -1;
            return clanInfo.MasterMemberIdx;
        }
    }

    /// <summary>
    /// True for Ready, Start and End alike, so it only says that clanWarInfo is loaded and its
    /// state is not Invalid. See GetClanWarState for the one instant that still reads Invalid.
    /// </summary>
    public bool IsClanMatch
    {
        get
        {
            return GetClanWarState() != ClanState.Invalid;
        }
    }

    /// <summary>
    /// Defence glove slot 1 is treated as the main glove; the lookup is by the serial number stored
    /// in GloveSn1.
    /// </summary>
    public GearItem playerDefenceMainGlove
    {
        get
        {
            if (clanWarDefenceInfo == null)
                return null;

            return MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(clanWarDefenceInfo.GloveSn1);
        }
    }

    /// <summary>
    /// Builds a new list from slots 2 and 3 and skips lookups that return null, so it holds 0 to 2
    /// gloves. It returns null, not an empty list, when no defence info is loaded.
    /// </summary>
    public List<GearItem> playerDefenceSubGloveList
    {
        get
        {
            if (clanWarDefenceInfo == null)
                return null;

            List<GearItem> list = new List<GearItem>();
            GearItem glove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(clanWarDefenceInfo.GloveSn2);
            if (glove != null)
                list.Add(glove);
            glove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(clanWarDefenceInfo.GloveSn3);
            if (glove != null)
                list.Add(glove);

            return list;
        }
    }

    /// <summary>
    /// Clears only clan info, members, own member entry and the clan skill state. War data,
    /// rankings, rewards, previous-week data and PCDataManager.ClanIdx are left as they are;
    /// LeaveClanMember sets that index to 0 itself before calling this.
    /// </summary>
    public void Reset()
    {
        clanInfo = null;
        clanMemberList = null;
        myClanMemberInfo = null;
        clanSkillSlotInfo = null;
        clanSkillItemList = null;
    }

    /// <summary>
    /// The GetMyClanInfo callback is empty because GetMyClanInfo stores the clan info, members and
    /// rewards itself. Without the CLAN_LEVEL_TABLE entry, the level table stays as before, null on
    /// the first call.
    /// </summary>
    public override void Init(Intent it)
    {
        if (MonoSingleton<PCDataManager>.instance.ClanIdx > 0)
        {
            GetMyClanInfo(MonoSingleton<PCDataManager>.instance.ClanIdx, (result, _clanInfo, _clanMemberList, rewardInfo, seasonRankInfo) =>
            {
            });
        }

        if (it.Contains("CLAN_LEVEL_TABLE"))
        {
            clanLevelExpTable = (List<ClanLevelExpInfo>)it["CLAN_LEVEL_TABLE"];
        }

        this.lastUpdatedClanChatListTime = DateTime.MinValue;
    }

    /// <summary>
    /// Caches the list only on success, but the callback runs either way and receives whatever list
    /// the service passed.
    /// </summary>
    public void GetClanRecommendList(ClanService.OnClanRecommendList resultCallback)
    {
        ClanService.GetClanRecommendList((result, clanList) =>
        {
            if (result.isSuccess)
            {
                recommendClanList = clanList;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, clanList);
            }
        });
    }

    /// <summary>
    /// Unlike most methods here, the callback runs only on success. On failure the caller only gets
    /// the generic popup, so UI that waits on the callback must not depend on it.
    /// </summary>
    public void GetClanJoinReqList(ClanService.OnGetClanJoinReqList resultCallback)
    {
        ClanService.GetClanJoinReqList((result, joinReqList) =>
        {
            if (result.isSuccess)
            {
                _clanJoinReqList = joinReqList;

                if (resultCallback != null)
                {
                    resultCallback(result, joinReqList);
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// Writes the same _clanJoinReqList as GetClanJoinReqList and, like it, calls back only on
    /// success.
    /// </summary>
    public void GetClanJoinRecvList(ClanService.OnGetClanJoinReqList resultCallback)
    {
        ClanService.GetClanJoinRecvList((result, joinReqList) =>
        {
            if (result.isSuccess)
            {
                _clanJoinReqList = joinReqList;

                if (resultCallback != null)
                {
                    resultCallback(result, joinReqList);
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    //신청한 경우
    public void JoinClanMember(long clanIdx, ClanService.OnJoinClanMember resultCallback)
    {
        // The service callback removes the clan from the recommend list. It adopts the clan
        // locally only when resultCode is 1, refreshes play log and achievements on any success,
        // and maps several error codes to specific popups.
        ClanService.JoinClanMember(clanIdx, (result, resultCode, playLogList, info, listMember, clanReward, seasonReward) =>
        {
            if (result.isSuccess)
            {
                //추천 리스트 삭제
                if (recommendClanList != null)
                {
                    // Removes only the first entry whose ClanIdx matches. Duplicates, if any, stay
                    // in the list.
                    if (recommendClanList.Exists(x => x.ClanIdx == clanIdx))
                    {
                        int removeIndex = recommendClanList.FindIndex(x => x.ClanIdx == clanIdx);
                        if (removeIndex != -1)
                            recommendClanList.RemoveAt(removeIndex);
                    }
                }

                //신청 완료 일 경우는 그냥 넘어가는 처리해줌.
                if (resultCode == 1)
                {
                    // Only this success code moves the player into the clan: it writes the index
                    // to PCDataManager and stores the returned info. Any other success code leaves
                    // the clan state untouched, but still removes the recommendation and refreshes
                    // play log and achievements below.
                    MonoSingleton<PCDataManager>.instance.ClanIdx = clanIdx;

                    //정보 업데이트
                    clanInfo = info;
                    clanMemberList = listMember;
                    // Goes through the clanRewardInfo setter, so the notification icon refreshes.
                    // myClanMemberInfo is not refreshed in this path.
                    clanRewardInfo = clanReward;
                    clanSeasonRankInfo = seasonReward;
                }

                // Runs for every successful response, whatever resultCode is.
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);

                AchievementManager.OnRefreshClan();
            }
            else
            {
                // 클랜 가입 12시간 남았을 때
                string title = string.Empty, description = string.Empty;
                // Each listed code shows a title and description pair from the string table; any
                // other code falls to the generic server-failure popup.
                switch (result.errorCode)
                {
                    case 98748:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanjoinToWait_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanjoinToWait_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    /// 동일한 클랜명이 이미 존재함
                    case 98704:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanNameError_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanNameError_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    case 98707:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanNameExists_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanNameExists_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    /// 동일한 요청이 이미 존재함.
                    case 98749:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanJoinApproveWating_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanJoinApproveWating_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    /// 회원가입 12시간 미만
                    case 98710:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanJoinLimited_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanJoinLimited_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    /// 가입신청 대기 클랜이 가득 참
                    case 98771:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanJoinApproveWatingFull_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanJoinApproveWatingFull_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    /// 클랜원이 가득 참
                    case 98713:
                        {
                            title = StringTable.Instance.GetItem("Popup_TargetClanMemberFull_Title");
                            description = StringTable.Instance.GetItem("Popup_TargetClanMemberFull_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    // 클랜 가입조건이 맞지 않는 경우
                    case 98763:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanjoinUnsatisfied_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanjoinUnsatisfied_Desc");
                            UIPopupUtil.ShowCommonPopup(title, description);
                        }
                        break;

                    default:
                        //기본 웹서버 에러 처리
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }

            if (resultCallback != null)
            {
                // The callback gets the manager's stored clanInfo and clanMemberList, not the
                // response's info and listMember. These match the response only after the
                // resultCode 1 branch; otherwise they are the values held before the call,
                // possibly null.
                resultCallback(result, resultCode, playLogList, clanInfo, clanMemberList, clanReward, seasonReward);
            }
        });
    }

    /// <summary>
    /// Called with the clan the request was sent to. Only result_code 0 removes that clan's entry
    /// from the cached request list; the callback runs on every outcome.
    /// </summary>
    public void JoinCancelClanMember(long clanIdx, long master_member_idx, ClanService.OnJoinCancelClanMember resultCallback)
    {
        ClanService.JoinCancelClanMember(clanIdx, master_member_idx, (result, result_code, clan_idx) =>
        {
            if (result.isSuccess)
            {
                if (result_code == 0)
                {
                    if (clanJoinReqList != null)
                    {
                        if (clanJoinReqList.Count > 0)
                        {
                            int removeIndex = clanJoinReqList.FindIndex(x => x.ClanIdx == clanIdx);
                            if (removeIndex != -1)
                                clanJoinReqList.RemoveAt(removeIndex);
                        }
                    }
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
            if (resultCallback != null)
            {
                resultCallback(result, result_code, clan_idx);
            }
        });
    }

    public void KickOutClanMember(long clanIdx, long targetMemberIdx, ClanService.OnExpelClanMember resultCallback)
    {
        // Silent return without calling back when no clan is loaded or the index is not the
        // player's own clan.
        if (clanInfo == null || MonoSingleton<PCDataManager>.instance.ClanIdx != clanIdx)
            return;

        ClanMemberInfo my = clanMemberList.Find(x => x.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
        ClanMemberInfo other = clanMemberList.Find(x => x.MemberIdx == targetMemberIdx);

        // 클랜원 객체 없는 경우
        if (my == null || other == null)
        {
            // If either the player or the target is missing from the cached list, it refetches
            // clan info and stops without calling back, so the caller has to retry after the
            // refresh.
            GetMyClanInfo(clanIdx, null);
            return;
        }

        // 상대방 계급이 나보다 높으면 추방 불가능
        if (my.Position == (int)ClanPositionType.Normal)    // 내가 클랜원 계급인 경우
        {
            // A Normal-position member can never expel anyone; the message comes from the
            // Server_ErrorCode_98714 string key.
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), StringTable.Instance.GetItem("Server_ErrorCode_98714"));
            return;
        }
        else if (clanInfo.MasterMemberIdx == targetMemberIdx || other.Position == (int)ClanPositionType.Master)
        {
            // The master cannot be expelled, whether identified by the clan's MasterMemberIdx or
            // by a Master position in the member entry.
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), StringTable.Instance.GetItem("Server_ErrorCode_98715"));
            return;
        }

        // The master skips the next check. Anyone else needs a strictly larger Position value than
        // the target. Example: Position 2 against 2 is refused, while Position 3 against 2 goes on
        // to the request.
        bool isMygemCongresman = (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == clanInfo.MasterMemberIdx);
        if (!isMygemCongresman && my.Position <= other.Position)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), StringTable.Instance.GetItem("Popup_ClanMember_GradeHigh_KickDismiss"));
            return;
        }

        // 추방
        ClanService.ExpelClanMember(clanIdx, targetMemberIdx, (result, cinfo, memberList) =>
        {
            // Only the member list is replaced. The returned clan info is forwarded to the caller
            // but not stored, and myClanMemberInfo is not refreshed.
            if (result.isSuccess)
            {
                // 클랜원 리스트 변경
                clanMemberList = memberList;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, cinfo, memberList);
            }
        });
    }

    //탈퇴
    public void LeaveClanMember(long clanIdx, ClanService.OnLeaveClanMember resultCallback)
    {
        // If the player is not in this clan, it clears the local clan fields and returns without
        // calling back.
        if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 ||
            MonoSingleton<PCDataManager>.instance.ClanIdx != clanIdx)
        {
            // 멤버가 아님.
            clanInfo = null;
            clanMemberList = null;
            myClanMemberInfo = null;
            return;
        }

        // 클랜 마스터이고 클랜원이 1명 이상인 경우
        if (MasterIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX && clanMemberList.Count > 1)
        {
            // A master who still has other members cannot leave. Example: Count 1 (only the
            // master) passes, while Count 2 shows the CantDestroyClan popup.
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), StringTable.Instance.GetItem("Popup_Clan_CantDestroyClan"));
            return;
        }

        ClanService.LeaveClanMember(clanIdx, (result) =>
        {
            if (result.isSuccess)
            {
                // 클랜 정보 초기화
                MonoSingleton<PCDataManager>.instance.ClanIdx = 0;
                // ClanIdx is zeroed first so later guards such as GetMyClanInfo and
                // RequestRefreshClanInfo treat the player as having no clan; Reset then drops the
                // cached clan data.
                Reset();
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            // Passes MaldivesUnityController.Instance.Restart to the popup as its
                            // action. The same handling is repeated in GetMyClanInfo and the
                            // reward and donate methods.
                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    // Shows the generic error title with the FeedbackToast_ClosuerImpossible text
                    // instead of the server-failure popup.
                    case 98716:
                        title = StringTable.Instance.GetItem("Popup_Error_Title");
                        description = StringTable.Instance.GetItem("FeedbackToast_ClosuerImpossible");
                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }

            // Called on both success and failure, after any popup has been shown.
            if (resultCallback != null)
            {
                resultCallback(result);
            }
        });
    }

    //계급변경
    public void ChangeClanMemberPosition(long clanIdx, long targetMemberIdx, short position, ClanService.OnChangeClanMemberPosition resultCallback)
    {
        // With no clan info loaded, it refetches and returns without sending the change or calling
        // back.
        if (clanInfo == null)
        {
            GetMyClanInfo(clanIdx, null);
            return;
        }

        // 클랜마스터가 아님.
        if (MasterIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            return;

        // Only the master reaches the request; anyone else returns silently. The new position is
        // applied by the server, and the local list takes the returned entry.
        ClanService.ChangeClanMemberPosition(clanIdx, targetMemberIdx, position, (result, memberInfo) =>
        {
            if (result.isSuccess)
            {
                // Matches by the returned memberInfo.MemberIdx, not by targetMemberIdx, and
                // replaces the entry in place. OnRefreshMyClanMemberInfo then re-reads the own
                // entry in case the player's own position changed.
                int index = clanMemberList.FindIndex(x => x.MemberIdx == memberInfo.MemberIdx);
                if (index != -1)
                {
                    clanMemberList[index] = memberInfo;
                }
                OnRefreshMyClanMemberInfo();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, memberInfo);
            }
        });
    }

    //클랜마크 변경
    public void ChangeClanMark(string strMark, ClanService.OnChangeClanOption resultCallback)
    {
        // 클랜마스터가 아님.
        if (clanInfo == null || MasterIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            return;

        // Master-only like ChangeClanOption; on success the whole clanInfo is replaced by the
        // returned object rather than patched.
        ClanService.ChangeClanMark(ClanIdx, strMark, (result, change_clanInfo) =>
        {
            if (result.isSuccess)
            {
                clanInfo = change_clanInfo;
            }
            else
            {
                //기본 웹서버 에러 처리
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, change_clanInfo);
            }
        });
    }

    //클랜 가입 화면 on/off 변경
    public void ChangeClanOption(bool isAutoJoin, bool isShowClanRecommend, bool isShowClanSearch, int joinCondition, ClanService.OnChangeClanOption resultCallback)
    {
        // 클랜마스터가 아님.
        if (clanInfo == null || MasterIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            return;

        // Unlike ChangeClanMark, the callback runs only on success, so a failed change leaves the
        // caller without a reply after the popup.
        ClanService.ChangeClanOption(ClanIdx, isAutoJoin, isShowClanRecommend, isShowClanSearch, joinCondition, (result, change_clanInfo) =>
        {
            if (result.isSuccess)
            {
                clanInfo = change_clanInfo;
                if (resultCallback != null)
                {
                    resultCallback(result, change_clanInfo);
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    /// <summary>
    /// Sorts in place by Score descending, and on equal Score by SubmitDate ascending. Example:
    /// A(12), B(10, older date) and C(10, newer date) end up as A, B, C. A null or empty list is
    /// left alone.
    /// </summary>
    void OnSortRankingList(List<ClanRankingItem> rankingList)
    {
        if (rankingList == null || rankingList.Count <= 0)
            return;

        rankingList.Sort((o1, o2) =>
        {
            if (o1.Score == o2.Score) //클랜 승점이 같은 경우 오래전 부터 리그에 참가한 순서
                return o1.SubmitDate.CompareTo(o2.SubmitDate);

            return o2.Score.CompareTo(o1.Score);
        });
    }

    /// <summary>
    /// Sorts in place by Score descending, and on equal Score by PrivateExp descending. Example:
    /// X(5, 300) and Y(5, 900) end up as Y, X.
    /// </summary>
    void OnSortRankingList(List<ClanWinPointRankingItem> rankingList)
    {
        if (rankingList == null || rankingList.Count <= 0)
            return;

        rankingList.Sort((o1, o2) =>
        {
            if (o1.Score == o2.Score) //지정 승점이 같은 경우 장착중인 사령관의 레벨 순서
                return o2.PrivateExp.CompareTo(o1.PrivateExp);

            return o2.Score.CompareTo(o1.Score);
        });
    }

    // 클랜 스탬프
    public void AttendClanStamp(ClanService.OnAttendClanStamp resultCallback)
    {
        // Needs a loaded clan; otherwise it returns without calling back. On success only the clan
        // level is updated locally, through the exp change info.
        if (ClanIdx <= 0)
            return;

        ClanService.AttendClanStamp(ClanIdx, (result, stampInfo, rewardInfo, expInfo) =>
        {
            if (result.isSuccess)
            {
                UpdateClanExpChangeInfo(expInfo);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, stampInfo, rewardInfo, expInfo);
            }
        });
    }

    // 클랜 스탬프 보상 받기
    public void RecvRewardClanStamp(ClanService.OnRecvRewardClanStamp resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // Nothing is cached; the reward list is only handed to the callback, which runs on success
        // and failure alike.
        ClanService.RecvRewardClanStamp(ClanIdx, (result, rewardList) =>
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, rewardList);
            }
        });
    }

    //하루에 한번 사령금 보내기
    public void SendSpiritGold(long target_member_idx, ClanService.OnSendSpiritGold resultCallback)
    {
        // Like AllSendSpiritGold, it refreshes play log and achievements on success. The reward is
        // passed on but not applied to any local currency here.
        if (ClanIdx <= 0)
            return;

        ClanService.SendSpiritGold(ClanIdx, target_member_idx, (result, reward, playLogList) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);

                AchievementManager.OnRefreshClan();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, reward, playLogList);
            }
        });
    }

    //사령금 전체 보내기.
    public void AllSendSpiritGold(ClanService.OnAllSendSpiritGold resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // The per-member send list is only forwarded; no local state other than play log and
        // achievements changes.
        ClanService.RequestAllSendSpiritGold(ClanIdx, (result, reward, clanSendSpiritGoldList, playLogList) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);

                AchievementManager.OnRefreshClan();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, reward, clanSendSpiritGoldList, playLogList);
            }
        });
    }

    //블랙골드 하루한번 받기 (클틱지급)
    public void RequestBlackGoldIncomeReward(ClanService.OnBlackGoldIncomeReward resultCallback)
    {
        // Has no ClanIdx guard. On success it replaces clanInfo and then applies expInfo, so
        // NewLevel from the exp info overrides the level in changed_clanInfo.
        ClanService.RequestBlackGoldIncomeReward((result, changed_clanInfo, currentReward, nextRewardTime, clanExpChangeInfo, playLogList) =>
        {
            if (result.isSuccess)
            {
                clanInfo = changed_clanInfo;
                UpdateClanExpChangeInfo(clanExpChangeInfo);
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);
                AchievementManager.OnRefreshClan();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                // Forwards the stored clanInfo: the new one after success, the earlier one
                // (possibly null) after failure.
                resultCallback(result, clanInfo, currentReward, nextRewardTime, clanExpChangeInfo, playLogList);
            }
        });
    }

    #region 리그
    //지난주 결과 보상 받기 (리그)
    public void RequestClanPrevReward(ClanService.OnRequestClanPrevReward resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // Caches the previous week's data for the ranking and award popups below. prevWeekIdx is
        // forwarded but not stored, and isAlreadyShowAward is not changed here.
        ClanService.RequestClanPrevReward(ClanIdx, (result, isRecvReward, divisionInfo, prevDivisionInfo, prevWeekIdx, rankingList, pointRankingList, awardUserList, rewardList) =>
        {
            if (result.isSuccess)
            {
                // This is the only place clanDivisionInfo is set, and GetClanLeagueRanking needs
                // it, so this request must succeed first.
                clanDivisionInfo = divisionInfo;
                _prevDivisionInfo = prevDivisionInfo;
                _prevRankingList = rankingList;
                _prevInnerRankingList = pointRankingList;
                _prevAwardDataList = awardUserList;
                _prevRewardList = rewardList;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, isRecvReward, divisionInfo, prevDivisionInfo, prevWeekIdx, rankingList, pointRankingList, awardUserList, rewardList);
            }
        });
    }

    public void GetClanLeagueRanking(ClanService.OnGetClanLeagueRanking resultCallback)
    {
        // Returns silently without calling back until RequestClanPrevReward has supplied the
        // division info.
        if (ClanIdx <= 0 || clanDivisionInfo == null)
            return;

        ClanService.GetClanLeagueRanking(ClanIdx, clanDivisionInfo.Division, clanDivisionInfo.DivisionIdx,
            (result, rankingList, topRankingList, warLogList, pointRankingList, clanDivisionRankingList) =>
            {
                if (result.isSuccess)
                {
                    clanRankingList = rankingList;
                    clanTopRankingList = topRankingList;
                    clanWarLogList = warLogList;
                    clanWinPointRankingList = pointRankingList;
                    clanDivisionTopRankingList = clanDivisionRankingList;

                    // Sorted after storing; the callback's rankingList and pointRankingList are
                    // the same list objects, so the caller also sees them sorted.
                    OnSortRankingList(clanRankingList);
                    OnSortRankingList(clanWinPointRankingList);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (resultCallback != null)
                {
                    resultCallback(result, rankingList, topRankingList, warLogList, pointRankingList, clanDivisionRankingList);
                }
            });
    }

    //리그 매칭 (리그)
    public void RequestMatchingClan(long clanIdx, byte mode, ClanService.OnRequestMatchingClan resultCallback)
    {
        // Master-only. The clanIdx argument is sent as given rather than read from ClanIdx, and
        // nothing is cached from the answer.
        if (MasterIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            return;

        ClanService.RequestMatchingClan(clanIdx, mode, (result, share_cash_result) =>
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, share_cash_result);
            }
        });
    }
    #endregion

    /// <summary>
    /// 클랜 스킬 정보를 갱신함
    /// </summary>
    public void SetMyClanSkill(List<ClanSkillItem> clanSkills, ClanSkillSlotItem clanSkillInfo)
    {
        // Both values are required, so the skill list and slot info are always replaced together.
        if (clanSkills == null || clanSkillInfo == null)
            return;

        clanSkillItemList = clanSkills;
        clanSkillSlotInfo = clanSkillInfo;
    }

    /// <summary>
    /// 클랜원 정보 요청. - 이 경우 서버에서 요청한 유저가 클랜에 가입된 유저가 아닌경우 에러 발생할 수 있기 때문에 조건 걸고 사용.
    /// </summary>
    public void GetMyClanInfo(long clanIdx, ClanService.OnGetMyClanInfo resultCallback)
    {
        // Same non-member guard as LeaveClanMember: clears the local clan fields and returns
        // without calling back, which is why callers check the index first.
        if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || MonoSingleton<PCDataManager>.instance.ClanIdx != clanIdx)
        {
            // 멤버가 아님.
            clanInfo = null;
            clanMemberList = null;
            myClanMemberInfo = null;
            return;
        }

        ClanService.GetMyClanInfo(clanIdx, (result, info, members, rewardInfo, seasonRankInfo) =>
        {
            if (result.isSuccess)
            {
                // All four values come from the same response; assigning clanRewardInfo also
                // refreshes the notification icon.
                clanInfo = info;
                clanMemberList = members;
                clanRewardInfo = rewardInfo;
                clanSeasonRankInfo = seasonRankInfo;

                //나를 맨위로 정렬
                int index = clanMemberList.FindIndex(x => x.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
                // Moves the own entry to the front and keeps the order of the rest. Example: [A,
                // B, C, Me, D] becomes [Me, A, B, C, D]; nothing moves if the player is already
                // first or absent.
                if (index != -1 && index != 0)
                {
                    ClanMemberInfo my = clanMemberList[index];
                    clanMemberList.RemoveAt(index);
                    clanMemberList.Insert(0, my);
                }

                // Run after the list is stored and reordered, so myClanMemberInfo refers to the
                // entry in the new list.
                OnRefreshMyClanMemberInfo();
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                int errorCode = result.errorCode;


                switch (errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }

            if (resultCallback != null)
            {
                // Unlike JoinClanMember, this passes the response's own values, not the stored
                // fields.
                resultCallback(result, info, members, rewardInfo, seasonRankInfo);
            }
        });
    }

    // 클랜원 정보 요청
    public void RequestRefreshClanInfo(ClanService.OnRefreshClanInfoResult onRefreshClanInfoResult)
    {
        // Uses PCDataManager's index rather than ClanIdx, so it works even when clanInfo has not
        // been loaded yet.
        if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0)
        {
            // 멤버가 아님.
            clanInfo = null;
            clanMemberList = null;
            myClanMemberInfo = null;
            return;
        }

        ClanService.RequestRefreshClanInfo(MonoSingleton<PCDataManager>.instance.ClanIdx, (result, clan_info, matchingInfo, clan_skill_list, attendMemberCount) =>
        {
            if (result.isSuccess)
            {
                // Replaces clan info and the skill list but not the member list.
                // OnRefreshMyClanMemberInfo then re-reads the own entry from the list already
                // cached.
                clanInfo = clan_info;
                clanSkillItemList = clan_skill_list;

                OnRefreshMyClanMemberInfo();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (onRefreshClanInfoResult != null)
            {
                onRefreshClanInfoResult(result, clanInfo, matchingInfo, clanSkillItemList, attendMemberCount);
            }
        });
    }

    //클랜 프로필 정보 (클릭시)
    public void GetClanProfileInfo(long clanIdx, ClanService.OnGetClanProfileInfo resultCallback)
    {
        // Works for any clan; only the most recent profile is kept in lastClanProfileInfo.
        ClanService.GetClanProfileInfo(clanIdx, (result, clanProfileInfo) =>
        {
            if (result.isSuccess)
            {
                lastClanProfileInfo = clanProfileInfo;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, clanProfileInfo);
            }
        });
    }

    #region 클랜 배틀

    //클랜 배틀 정보를 한번에 가져옴.
    public void GetClanWarInfo(long warIdx, long clanIdx, ClanService.OnGetClanWarInfo resultCallback)
    {
        // The flag is consumed before sending, then re-armed to !isWarEnd after a success. So
        // repeated requests during a war send true, and the first request, requests after a
        // failure or after the war ends send false.
        bool isRefresh = isRequiredRefreshClanWarInfo;
        isRequiredRefreshClanWarInfo = false;
        // Every result from a success is stored, including nulls, so older war data is overwritten
        // rather than merged.
        ClanService.GetClanWarInfo(warIdx, clanIdx, isRefresh, (result, isWarEnd, warInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs) =>
        {
            if (result.isSuccess)
            {
                clanWarInfo = warInfo;
                clanWarDefenceInfo = defenceInfo;
                warStageInfoList1 = stageList1;
                warStageInfoList2 = stageList2;

                warStageAttackTargetList = attackTargetList;
                clan1Inventory = inventory1;
                clan2Inventory = inventory2;
                clanWarBattleLogList = clanWarBattleLogs;

                if (clanWarInfo != null)
                {
                    // If the own clan matches neither side, myClanInventory and
                    // opponentClanInventory keep their previous values.
                    if (clanWarInfo.ClanIdx1 == ClanIdx)
                    {
                        myClanInventory = clan1Inventory;
                        opponentClanInventory = clan2Inventory;
                    }
                    else if (clanWarInfo.ClanIdx2 == ClanIdx)
                    {
                        myClanInventory = clan2Inventory;
                        opponentClanInventory = clan1Inventory;
                    }
                }

                //순번으로 정렬
                if (warStageInfoList1 != null)
                {
                    // Sorts in place by OrderNo ascending, so stage lists read in their order
                    // numbers, for example 3, 1, 2 becomes 1, 2, 3.
                    warStageInfoList1.Sort((ClanWarStageInfo x, ClanWarStageInfo y) => { return x.OrderNo.CompareTo(y.OrderNo); });
                }

                if (warStageInfoList2 != null)
                {
                    warStageInfoList2.Sort((ClanWarStageInfo x, ClanWarStageInfo y) => { return x.OrderNo.CompareTo(y.OrderNo); });
                }

                //전투가 끝났으면 갱신을 false로 함.
                isRequiredRefreshClanWarInfo = !isWarEnd;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, isWarEnd, warInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs);
            }
        });
    }

    //클랜전 목표 선택 (공격을 하기 이전에 요청해야 함)
    public void GetClanWarTargetUserInfo(long warIdx, ClanWarStageInfo warStageInfo, ClanService.OnGetClanWarTargetUserInfo resultCallback)
    {
        // warStageInfo must not be null; its ClanIdx and MemberIdx identify the target, and it is
        // kept as selectedWarStageInfo only on success.
        ClanService.GetClanWarTargetUserInfo(warIdx, warStageInfo.ClanIdx, warStageInfo.MemberIdx, (result, matchUserProfile) =>
        {
            if (result.isSuccess)
            {
                currentWarTargetProfile = matchUserProfile;
                selectedWarStageInfo = warStageInfo;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, matchUserProfile);
            }
        });
    }

    //클랜전 게임 시작
    public void RequestGameStart(long warIdx, ClanWarStageInfo targetWarStageInfo, ClanService.OnRequestGameStart resultCallback)
    {
        // The player's own stage entry must exist in one of the cached stage lists and allow an
        // attack; otherwise it returns without sending or calling back. The request also reads
        // clanInfo.ClanIdx, so clan info must be loaded.
        ClanWarStageInfo myStageInfo = GetMyClanWarStageInfo();
        if (myStageInfo == null || !myStageInfo.IsAvailableAttack())
        {
            return;
        }

        ClanService.RequestGameStart(warIdx, clanInfo.ClanIdx, targetWarStageInfo.ClanIdx, targetWarStageInfo.MemberIdx,
            (result, matchIdx, rewardInfo, expInfo, enemyLogList) =>
            {
                if (result.isSuccess)
                {
                    // Stores the match index for RequestGameResult and sets the player's
                    // SpiritGold to the value in rewardInfo.
                    this.currentMatchIdx = matchIdx;
                    MonoSingleton<PCDataManager>.instance.SpiritGold = rewardInfo.VALUE;

                    // Records each target only once, so IsAlreadyAttackTarget turns true after the
                    // first successful start against them.
                    if (!IsAlreadyAttackTarget(targetWarStageInfo.MemberIdx))
                    {
                        if (warStageAttackTargetList == null)
                            warStageAttackTargetList = new List<long>();
                        warStageAttackTargetList.Add(targetWarStageInfo.MemberIdx);
                    }

                    var myClanStageInfo = GetMyClanWarStageInfo();
                    if (myClanStageInfo != null)
                    {
                        // Raises the local attack count by one, capped at the configured maximum.
                        // Example: with a maximum of 3, count 2 becomes 3, and 3 stays 3.
                        int maxAttackCount = GameCustomTable.Instance.GetClanWarMaxAttackCount();
                        myClanStageInfo.AttackCount = (byte)Mathf.Min((myClanStageInfo.AttackCount + 1), maxAttackCount);
                    }

                    UpdateClanExpChangeInfo(expInfo);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                if (resultCallback != null)
                {
                    resultCallback(result, matchIdx, rewardInfo, expInfo, enemyLogList);
                }
            });
    }

    //클랜전 게임 결과 요청
    public void RequestGameResult(long warIdx, ClanWarStageInfo targetWarStageInfo, ClanMatchAnalytics analytics, ClanService.OnRequestGameResult resultCallback)
    {
        // Sends currentMatchIdx from the last successful RequestGameStart together with the
        // target's clan and member.
        ClanService.RequestGameResult(warIdx, targetWarStageInfo.ClanIdx, targetWarStageInfo.MemberIdx, currentMatchIdx, analytics, (result, matchResult, stageInfo, acquireWinPoint, clanWarBattleLogInfo, playLogList) =>
        {
            if (result.isSuccess)
            {
                //타켓이 된 유저 stageInfo 갱신
                int indx = warStageInfoList1.FindIndex(x => x.MemberIdx == stageInfo.MemberIdx);
                // The updated stage entry replaces the matching member in either list. Both lists
                // are searched, so they must be loaded.
                if (indx != -1)
                {
                    warStageInfoList1[indx] = stageInfo;
                }

                indx = warStageInfoList2.FindIndex(x => x.MemberIdx == stageInfo.MemberIdx);
                if (indx != -1)
                {
                    warStageInfoList2[indx] = stageInfo;
                }

                // Re-reads the own member entry; the member list itself is not replaced by this
                // response.
                OnRefreshMyClanMemberInfo();

                if (clanWarBattleLogList == null)
                {
                    clanWarBattleLogList = new List<ClanWarBattleLogInfo>();
                }

                // A new log is added unless the list already holds one with the same attacker and
                // target names. Example: a second result for attacker P against target Q is not
                // added again.
                if (clanWarBattleLogList.Count == 0)
                {
                    clanWarBattleLogList.Add(clanWarBattleLogInfo);
                }
                else if (!clanWarBattleLogList.Exists(x => x.AttackerMemberName.Equals(clanWarBattleLogInfo.AttackerMemberName) &&
                    x.TargetMemberName.Equals(clanWarBattleLogInfo.TargetMemberName)))
                {
                    clanWarBattleLogList.Add(clanWarBattleLogInfo);
                }

                // Play log and achievements are refreshed only after the stage lists and battle
                // log have been updated.
                MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);

                AchievementManager.OnRefreshClan();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, matchResult, stageInfo, acquireWinPoint, clanWarBattleLogInfo, playLogList);
            }
        });
    }

    //클랜전 stage 정보
    public void GetClanWarStageList(long warIdx, long clanIdx, ClanService.OnGetClanWarStageList resultCallback)
    {
        // The stage list replaces the side whose clan index matches. If clanWarInfo is null or
        // neither side matches, the list is only forwarded. It is stored unsorted, unlike in
        // GetClanWarInfo.
        ClanService.GetClanWarStageList(warIdx, clanIdx, (result, stageList) =>
        {
            if (result.isSuccess)
            {
                if (clanWarInfo != null)
                {
                    if (clanWarInfo.ClanIdx1 == clanIdx)
                    {
                        warStageInfoList1 = stageList;
                    }
                    else if (clanWarInfo.ClanIdx2 == clanIdx)
                    {
                        warStageInfoList2 = stageList;
                    }
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, stageList);
            }
        });
    }

    //클랜전(클랜배틀) 장비 인벤토리 가져오기.
    public void GetClanInventory(ClanService.OnGetClanInventory resultCallback)
    {
        if (ClanIdx <= 0)
            return;
        // myClanInventory is always replaced, while clan1Inventory or clan2Inventory change only
        // when a war is loaded and the own clan matches that side. opponentClanInventory is never
        // touched.
        ClanService.GetClanInventory(ClanIdx, (result, inventory) =>
        {
            if (result.isSuccess)
            {
                if (clanWarInfo != null)
                {
                    if (clanWarInfo.ClanIdx1 == ClanIdx)
                    {
                        clan1Inventory = inventory;
                    }
                    else if (clanWarInfo.ClanIdx2 == ClanIdx)
                    {
                        clan2Inventory = inventory;
                    }
                }

                myClanInventory = inventory;
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, inventory);
            }
        });
    }

    public void RequestConsumeClanItem(long clanIdx, long memberIdx, byte slotNo, eIAPGoodsType goodsType, GameItemService.OnConsumeClanItem resultCallback)
    {
        // Nothing is cached; only failures get the generic popup, and the use-success flag goes to
        // the callback.
        GameItemService.RequestConsumeClanItem(clanIdx, memberIdx, slotNo, goodsType, (result, useSuccess) =>
        {
            if (!result.isSuccess)
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, useSuccess);
            }
        });
    }


    //클랜 건틀릿 기증
    public void GloveDonate(List<long> gloveSnList, GameItemService.OnGloveDonate resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // The lambda's clanInfo parameter hides the property of the same name; the returned clan
        // info is forwarded but not stored, and only the level is applied through expInfo.
        GameItemService.GloveDonate(ClanIdx, gloveSnList, (result, rewardInfo, expInfo, clanInfo) =>
        {
            if (result.isSuccess)
            {
                UpdateClanExpChangeInfo(expInfo);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, rewardInfo, expInfo, clanInfo);
            }
        });
    }

    void RefreshRemainMoney(string remainMoneyType, long amount)
    {
    }

    /// <summary>
    /// False for a null or empty list; otherwise a linear search of the recorded target member
    /// indexes.
    /// </summary>
    public bool IsAlreadyAttackTarget(long target_member_idx)
    {
        if (warStageAttackTargetList == null || warStageAttackTargetList.Count <= 0)
            return false;

        return warStageAttackTargetList.Exists(memberIdx => memberIdx == target_member_idx);
    }

    /// <summary>
    /// 내 클랜전 stage 정보를 가져온다.
    /// </summary>
    /// <returns></returns>
    public ClanWarStageInfo GetMyClanWarStageInfo()
    {
        // Looks up the current player's MEMBER_IDX in the war stage lists.
        return GetTargetWarStageInfo(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
    }

    /// <summary>
    /// member idx에 해당되는 유저 정보를 가져옴.
    /// </summary>
    /// <param name="memberIdx"></param>
    /// <returns></returns>
    public ClanWarStageInfo GetTargetWarStageInfo(long memberIdx)
    {
        // Searches list 1 first, then list 2, and returns null when the member is in neither or
        // both lists are empty.
        if (warStageInfoList1 != null && warStageInfoList1.Count > 0)
        {
            ClanWarStageInfo info = warStageInfoList1.Find(x => x.MemberIdx == memberIdx);
            if (info != null)
                return info;
        }

        if (warStageInfoList2 != null && warStageInfoList2.Count > 0)
        {
            ClanWarStageInfo info = warStageInfoList2.Find(x => x.MemberIdx == memberIdx);
            if (info != null)
                return info;
        }

        return null;
    }

    //Week / Start / End 기준으로 리턴함.
    public ClanState GetClanWarState()
    {
        // Compares the current UTC time with the war's dates: after EndDate gives End, before
        // StartDate gives Ready, after StartDate gives Start. When the time equals StartDate
        // exactly, none match and Invalid is returned.
        if (clanWarInfo == null)
            return ClanState.Invalid;

        if (CommonUtil.UTCNow > clanWarInfo.EndDate)  //시간이 종료시간 보다 뒤면 End
            return ClanState.End;
        else if (CommonUtil.UTCNow < clanWarInfo.StartDate) //시간이 시작 시간 보다 이전이면 Ready
            return ClanState.Ready;
        else if (CommonUtil.UTCNow > clanWarInfo.StartDate) //시간이 시작 이후면 Start
            return ClanState.Start;

        return ClanState.Invalid;
    }
    #endregion

    /// <summary>
    /// With no clan index or an empty member list, it returns early and leaves myClanMemberInfo
    /// unchanged rather than clearing it.
    /// </summary>
    void OnRefreshMyClanMemberInfo()
    {
        //클랜원 정보가 없으면 그냥 리턴
        if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0 || clanMemberList == null || clanMemberList.Count <= 0)
            return;

        //클랜 멤버가 아닌 경우
        if (!IsClanMember(MonoSingleton<PCDataManager>.instance.MEMBER_IDX))
        {
            myClanMemberInfo = null;
            return;
        }

        //나의 정보를 갱신함.
        myClanMemberInfo = clanMemberList.Find(x => x.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
    }

    //클랜전 방어 복사해서 사용
    public ClanWarDefenceInfo GetCloneClanWarDefenceInfo()
    {
        // Copies the glove, skill and clan skill slot values into a new object, so edits to the
        // copy leave clanWarDefenceInfo as stored.
        if (clanWarDefenceInfo == null)
            return null;

        return new ClanWarDefenceInfo()
        {
            GloveSn1 = clanWarDefenceInfo.GloveSn1,
            GloveSn2 = clanWarDefenceInfo.GloveSn2,
            GloveSn3 = clanWarDefenceInfo.GloveSn3,
            SkillId1 = clanWarDefenceInfo.SkillId1,
            SkillId2 = clanWarDefenceInfo.SkillId2,
            SkillId3 = clanWarDefenceInfo.SkillId3,
            SkillId4 = clanWarDefenceInfo.SkillId4,

            DefenseClanSkillSlot_1 = clanWarDefenceInfo.DefenseClanSkillSlot_1,
            DefenseClanSkillSlot_2 = clanWarDefenceInfo.DefenseClanSkillSlot_2,
            DefenseClanSkillSlot_3 = clanWarDefenceInfo.DefenseClanSkillSlot_3
        };
    }

    /// <summary>
    /// Linear search by Level; null when the table is not loaded or has no row for that level.
    /// </summary>
    public ClanLevelExpInfo GetClanLevelExpInfo(int level)
    {
        if (clanLevelExpTable == null)
            return null;
        return clanLevelExpTable.Find(x => x.Level == level);
    }

    /// <summary>
    /// True when the serial number sits in any of the three defence glove slots.
    /// </summary>
    public bool IsEquippedClanDefenseGlove(long sn)
    {
        if (clanWarDefenceInfo == null)
            return false;

        return clanWarDefenceInfo.GloveSn1 == sn || clanWarDefenceInfo.GloveSn2 == sn || clanWarDefenceInfo.GloveSn3 == sn;
    }
    /// <summary>
    /// Returns the slot number 1 to 3 holding the glove, checked in slot order, or
    /// SkillExtension.defaultSlotIndex when it is not equipped or no defence info exists.
    /// </summary>
    public int GetEquippedClanDefenseGloveSlotIdx(long sn)
    {
        if (clanWarDefenceInfo == null)
            return SkillExtension.defaultSlotIndex;

        if (clanWarDefenceInfo.GloveSn1 == sn)
            return 1;
        else if (clanWarDefenceInfo.GloveSn2 == sn)
            return 2;
        else if (clanWarDefenceInfo.GloveSn3 == sn)
            return 3;

        return SkillExtension.defaultSlotIndex;
    }

    /// <summary>
    /// False for a null or empty member list; used by OnRefreshMyClanMemberInfo to detect that the
    /// player is no longer listed.
    /// </summary>
    public bool IsClanMember(long memberIdx)
    {
        if (clanMemberList == null || clanMemberList.Count <= 0)
            return false;

        return clanMemberList.Exists(x => x.MemberIdx == memberIdx);
    }

    #region Ranking
    /// <summary>
    /// Returned by GetRank when there is no list or no match, unlike divisionRank, which reports
    /// those cases as 0.
    /// </summary>
    public static readonly int InvalidRank = -1;

    public int PrevWeekIdx
    {
        get
        {
            return _prevWeekIdx;
        }
    }
    public List<RewardItem> RewardList
    {
        get
        {
            return _prevRewardList;
        }
    }
    public List<ClanLeagueAwardData> AwardList
    {
        get
        {
            return _prevAwardDataList;
        }
    }
    public List<ClanWinPointRankingItem> PrevInnerRankingList
    {
        get
        {
            return _prevInnerRankingList;
        }
    }

    public List<ClanRankingItem> prevRanking
    {
        get
        {
            return _prevRankingList;
        }
    }

    /// <summary>
    /// Starts at -1, the value PrevWeekIdx reports until something assigns it.
    /// </summary>
    private int _prevWeekIdx = -1;

    /// <summary>
    /// Starts true, and IsPossiblePrevAward needs it false; the OK action of ShowPrevRewardEvent
    /// sets it to true.
    /// </summary>
    bool isAlreadyShowAward = true;

    public bool IsPossiblePrevAward
    {
        get
        {
            // Needs both previous-week lists from RequestClanPrevReward and an award that has not
            // been marked as shown.
            return (_prevRankingList != null && _prevRewardList != null && !isAlreadyShowAward);
        }
    }

    #region 클랜 결산팝업
    public void ShowLastWeekPopupInfo()
    {
        // Needs the previous ranking and division from RequestClanPrevReward; otherwise no popup
        // is shown.
        if (_prevRankingList == null || _prevDivisionInfo == null)
            return;

        Intent intent = new Intent();
        intent["RANKING_LIST"] = _prevRankingList;
        intent["DIVISION_INFO"] = _prevDivisionInfo;
        intent["INNER_RANKING_LIST"] = PrevInnerRankingList;
        // The popup gets the previous-week data under fixed intent keys, with IS_AWARD_MODE set to
        // true.
        intent["IS_AWARD_MODE"] = true;

        UIPopupUtil.ShowPopup("ClanRankingPopup", intent, true);
    }

    public ClanRankingItem GetPrevRankingItem(long masterIdx)
    {
        if (prevRanking == null)
            return null;

        // Finds the previous-week ranking entry by master member index; null when the list is
        // missing or has no match.
        return prevRanking.Find(o => o.MasterMemberIdx == masterIdx);
    }

    /// <summary>
    /// Returns false with data set to null when there is no award list or no entry for the member.
    /// </summary>
    public bool FindAwardData(long idx, out ClanLeagueAwardData data)
    {
        if (AwardList == null)
        {
            data = null;
            return false;
        }

        data = AwardList.Find(o => o.MemberIdx == idx);
        return (data != null);
    }

    /// <summary>
    /// Gives the 1-based position of the clan whose master matches, either in the previous or in
    /// the current ranking. Example: a match at index 0 gives 1. A missing list or no match gives
    /// InvalidRank.
    /// </summary>
    public int GetRank(long masterIdx, bool isPrevRank)
    {
        List<ClanRankingItem> rankingList = null;
        if (isPrevRank)
        { rankingList = _prevRankingList; }
        else
        { rankingList = clanRankingList; }

        if (rankingList == null)
            return InvalidRank;

        for (int i = 0; i < rankingList.Count; ++i)
        {
            if (rankingList[i].MasterMemberIdx == masterIdx)
                return i + 1;
        }

        return InvalidRank;
    }

    void ShowPrevRewardEvent()
    {
        // Needs the previous ranking and the award list. The popup's OK action marks the award as
        // shown.
        if (_prevRankingList == null || _prevAwardDataList == null)
            return;

        Intent intent = new Intent();
        intent.AddIntentData("DESC_STRING_KEY", "Scene_AwardsCeremony_ClanLeagueGuide");
        intent.AddIntentData("CHANGE_MODE", GameType.ClanLeagueAwardMode);
        intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(() => { isAlreadyShowAward = true; }));
        MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("InviteLeagueRewardPopup", intent, true));
    }
    #endregion
    #endregion

    /// <summary>
    /// These previous-week fields are written only by RequestClanPrevReward and read by the ranking
    /// and award members above.
    /// </summary>
    List<ClanRankingItem> _prevRankingList;
    List<RewardItem> _prevRewardList;
    List<ClanLeagueAwardData> _prevAwardDataList;
    List<ClanWinPointRankingItem> _prevInnerRankingList;
    ClanDivisionInfo _prevDivisionInfo;

    public List<ClanChatInfo> recentClanChatList;

    /// <summary>
    /// isNewClanChatMessage and UpdateLastClanChatTimeTick both do nothing useful while this is
    /// null.
    /// </summary>
    public ClanChatInfo lastClanChatInfo;

    DateTime lastUpdatedClanChatListTime;

    public override void OnReset()
    {

    }

    public void CreateClan(bool isCash, string clanName, string symbolMarkId, string notice, bool isAutoJoin, System.Action action)
    {
        // On success it stores the new clan, points PCDataManager.ClanIdx at it and calls action,
        // which must not be null. On failure action is not called, and myClanMemberInfo is not
        // refreshed either way.
        ClanService.CreateClan(isCash, clanName, symbolMarkId, notice, isAutoJoin, (result, playLogList, ackClanInfo, ackMemberList) =>
        {
            if (result.isSuccess)
            {
                clanInfo = ackClanInfo;
                clanMemberList = ackMemberList;
                MonoSingleton<PCDataManager>.instance.ClanIdx = clanInfo.ClanIdx;

                action();
            }
            else
            {
                // 클럽 생성쿨타임(12시간) 적용되지 않은 경우
                string title = string.Empty, description = string.Empty;
                // Each code shows a fixed pair of string-table texts; any other code gets the
                // generic server-failure popup.
                switch (result.errorCode)
                {
                    case 98775:
                        title = StringTable.Instance.GetItem("Popup_ClanCreateToWait_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanCreateToWait_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    case 98748:
                        title = StringTable.Instance.GetItem("Popup_ClanjoinToWait_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanjoinToWait_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    // 동일한 클랜명이 이미 존재함
                    case 98707:
                        title = StringTable.Instance.GetItem("Popup_ClanNameExists_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanNameExists_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    case 98704:
                        title = StringTable.Instance.GetItem("Popup_ClanNameError_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanNameError_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    default:
                        //기본 웹서버 에러 처리
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    //클랜 공지 변경
    public void UpdateClanNotice(string notice, System.Action action)
    {
        // Reads clanInfo.ClanIdx, so clan info must be loaded. A success calls action but does not
        // change the cached clanInfo.
        ClanService.UpdateClanNotice(clanInfo.ClanIdx, notice, (result) =>
        {
            if (result.isSuccess)
            {
                action();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    public void UpdateClanName(string name, System.Action action)
    {
        // Replaces clanInfo with the returned object on success. Both name error codes use the
        // same description text with different titles.
        ClanService.UpdateClanName(clanInfo.ClanIdx, name, (result, info) =>
        {
            if (result.isSuccess)
            {
                clanInfo = info;
                action();
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    /// 동일한 클랜명이 이미 존재함
                    case 98704:
                        title = StringTable.Instance.GetItem("Popup_ClanNameError_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanNameChange_EditGuide_ExistClanName");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    case 98707:
                        title = StringTable.Instance.GetItem("Popup_ClanNameExists_Title");
                        description = StringTable.Instance.GetItem("Popup_ClanNameChange_EditGuide_ExistClanName");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    default:
                        //기본 웹서버 에러 처리
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    public void AcceptClanMember(long clanIdx, long targetMemberIdx, System.Action action)
    {
        // The request uses the ClanIdx property; the clanIdx argument is not passed on. On success
        // clan info and member list are replaced, but myClanMemberInfo is not refreshed.
        ClanService.AcceptClanMember(ClanIdx, targetMemberIdx, (result, playLog, cInfo, memberlist) =>
        {
            if (result.isSuccess)
            {
                clanInfo = cInfo;
                clanMemberList = memberlist;

                action();
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    /// 본인이 이미 가입한 클랜원임
                    case 98712:
                        title = StringTable.Instance.GetItem("Popup_AlreadyJoined_Title");
                        description = StringTable.Instance.GetItem("Popup_AlreadyJoined_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    /// 클랜원수가 가득 참
                    case 98713:
                        title = StringTable.Instance.GetItem("Popup_OurClanMemberFull_Title");
                        description = StringTable.Instance.GetItem("Popup_OurClanMemberFull_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    default:
                        //기본 웹서버 에러 처리
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    public void ExpelClanMember(long targetMemberIdx, System.Action action)
    {
        // Performs none of the rank checks in KickOutClanMember and, unlike it, stores both the
        // returned clan info and member list. action runs only on success.
        ClanService.ExpelClanMember(clanInfo.ClanIdx, targetMemberIdx, (result, cInfo, memberlist) =>
        {
            if (result.isSuccess)
            {
                clanInfo = cInfo;
                clanMemberList = memberlist;

                action();
            }
            else
                UIPopupShortcut.CreateServerRequestFailed(result);
        });
    }

    public void ChangeClanMaster(long targetMemberIdx, System.Action action)
    {
        // Replaces clan info and member list on success. The master index read by MasterIdx
        // therefore comes from the returned clan info, while myClanMemberInfo is not re-read here.
        ClanService.ChangeClanMaster(clanInfo.ClanIdx, targetMemberIdx, (result, cInfo, memberlist) =>
        {
            if (result.isSuccess)
            {
                clanInfo = cInfo;
                clanMemberList = memberlist;

                action();
            }
            else
                UIPopupShortcut.CreateServerRequestFailed(result);
        });
    }

    public void RejectClanMember(long clanIdx, long targetMemberIdx, System.Action action)
    {
        // Like AcceptClanMember, it sends the ClanIdx property rather than the argument; nothing
        // is cached, and action runs only on success.
        ClanService.RejectClanMember(ClanIdx, targetMemberIdx, (result) =>
        {
            if (result.isSuccess)
            {
                action();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    public void RequestClanDailyReward(ClanService.OnClanDailyReward onReward)
    {
        ClanService.RequestClanDailyReward((result, item) =>
        {
            if (result.isSuccess)
            {
                // Changes the flag inside the existing object, so the setter's icon refresh does
                // not run and Refresh is called here. clanRewardInfo must already be loaded, and
                // onReward must not be null.
                clanRewardInfo.HasDailyReward = false;
                UIClanNotificationIcon.Refresh();
                onReward(result, item);
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    public void DonateItem(List<long> gearSnList, ClanService.OnDonateResult resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // On success it replaces clanInfo and adds the earned points to the own member entry.
        // Example: 120 plus 30 gives 150. That entry is the object held in clanMemberList, so the
        // list shows the new total too.
        ClanService.DonateItem(gearSnList, (result, myDonatePoint, myClanInfo) =>
        {
            if (result.isSuccess)
            {
                clanInfo = myClanInfo;
                if (myClanMemberInfo != null)
                {
                    myClanMemberInfo.DONATION_POINT += myDonatePoint;
                }
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }

            if (resultCallback != null)
            {
                // Forwards the stored clanInfo, which after a failure is the value held before the
                // call.
                resultCallback(result, myDonatePoint, clanInfo);
            }
        });
    }

    /// <summary>
    /// Only the level is copied from the exp change; other values in expInfo are ignored, and
    /// nothing happens if either expInfo or clanInfo is null.
    /// </summary>
    public void UpdateClanExpChangeInfo(ClanExpChangeInfo expInfo)
    {
        if (expInfo == null)
            return;

        //ClanInfo 레벨 갱신.
        if (clanInfo != null)
        {
            clanInfo.Level = expInfo.NewLevel;
        }
    }

    //클랜 보상 (3*3, 응원, DIVISION) 을 보상받음.
    public void RequestClanBoxReward( ClanService.OnClanDailyReward resultCallback)
    {
        // Nothing is cached. resultCallback is called only on success and without a null check.
        ClanService.RequestClanBoxReward((result, item) =>
        {
            if (result.isSuccess)
            {
                resultCallback(result, item);
            }
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    //클랜 이름 검색
    public void SearchClan(string clanName, ClanService.OnSearchClan resultCallback)
    {
        // Results are only forwarded on success; a failure shows the popup and never calls back.
        ClanService.SearchClan(clanName, (result, searchClanInfo) =>
        {
            if (result.isSuccess)
            {
                resultCallback(result, searchClanInfo);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    public void RequestClanLeaderBoard(ClanService.OnClanLeaderBoard resultCallback)
    {
        // Sends the fixed arguments 1 and 200, and calls back only on success;
        // RequestClanSeasonLeaderBoard follows the same pattern.
        ClanService.RequestClanLeaderBoard(1, 200, (result, clanList) =>
        {
            if (result.isSuccess)
            {
                resultCallback(result, clanList);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    public void RequestClanSeasonLeaderBoard(ClanService.OnClanLeaderBoard resultCallback)
    {
        ClanService.RequestClanSeasonLeaderBoard(1, 200, (result, clanList) =>
        {
            if (result.isSuccess)
            {
                resultCallback(result, clanList);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    #region 채팅
    public void RequestGetClanChatList(ClanService.OnClanChatList resultCallback)
    {
        // Has no clan guard, so the current ClanIdx, -1 without clan info, is sent as is. Nothing
        // is cached, including recentClanChatList.
        ClanService.RequestGetClanChatList(ClanIdx, (result, clanList) =>
        {
            if (result.isSuccess)
            {
                resultCallback(result, clanList);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }
        });
    }

    public void RequestSendClanChat(string message, ClanService.OnClanChatList resultCallback)
    {
        // Code 98750 shows the ChatMessageBlocked popup; the callback runs only on success.
        ClanService.RequestSendClanChat(ClanIdx, message, (result, clanList) =>
        {
            if (result.isSuccess)
                resultCallback(result, clanList);
            else
            {
                string title = string.Empty, description = string.Empty;
                switch (result.errorCode)
                {
                    case 98750:
                        title = StringTable.Instance.GetItem("Popup_ChatMessageBlocked_Title");
                        description = StringTable.Instance.GetItem("Popup_ChatMessageBlocked_Desc");

                        UIPopupUtil.ShowCommonPopup(title, description);
                        break;

                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    public void RequestGetSeasonReward()
    {
        // Has no callback; a success changes nothing locally, and only failures produce a popup.
        ClanService.RequestGetSeasonReward((result) =>
        {
            string title = string.Empty, description = string.Empty;
            if (!result.isSuccess)
            {
                switch (result.errorCode)
                {
                    //탈퇴 제한(12시간 이하) 에러
                    case 98770:
                        {
                            title = StringTable.Instance.GetItem("Popup_ClanExileGuide_Title");
                            description = StringTable.Instance.GetItem("Popup_ClanExileGuide_Desc");

                            UIPopupUtil.ShowCommonPopup(title, description, true, MaldivesUnityController.Instance.Restart);
                        }
                        break;

                    //기본 웹서버 에러 처리
                    default:
                        UIPopupShortcut.CreateServerRequestFailed(result);
                        break;
                }
            }
        });
    }

    /// <summary>
    /// Stored as text under CLAN_LAST_CHAT_TIME. An empty or unparsable value reads as 0, for
    /// example "abc" gives 0.
    /// </summary>
    long lastClanChatTimeTick
    {
        get
        {
            string chatTimeTick = CommonUtil.GetString("CLAN_LAST_CHAT_TIME", "0");
            if (string.IsNullOrEmpty(chatTimeTick))
                return 0;

            long resultValue = 0L;
            if (long.TryParse(chatTimeTick, out resultValue))
                return resultValue;

            return 0L;
        }
        set
        {
            CommonUtil.SetString("CLAN_LAST_CHAT_TIME", value.ToString());
        }
    }

    public bool isNewClanChatMessage
    {
        get
        {
            if (lastClanChatInfo == null)
                return false;
            // With nothing stored, the stored tick reads as 0, so any loaded chat counts as new
            // until UpdateLastClanChatTimeTick saves its time.
            return lastClanChatInfo.SubmitDateTime.Ticks > lastClanChatTimeTick;
        }
    }

    public void UpdateLastClanChatTimeTick()
    {
        if (lastClanChatInfo == null)
            return;

        // Saves the latest chat's tick so isNewClanChatMessage reads false until a newer message
        // becomes lastClanChatInfo.
        lastClanChatTimeTick = lastClanChatInfo.SubmitDateTime.Ticks;
    }
    #endregion

    /// <summary>
    /// Both are cleared by Reset, and SetMyClanSkill replaces them together; the request methods
    /// below replace them one at a time.
    /// </summary>
    public ClanSkillSlotItem clanSkillSlotInfo { get; private set; }
    public List<ClanSkillItem> clanSkillItemList { get; private set; }

    public static bool IsClanDefenseSkillMode
    {
        get
        {
            // Both mode checks return false when the GameManager singleton is not available,
            // instead of touching it.
            if (MonoSingleton<GameManager>.available)
                return MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ClanDefenseSkillMode);

            return false;
        }
    }

    public static bool IsClanDefenseGloveMode
    {
        get
        {
            if (MonoSingleton<GameManager>.available)
                return MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ClanDefenseGloveMode);

            return false;
        }
    }

    public List<BaseSkillItem> playerDefenceSkillList
    {
        get
        {
            if (clanWarDefenceInfo == null)
                return null;

            // Unlike the glove list, whatever GetSkillItem returns is added without filtering, so
            // the list holds four entries in slot order 1 to 4.
            List<BaseSkillItem> list = new List<BaseSkillItem>();

            BaseSkillItem item = GameManager.player.GetSkillItem(clanWarDefenceInfo.SkillId1);
            list.Add(item);

            item = GameManager.player.GetSkillItem(clanWarDefenceInfo.SkillId2);
            list.Add(item);

            item = GameManager.player.GetSkillItem(clanWarDefenceInfo.SkillId3);
            list.Add(item);

            item = GameManager.player.GetSkillItem(clanWarDefenceInfo.SkillId4);
            list.Add(item);

            return list;
        }
    }

    public void RequestOpenClanSkillSlot(byte slotIdx, ClanService.OnClanSkillSlotOpenResult resultCallback)
    {
        // Has no clan guard. On success the player's SpiritGold is set to the returned amount, and
        // the slot info is replaced only when the response includes one.
        ClanService.RequestOpenClanSkillSlot(slotIdx, (result, spiritGold, skillSlotInfo) =>
        {
            if (result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.SpiritGold = spiritGold;

                if (skillSlotInfo != null)
                {
                    clanSkillSlotInfo = skillSlotInfo;
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, spiritGold, skillSlotInfo);
            }
        });
    }

    public void RequestUpdateClanSkillSlot(byte slot_idx, short slot_skill_id, ClanService.OnUpdateClanSkillSlotResult resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // Keeps the old slot info when the response carries none; the callback runs on every
        // outcome.
        ClanService.RequestUpdateClanSkillSlot(slot_idx, slot_skill_id, (result, skillSlotInfo) =>
        {
            if (result.isSuccess)
            {
                if (skillSlotInfo != null)
                {
                    clanSkillSlotInfo = skillSlotInfo;
                }
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, skillSlotInfo);
            }
        });
    }

    //클랜 스킬 구매
    public void RequestPurchaseClanSkill(short clan_skill_id, ClanService.OnPurchaseClanSkillResult resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        // A member with Normal position or lower returns silently. If the own member entry has not
        // been loaded, the request goes to the server unchecked.
        if (myClanMemberInfo != null && myClanMemberInfo.Position <= (short)ClanPositionType.Normal)
            return;

        ClanService.RequestPurchaseClanSkill(ClanIdx, clan_skill_id, (result, remainMoneyType, remainMoneyAmount, clanSkillItem) =>
        {
            if (result.isSuccess)
            {
                if (clanSkillItemList == null)
                    clanSkillItemList = new List<ClanSkillItem>();

                if (clanSkillItem != null)
                {
                    // Inserts or updates by Skill_ID. Example: buying skill 7 when the list holds
                    // 3 and 7 replaces the entry for 7, while buying 9 appends it.
                    int indx = clanSkillItemList.FindIndex(x => x.Skill_ID == clanSkillItem.Skill_ID);
                    if (clanSkillItemList.Count <= 0 || indx == -1)
                    {
                        clanSkillItemList.Add(clanSkillItem);
                    }
                    else
                    {
                        clanSkillItemList[indx] = clanSkillItem;
                    }
                }

                RefreshRemainMoney(remainMoneyType, remainMoneyAmount);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, remainMoneyType, remainMoneyAmount, clanSkillItem);
            }
        });
    }

    public void RequestUpgradeClanSkill(int clan_skill_id, int ability_id, int ability_lv, ClanService.OnUpgradeClanSkillResult resultCallback)
    {
        if (ClanIdx <= 0)
            return;

        if (myClanMemberInfo != null && myClanMemberInfo.Position <= (short)ClanPositionType.Normal)
            return;

        ClanService.RequestUpgradeClanSkill(ClanIdx, clan_skill_id, ability_id, ability_lv, (result, remainMoneyType, remainMoneyAmount, clanSkillItem) =>
        {
            if (result.isSuccess)
            {
                // Same insert-or-update as the purchase, but it needs an existing list and does
                // not create one.
                if (clanSkillItemList != null && clanSkillItem != null)
                {
                    int indx = clanSkillItemList.FindIndex(x => x.Skill_ID == clanSkillItem.Skill_ID);
                    if (clanSkillItemList.Count <= 0 || indx == -1)
                    {
                        clanSkillItemList.Add(clanSkillItem);
                    }
                    else
                    {
                        clanSkillItemList[indx] = clanSkillItem;
                    }
                }

                RefreshRemainMoney(remainMoneyType, remainMoneyAmount);
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result);
            }

            if (resultCallback != null)
            {
                resultCallback(result, remainMoneyType, remainMoneyAmount, clanSkillItem);
            }
        });
    }

    /// <summary>
    /// The flag selects the three defence clan skill slots; otherwise the four regular defence
    /// skill slots are checked.
    /// </summary>
    public bool IsEquippedDefenceSkill(int skillId, bool isDefenseClanSkill = false)
    {
        if (clanWarDefenceInfo == null)
            return false;

        if (isDefenseClanSkill)
            return clanWarDefenceInfo.DefenseClanSkillSlot_1 == skillId || clanWarDefenceInfo.DefenseClanSkillSlot_2 == skillId || clanWarDefenceInfo.DefenseClanSkillSlot_3 == skillId;
        else
            return clanWarDefenceInfo.SkillId1 == skillId || clanWarDefenceInfo.SkillId2 == skillId || clanWarDefenceInfo.SkillId3 == skillId || clanWarDefenceInfo.SkillId4 == skillId;
    }

    /// <summary>
    /// Returns the first matching slot number, 1 to 3 for clan skills or 1 to 4 for regular skills,
    /// or SkillExtension.defaultSlotIndex when nothing matches.
    /// </summary>
    public int GetDefenceSkillSlotIdx(int skillId, bool isDefenseClanSkill = false)
    {
        if (clanWarDefenceInfo == null)
            return SkillExtension.defaultSlotIndex;

        if (isDefenseClanSkill)
        {
            if (clanWarDefenceInfo.DefenseClanSkillSlot_1 == skillId)
                return 1;
            else if (clanWarDefenceInfo.DefenseClanSkillSlot_2 == skillId)
                return 2;
            else if (clanWarDefenceInfo.DefenseClanSkillSlot_3 == skillId)
                return 3;
        }
        else
        {
            if (clanWarDefenceInfo.SkillId1 == skillId)
                return 1;
            else if (clanWarDefenceInfo.SkillId2 == skillId)
                return 2;
            else if (clanWarDefenceInfo.SkillId3 == skillId)
                return 3;
            else if (clanWarDefenceInfo.SkillId4 == skillId)
                return 4;
        }

        return SkillExtension.defaultSlotIndex;
    }

    /// <summary>
    /// Only the clan-skill path can find a slot; the regular path always returns the default. A
    /// slot counts as empty if its id is 0 or below, or equals SkillExtension.defaultSkillId, and
    /// it must be within OpenSlotCount. Example: 2 open slots holding 5 and 0 give 2.
    /// </summary>
    public int GetEmptyDefenceSkillSlotIndex(bool isDefenseClanSkill = false)
    {
        if (clanWarDefenceInfo == null || GameManager.player == null)
            return SkillExtension.defaultSlotIndex;

        if (isDefenseClanSkill)
        {
            int openSlotCount = clanSkillSlotInfo != null ? clanSkillSlotInfo.OpenSlotCount : 0;
            if (openSlotCount >= 1 && (clanWarDefenceInfo.DefenseClanSkillSlot_1 <= 0 || clanWarDefenceInfo.DefenseClanSkillSlot_1 == SkillExtension.defaultSkillId))
                return 1;
            else if (openSlotCount >= 2 && (clanWarDefenceInfo.DefenseClanSkillSlot_2 <= 0 || clanWarDefenceInfo.DefenseClanSkillSlot_2 == SkillExtension.defaultSkillId))
                return 2;
            else if (openSlotCount >= 3 && (clanWarDefenceInfo.DefenseClanSkillSlot_3 <= 0 || clanWarDefenceInfo.DefenseClanSkillSlot_3 == SkillExtension.defaultSkillId))
                return 3;
        }

        return SkillExtension.defaultSlotIndex;
    }

    /// <summary>
    /// Here a slot is empty only when its id is 0 or below. The defence path reads the defence clan
    /// slots and the normal path reads the clan skill slots, both limited by OpenSlotCount.
    /// </summary>
    public int GetEmptyClanSkillSlotIdx(bool isDefenseClanSkill = false)
    {
        if (clanSkillSlotInfo == null)
            return SkillExtension.defaultSlotIndex;

        if (isDefenseClanSkill)
        {
            if (clanWarDefenceInfo == null)
                return SkillExtension.defaultSlotIndex;

            if (clanSkillSlotInfo.OpenSlotCount >= 1 && clanWarDefenceInfo.DefenseClanSkillSlot_1 <= 0) return 1;
            if (clanSkillSlotInfo.OpenSlotCount >= 2 && clanWarDefenceInfo.DefenseClanSkillSlot_2 <= 0) return 2;
            if (clanSkillSlotInfo.OpenSlotCount >= 3 && clanWarDefenceInfo.DefenseClanSkillSlot_3 <= 0) return 3;
        }
        else
        {
            if (clanSkillSlotInfo.OpenSlotCount >= 1 && clanSkillSlotInfo.ClanSkillSlot_1 <= 0) return 1;
            if (clanSkillSlotInfo.OpenSlotCount >= 2 && clanSkillSlotInfo.ClanSkillSlot_2 <= 0) return 2;
            if (clanSkillSlotInfo.OpenSlotCount >= 3 && clanSkillSlotInfo.ClanSkillSlot_3 <= 0) return 3;
        }
        return SkillExtension.defaultSlotIndex;
    }

    /// <summary>
    /// True when the skill id appears in the cached clan skill list; a null or empty list gives
    /// false.
    /// </summary>
    public bool IsOwnClanSkillItem(int skill_id)
    {
        if (clanSkillItemList == null || clanSkillItemList.Count <= 0)
            return false;

        return clanSkillItemList.Exists(x => x.Skill_ID == skill_id);
    }

    /// <summary>
    /// Returns the first cached item with that id, or null when the list is null, empty or has no
    /// match.
    /// </summary>
    public ClanSkillItem GetClanSkillItem(int skill_id)
    {
        if (clanSkillItemList == null || clanSkillItemList.Count <= 0)
            return null;

        return clanSkillItemList.Find(x => x.Skill_ID == skill_id);
    }

    public bool IsEquippedClanSkill(int skill_id)
    {
        // The current game mode chooses the source: in the clan defence skill mode the defence
        // slots, otherwise the clan skill slots.
        if (IsClanDefenseSkillMode)
        {
            if (clanWarDefenceInfo == null)
                return false;

            return clanWarDefenceInfo.DefenseClanSkillSlot_1 == skill_id || clanWarDefenceInfo.DefenseClanSkillSlot_2 == skill_id || clanWarDefenceInfo.DefenseClanSkillSlot_3 == skill_id;
        }
        else
        {
            if (clanSkillSlotInfo == null)
                return false;

            return clanSkillSlotInfo.ClanSkillSlot_1 == skill_id || clanSkillSlotInfo.ClanSkillSlot_2 == skill_id || clanSkillSlotInfo.ClanSkillSlot_3 == skill_id;
        }
    }

    public int GetEquippedClanSkillToSlotIdx(int skill_id, bool isDefenseClanSkill = false)
    {
        // clanSkillSlotInfo must exist even on the defence path. Off that path, the slot number is
        // the position in GetClanSkillSlotList plus 1. Example: [4, 7, 0] with skill 7 gives 2.
        if (clanSkillSlotInfo == null)
            return SkillExtension.defaultSlotIndex;

        if (isDefenseClanSkill)
        {
            if (clanWarDefenceInfo == null)
                return SkillExtension.defaultSlotIndex;

            if (clanWarDefenceInfo.DefenseClanSkillSlot_1 == skill_id) return 1;
            if (clanWarDefenceInfo.DefenseClanSkillSlot_2 == skill_id) return 2;
            if (clanWarDefenceInfo.DefenseClanSkillSlot_3 == skill_id) return 3;

            return SkillExtension.defaultSlotIndex;
        }
        else
        {
            List<int> list = clanSkillSlotInfo.GetClanSkillSlotList();
            if (list == null || list.Count <= 0)
            {
                return SkillExtension.defaultSlotIndex;
            }

            int index = list.FindIndex(skillId => skillId == skill_id);
            if (index == -1)
            {
                return SkillExtension.defaultSlotIndex;
            }

            return index + 1;
        }
    }

    /// <summary>
    /// Slot numbers 1 to 3 map to the three defence clan skill slots; any other number, or missing
    /// defence info, gives SkillExtension.defaultSkillId.
    /// </summary>
    public int GetDefenseClanSkill(int slot_idx)
    {
        if (clanWarDefenceInfo == null)
            return SkillExtension.defaultSkillId;

        switch (slot_idx)
        {
            case 1:
                return clanWarDefenceInfo.DefenseClanSkillSlot_1;
            case 2:
                return clanWarDefenceInfo.DefenseClanSkillSlot_2;
            case 3:
                return clanWarDefenceInfo.DefenseClanSkillSlot_3;
            default:
                return SkillExtension.defaultSkillId;
        }
    }
}
