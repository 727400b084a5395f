/*
 * Runs the client side of a challenger match. Each public request method builds a JsonData body
 * and sends it to a server route through MaldivesUnityController.SendPacket. In the reply callback
 * it pushes the returned data into managers such as PCDataManager, AdManager and RewardService,
 * then hands the results to a caller-supplied delegate. The methods follow a match's steps:
 * RequestMatchPlayer picks an opponent, StartGame opens the match and applies enemy play data,
 * DownRecovery and SendBreakTimeResult run during play, and GameResult settles it. All state is
 * static: a short-lived cache of candidate opponent ids that RequestMatchPlayer fills and
 * consumes, and the unexpected-mission status that StartGame sets and GameResult reads.
 */
using Champion.Advertisement;
using Champion.Game;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Advertisement;
using Marlboro.Clan;
using Marlboro.Common;
using Marlboro.DivisionLeague;
using Marlboro.GameItem;
using Marlboro.MatchBot;
using Marlboro.MatchRound;
using Marlboro.PromoterMatch;
using Marlboro.Rewards;
using Evdebex.Skill;
using Marlboro.SuperRich;
using Marlboro.UnexpectedMission;
using Marlboro.UserData;
using Marlboro.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchService
{
    /// <summary>
    /// Invoked after the start request whether or not it succeeded. On failure leaderScore is null
    /// and superrichStaffMissionId is int.MinValue, the same value used when the server names no
    /// mission or names one missing from SuperRichMissionTable.
    /// </summary>
    public delegate void OnStartResult( MaldivesResult result, DivisionRankingItem leaderScore, int superrichStaffMissionId );
    public delegate void OnDownRecoveryResult( MaldivesResult result );
    public delegate void OnMatchingResult( MaldivesResult result );
    public delegate void OnSearchResult( MaldivesResult result, PcCharacterData enemy, List<ClanSkillItem> clan_skill_list, ClanSkillSlotItem clan_skill_slot, List<SearchUserProfile> userProfile );
    public delegate void OnRetryWinningBonus( MaldivesResult result, GameItemReward reward );
    public delegate void OnBrakeProtect( MaldivesResult result );
    /// <summary>
    /// Receives the settled match. When the request fails or changeWeek is true, every value except
    /// lootableGold and changeWeek keeps its default of null or zero.
    /// </summary>
    public delegate void OnGameResult( MaldivesResult result, MatchResult gameResult, DivisionRankingItem leaderScore, long lootedGold, int curTrophy, int trophyDelta, int boxShapeIndex, int boxCount, long lootableGold, List<GameItemReward> rewards, List<PlayLog> logList, bool changeWeek );

    /// <summary>
    /// Member ids of candidate opponents from the last search reply, handed out one per search from
    /// the front while the cache is fresh.
    /// </summary>
    static List<long> searchUserList = new List<long>();
    /// <summary>
    /// Holds default(DateTime), which is DateTime.MinValue, until ResetSearchUserListData runs, so
    /// the cache counts as expired before the first successful search fills it.
    /// </summary>
    static DateTime searchUserListExpiredTime;
    /// <summary>
    /// The full profile list from the last non-empty search reply; it goes to every successful
    /// search callback, even when that reply's own list was empty.
    /// </summary>
    static List<SearchUserProfile> searchMatchUserList = new List<SearchUserProfile>();

    /// <summary>
    /// Cleared together by ResetSearchData when a search is cancelled.
    /// </summary>
    static int searchCount = 0, searchIdx = 0;
    static DateTime? searchStartTime = null;

    #region Option
    /// <summary>
    /// Filled once by GetBotGreeting and reused afterwards; null means it is not built yet.
    /// </summary>
    private static List<string> botMemos = null;
    /// <summary>
    /// Set or cleared by every successful StartGame and read by GameResult to fill the mission
    /// fields of the match analytics.
    /// </summary>
    static UnexpectedMissionStatus _unexpectedMissionStatus = null;
    /// <summary>
    /// Results of the latest settled match; null means the reply carried no such value.
    /// </summary>
    static long? _unexpectedMissionLootedGold = null;
    static int? _unexpectedMissionChangedLeaderScore = null;
    public static long? unexpectedMissionLootedGold => _unexpectedMissionLootedGold;
    public static int? unexpectedMissionChangedLeaderScore => _unexpectedMissionChangedLeaderScore;
    #endregion

    #region Logic
    /// <summary>
    /// The device-local day of week, sent to the server as the current week index when a game
    /// starts.
    /// </summary>
    static int GetCurrentWeekIndex()
    {
        return GameCustomDataService.DeviceLocalDayOfWeek;
    }

    /// <summary>
    /// Reads the opponent from GameManager.instance.searchedData, so a search must have filled it
    /// before this call.
    /// </summary>
    public static void StartGame( OnStartResult result )
    {
        JsonData req_json = new JsonData();
        long enemy_memebr_idx = GameManager.instance.searchedData.memberIdx;
        req_json["ENEMY_MEMBER_IDX"] = enemy_memebr_idx;
        req_json["CURRENT_WEEK_IDX"] = GetCurrentWeekIndex();

        MaldivesUnityController.Instance.SendPacket( "ChallengerMatch/requestGameStart", req_json, ( start_result, req, ack ) =>
        {
            DivisionRankingItem divisionRankingItem = null;
            // int.MinValue marks "no staff mission" for the callback.
            int superrichStaffMissionId = int.MinValue;
            if( start_result.isSuccess == true )
            {
                if( ack.ContainsKey( "SUPER_STAFF_MISSION_ID" ) == true )
                {
                    superrichStaffMissionId = ( int )ack["SUPER_STAFF_MISSION_ID"];
                    SuperRichMissionData missionData = SuperRichMissionTable.Instance.GetSuperRichStaffData( superrichStaffMissionId );
                    // An id the local table does not know falls back to the sentinel, so callers
                    // never look up a missing mission.
                    if( missionData == null )
                    {
                        superrichStaffMissionId = int.MinValue;
                    }
                }

                if( ack.ContainsKey( "SUPERRICH_INFO" ) == true )
                {
                    // Super rich info is replaced only when the reply carries it.
                    PCDataManager.Instance.InitSuperRich( JsonMapper.ToObject<List<SuperRichInfo>>( ack["SUPERRICH_INFO"].ToJson() ) );
                }
                PCDataManager.Instance.RefreshProfile( ack );

                if( ack.ContainsKey( "DIVISION_LEAGUE_SCORE" ) == true )
                {
                    divisionRankingItem = JsonMapper.ToObject<DivisionRankingItem>( ack["DIVISION_LEAGUE_SCORE"].ToJson() );
                }

                if( ack.ContainsKey( "PROMOTERMATCH_INFO" ) == true )
                {
                    PromoterMatchInfo promoterMatchInfo = JsonMapper.ToObject<PromoterMatchInfo>( ack["PROMOTERMATCH_INFO"].ToJson() );
                }

                // Replaced or cleared on every successful start, so GameResult reports this
                // match's mission and not one from an earlier match.
                if( ack.ContainsKey( "UNEXPECTED_MISSION_KEY" ) == true )
                {
                    _unexpectedMissionStatus = JsonMapper.ToObject<UnexpectedMissionStatus>( ack["UNEXPECTED_MISSION_KEY"].ToJson() );
                }
                else
                {
                    _unexpectedMissionStatus = null;
                }

                AdManager.Instance.Refresh( ack );
                PCDataManager.Instance.RefreshFreeSearch();

                // Uses the profile that RequestMatchPlayer stored in
                // ReplayService.matchTargetProfile.
                StaffManager.Instance.SetEnemyStaffInfo( ReplayService.matchTargetProfile );

                // Applied last, after profile, ad and free-search state are refreshed.
                ApplyPlayData( ack );
            }

            // The callback also runs on failure, with the default values set above.
            if( result != null )
            {
                result.Invoke( start_result, divisionRankingItem, superrichStaffMissionId );
            }
        } );
    }

    /// <summary>
    /// Pushes enemy data from a server reply into the Npc and the AI: the break-time action counts,
    /// the enemy's play log and the GAME_PLAY_DATA block. The first two are skipped when their key
    /// is absent, and a null ack returns at once.
    /// </summary>
    public static void ApplyPlayData( JsonData ack )
    {
        if( ack == null )
        {
            return;
        }
        if( ack.ContainsKey( "ENEMY_USER_DATA" ) == true )
        {
            Marlboro.UserData.ProfileData profile = MaldivesUnity.LitJson.JsonMapper.ToObject<Marlboro.UserData.ProfileData>( ack["ENEMY_USER_DATA"].ToJson() );
            if( profile != null )
            {
                Npc.instance.ApplyBreakTimeAction( profile.BreakTimeHpRecoveryCount, profile.BreakTimeRageCount );
            }     
        }
        if( ack.ContainsKey( "ENEMY_LOG_DATA" ) == true )
        {
            List<PlayLog> playLog_list = ack["ENEMY_LOG_DATA"].ParseArray<PlayLog>();
            Npc.instance.SetPlayLog( playLog_list );
        }

        // ApplyGamePlayData ignores a null result, so a reply without usable play data changes
        // nothing further.
        GamePlayData playData = ack.ToObject<GamePlayData>( "GAME_PLAY_DATA" );
        ApplyGamePlayData( playData );
    }

    /// <summary>
    /// Callback-shaped adapter that ignores the request result and applies whatever play data
    /// arrives.
    /// </summary>
    static void OnRequestGamePlayData( MaldivesResult result, GamePlayData playData )
    {
        ApplyGamePlayData( playData );
    }

    /// <summary>
    /// Copies the play data to both the searched opponent data and the AI agent driving
    /// GameManager.enemy; each target is skipped when it is absent.
    /// </summary>
    static void ApplyGamePlayData( GamePlayData playData )
    {
        if( playData == null )
        {
            return;
        }
        if( GameManager.instance.searchedData != null )
        {
            GameManager.instance.searchedData.SetPlayData( playData );
        }

        AiAgent agent = AiManager.Instance.FindAgent( GameManager.enemy );
        if( agent != null )
        {
            agent.Set( playData );
        }
    }

    /// <summary>
    /// curImmediatelyCount is sent as is. With ad true the "InstantRecovery" ad unit id is
    /// attached, and if the table has no such unit the request goes out without ad data.
    /// </summary>
    public static void DownRecovery( int curImmediatelyCount, bool ad, OnDownRecoveryResult result )
    {
        JsonData req_json = new JsonData();
        req_json["CURRENT_IMMEDIATELY_COUNT"] = curImmediatelyCount;
        int? adid = null;
        if( ad == true )
        {
            AdUnitData adUnitData = AdTable.Instance.Get( "InstantRecovery" );
            if( adUnitData != null )
            {
                adid = adUnitData.ID;
                AdService.Set( req_json, adUnitData.ID );
            }
        }

        MaldivesUnityController.Instance.SendPacket( "MatchBase/requestDownRecovery", req_json, ( recovery_result, req, ack ) =>
        {
            // Ad and profile state refresh only on success; the callback runs either way.
            if( recovery_result.isSuccess == true )
            {
                AdManager.Instance.Refresh( ack );
                PCDataManager.Instance.RefreshProfile( ack );
            }

            if( result != null )
            {
                result.Invoke( recovery_result );
            }
        } );
    }

    /// <summary>
    /// Sends an empty body. On success it refreshes the profile and marks gold protection broken
    /// locally; on failure it shows a generic server-failure popup. The callback runs in both
    /// cases.
    /// </summary>
    public static void BreakAllProtect( OnBrakeProtect result )
    {
        MaldivesUnityController.Instance.SendPacket( "ChallengerMatch/breakProtect", new JsonData(), ( action_result, req, ack ) =>
        {
            if( action_result.isSuccess == true )
            {
                PCDataManager.Instance.RefreshProfile( ack );
                PCDataManager.Instance.OnBreakGoldProtect();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed( action_result );
            }

            if( result != null )
            {
                result.Invoke( action_result );
            }
        } );
    }

    /// <summary>
    /// Only the first entry of REWARD_DATA goes to the callback as the winning reward, but the
    /// whole list is applied through RewardService. The reward stays null when the list is empty or
    /// the request fails.
    /// </summary>
    public static void RetryWinningBonus( OnRetryWinningBonus result )
    {
        JsonData req_json = new JsonData();

        MaldivesUnityController.Instance.SendPacket( "MatchBase/RequestRetryWinningBonus", req_json, ( retry_result, req, ack ) =>
        {
            GameItemReward winning_reward = null;
            if( retry_result.isSuccess == true )
            {

                List<GameItemReward> rewards = JsonMapper.ToObject<List<GameItemReward>>( ack["REWARD_DATA"].ToJson() );
                if( rewards != null && rewards.Count > 0 )
                {
                    winning_reward = rewards[0];
                }
                RewardService.ApplyReward( rewards );

                PCDataManager.Instance.RefreshProfile( ack );

                // Achievement checks run after the rewards and profile are applied, so they see
                // the new item counts.
                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();
            }

            if( result != null )
            {
                result.Invoke( retry_result, winning_reward );
            }
        } );
    }

    /// <summary>
    /// Must run while GameManager.player, GameManager.enemy and searchedData still hold the
    /// finished match, since all analytics and battle points are read from them.
    /// </summary>
    public static void GameResult( OnGameResult result )
    {
        Character player = GameManager.player;
        Character npc = GameManager.enemy;
        JsonData req_json = new JsonData();

        // Surrender is checked before isPlayerWin, so a player who surrendered is reported as the
        // loser even when isPlayerWin is true.
        eWinnerType winner = eWinnerType.Player;
        if( player.gameResultAttribute.isSurrender == true )
        {
            winner = eWinnerType.Npc;
        }
        else
        {
            winner = GameManager.instance.isPlayerWin == true ? eWinnerType.Player : eWinnerType.Npc;
        }

        // Snapshot of both fighters and the match state; the unexpected-mission fields take fixed
        // fallback values when StartGame stored no mission.
        ChallengerMatchAnalytics analytics = new ChallengerMatchAnalytics
        {
            PlayerLevel = PCDataManager.Instance.level,
            EnemyLevel = GameManager.instance.searchedData.level,
            PlayerCurrentHP = ( int )player.curHP,
            EnemyCurrentHP = ( int )npc.curHP,
            PlayerMaxHP = ( int )player.maxHP,
            EnemyMaxHP = ( int )npc.maxHP,
            Winner = winner,
            PlayedRoundTime = Mathf.CeilToInt( GameTime.totalRoundTime ),
            CurrentRoundCount = GameManager.instance.currentRoundCount,

            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,

            EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
            LootableGolds = GameManager.instance.searchedData.lootableGold,
            EnemyAiID = ( short )GameManager.instance.searchedData.aiUID,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO,
            UnexpectedMissionGroup = ( _unexpectedMissionStatus == null ) ? ( byte )0 : _unexpectedMissionStatus.DifficultGroup,
            NpcMissionIdx = ( _unexpectedMissionStatus == null ) ? ( int )1000 : _unexpectedMissionStatus.NpcMission_Idx,
            ReplayVideoTape = ReplayManager.Instance.currentRecord,
            isAutoPlaying = GameManager.autoMode
        };

        // Serialized to JSON and parsed back into a JsonData node so the analytics nest as an
        // object inside the request body.
        req_json["MATCH_ANALYTICS"] = JsonMapper.ToObject( JsonMapper.ToJson( analytics ) );
        req_json["USER_BATTLE_POINT"] = player.stats.levelTotal;
        req_json["NPC_BATTLE_POINT"] = npc.stats.levelTotal;

        // The staff mission outcome is reported only for an active mission and a player win.
        // SetMissionResult then adds the success flag and, on success, the mission id.
        if( SuperrichMissionManager.Instance.isMissionActive == true && winner == eWinnerType.Player )
        {
            SetMissionResult( req_json );
        }

        MaldivesUnityController.Instance.SendPacket( "ChallengerMatch/requestGameResult", req_json, ( game_result, req, ack ) =>
        {
            MatchResult winItem = null;
            DivisionRankingItem leaderScore = null;
            List<PlayLog> logList = null;
            long lootedGold = 0;
            int curTrophy = 0;
            int trophyDelta = 0;
            int boxShapeIndex = 0;
            int boxCount = 0;
            bool change_week = false;
            List<GameItemReward> rewards = null;
            if( game_result.isSuccess == true )
            {
                // When the server reports a week change, nothing else in the reply is read and the
                // callback gets defaults with changeWeek true.
                change_week = ( bool )ack["CHANGE_WEEKIDX"];
                if( change_week == false )
                {
                    winItem = JsonMapper.ToObject<MatchResult>( ack["MATCH_RESULT"].ToJson() );
                    // Replaces the server's round time with the client's rounded-up value; for
                    // example, 83.2 seconds becomes 84.
                    winItem.PlayedRoundTime = ( long )analytics.PlayedRoundTime;

                    PCDataManager.Instance.RefreshProfile( ack );
                    if( ack.ContainsKey( "MISSION_LOOTED_GOLDS" ) == true )
                    {
                        // Sets the public unexpectedMissionLootedGold; an absent key clears it, so
                        // the value never carries over from an earlier match.
                        _unexpectedMissionLootedGold = ( long )ack["MISSION_LOOTED_GOLDS"];
                    }
                    else
                    {
                        _unexpectedMissionLootedGold = null;
                    }
                    if( ack.ContainsKey( "DIVISION_LEAGUE_SCORE" ) == true )
                    {
                        leaderScore = JsonMapper.ToObject<DivisionRankingItem>( ack["DIVISION_LEAGUE_SCORE"].ToJson() );
                    }
                    // Always cleared on a settled match.
                    _unexpectedMissionChangedLeaderScore = null;

                    logList = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
                    lootedGold = ( long )ack["LOOTED_GOLDS"];
                    trophyDelta = ( int )ack["ADD_TROPHY_COUNT"];

                    if( ack.ContainsKey( "WEALTH_DATA" ) == true )
                    {
                        PlayerWealth newWealth = JsonMapper.ToObject<PlayerWealth>( ack["WEALTH_DATA"].ToJson() );
                        PCDataManager.Instance.InitPlayerWealth( newWealth );
                    }

                    if( ack.ContainsKey( "WINREWARDBOXINDEX" ) == true )
                    {
                        boxShapeIndex = ( int )ack["WINREWARDBOXINDEX"];
                    }
                    else
                    {
                        boxShapeIndex = 0;
                    }

                    if( ack.ContainsKey( "WINREWARDBOXCOUNT" ) == true )
                    {
                        boxCount = ( int )ack["WINREWARDBOXCOUNT"];
                    }
                    else
                    {
                        boxCount = 0;
                    }

                    if( ack.ContainsKey( "REWARD_DATA" ) == true )
                    {
                        rewards = ack["REWARD_DATA"].ParseArray<GameItemReward>();
                    }
                    else
                    {
                        rewards = null;
                    }

                    // A nested USER_DATA block refreshes the profile a second time, after the
                    // top-level refresh above.
                    if( ack.ContainsKey( "USER_DATA" ) == true )
                    {
                        PCDataManager.Instance.RefreshProfile( ack["USER_DATA"] );
                    }

                    // Level-up rewards are applied before the match rewards.
                    RewardService.ApplyReward( winItem.levelupReward );
                    RewardService.ApplyReward( rewards );

                    TimeBoxService.ResultChallengerMatch( ack );
                    ShopService.RefreshPeriodProduct( ack );

                    if( AiManager.available == true )
                    {
                        AiManager.instance.OnMatchResult( ack );
                    }

                    if( ack.ContainsKey( "RANKING_DATA" ) == true )
                    {
                        DivisionRanking ranking = DivisionRanking.Parse( ack["RANKING_DATA"] );
                        DivisionLeagueManager.Instance.RefreshRankingList( ranking );
                    }

                    // Read after every profile refresh, so it already includes this match's trophy
                    // change.
                    curTrophy = ( int )PCDataManager.Instance.LeaderScore;
                }
            }
            if( result != null )
            {
                // lootableGold comes from the searched opponent data, the amount known before the
                // match, not from the reply.
                result.Invoke( game_result, winItem, leaderScore, lootedGold, curTrophy, trophyDelta, boxShapeIndex, boxCount, GameManager.instance.searchedData.lootableGold, rewards, logList, change_week );
            }
        } );
    }

    /// <summary>
    /// Sends a cached candidate id when one is fresh and 0 otherwise, and a reply with candidates
    /// refills the cache for 100 seconds. Example: the reply lists members 7, 9, 7, 12 and picks 9,
    /// so the cache becomes [7, 12] and the next search within 100 seconds sends 7.
    /// </summary>
    public static void RequestMatchPlayer( OpponentSearchType searchType, OnSearchResult result )
    {
        long memberIdx = 0;
        bool isCacheExpired = ( DateTime.UtcNow > searchUserListExpiredTime );
        bool isCacheEmpty = searchUserList.Count == 0;
        if( !isCacheEmpty && !isCacheExpired )
        {
            // Taking the front entry also removes it, so one cache fill never sends the same id
            // twice.
            memberIdx = searchUserList[0];
            searchUserList.RemoveAt( 0 );
        }

        JsonData req_json = new JsonData();
        req_json["SEARCH_MEMBER_IDX"] = memberIdx;
        req_json["PRICE_IS_CASH"] = false;
        PCDataManager.Instance.SetLeaderScore( req_json );

        // Blind clears the cache after the id has been taken. That blind search still sends the
        // id, but any remaining cached ids are dropped.
        switch( searchType )
        {
            case OpponentSearchType.Blind:
                if( searchUserList != null )
                {
                    searchUserList.Clear();
                }
                break;

            // A free search attaches the "LeagueSearch" ad unit id when the table has it.
            case OpponentSearchType.Free:
                AdUnitData adUnitData = AdTable.Instance.Get( "LeagueSearch" );
                if( adUnitData != null )
                {
                    AdService.Set( req_json, adUnitData.ID );
                }
                break;
        }

        MaldivesUnityController.Instance.SendPacket( "ChallengerMatch/requestMatchPlayer", req_json, ( search_result, req, ack ) =>
        {
            if( search_result.isSuccess == true )
            {
                PCDataManager.Instance.RefreshProfile( ack );
                MatchUserProfile enemy = JsonMapper.ToObject<MatchUserProfile>( ack["PICKED_NPC_DATA"].ToJson() );
                List<PlayLog> playLog = null;
                if( ack.ContainsKey( "LOG_LIST" ) == true )
                {
                    playLog = JsonMapper.ToObject<List<PlayLog>>( ack["LOG_LIST"].ToJson() );
                }

                List<SearchUserProfile> searchUserProfileList = JsonMapper.ToObject<List<SearchUserProfile>>( ack["SEARCH_MATCHINFOLIST"].ToJson() );
                // An empty candidate list leaves both caches as they were.
                if( searchUserProfileList.Count != 0 )
                {
                    // Empties the cache and restarts the 100-second window before refilling.
                    ResetSearchUserListData();
                    for( int i = 0; i < searchUserProfileList.Count; i++ )
                    {
                        // Skips member ids repeated within the reply.
                        if( searchUserList.Contains( searchUserProfileList[i].MemberIdx ) == true )
                        {
                            continue;
                        }
                        searchUserList.Add( searchUserProfileList[i].MemberIdx );
                    }
                    // The picked opponent is not kept as a later candidate.
                    searchUserList.Remove( enemy.MemberIdx );
                    searchMatchUserList.Clear();
                    searchMatchUserList = searchUserProfileList;
                }

                // StartGame later reads this profile to set the enemy staff info.
                ReplayService.matchTargetProfile = enemy;
                PlayLogManager.Instance.RefreshPlayLog( playLog );

                AdManager.Instance.Refresh( ack );
                PCDataManager.Instance.RefreshFreeSearch();

                PcCharacterData pcCharacterData = MakeNpcData( enemy );
                if( result != null )
                {
                    result.Invoke( search_result, pcCharacterData, enemy.ClanSkillList, enemy.ClanSkillSlot, searchMatchUserList );
                }
            }
            else
            {
                // LEAGUE_RESEARCH_NEED shows a guide popup whose confirm restarts the client.
                // PARAMETER_MISMATCH refreshes the profile and the ranking, then shows the
                // search-cost synchronization popup.
                if( search_result.errorCode == ( int )PbErrorCode.LEAGUE_RESEARCH_NEED )
                {
                    UIPopupUtil.ShowCommonPopup( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_LeagueResetGuide_Title" ),
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_LeagueResetGuide_Desc" ),
                        true, () =>
                        {
                            MaldivesUnityController.Instance.Restart();
                        } );
                }
                else if( search_result.errorCode == ( int )PbErrorCode.PARAMETER_MISMATCH )
                {
                    PCDataManager.Instance.RefreshProfile( ack );
                    DivisionLeagueManager.Instance.LoadRanking(null);
                    string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_SearchCostSynchronization_Title" );
                    string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_SearchCostSynchronization_Desc" );
                    UIPopupUtil.ShowCommonPopup( title, desc, true, null );
                }

                // Every failure, whether handled above or not, still reaches the callback with
                // null data.
                if ( result != null )
                {
                    result.Invoke( search_result, null, null, null, null );
                }
            }
        } );
    }

    /// <summary>
    /// Public so other code can empty the cache; it also starts a fresh 100-second lifetime from
    /// now.
    /// </summary>
    public static void ResetSearchUserListData()
    {
        searchUserList.Clear();
        searchUserListExpiredTime = DateTime.UtcNow.AddSeconds(100);
    }

    static void ResetSearchData()
    {
        searchStartTime = null;
        searchIdx = 0;
        searchCount = 0;
    }

    /// <summary>
    /// Returns true when any protection is active, after opening the matching confirm popup; both
    /// shields together get the combined popup. A false return means no popup was shown and the
    /// callback is not used.
    /// </summary>
    public static bool CheckProtected( OnBrakeProtect result )
    {
        if( PCDataManager.Instance.IsSuperProtect == true && PCDataManager.Instance.IsGoldProtect == true )
        {
            MatchService.ShowAllProtectBreakPopup( result );
        }
        else if( PCDataManager.Instance.IsSuperProtect == true )
        {
            MatchService.ShowSuperProtectPopup( result );
        }
        else if( PCDataManager.Instance.IsGoldProtect == true )
        {
            MatchService.ShowGoldProtectPopup( result );
        }

        return PCDataManager.Instance.IsSuperProtect == true || PCDataManager.Instance.IsGoldProtect == true;
    }

    static void ShowAllProtectBreakPopup( OnBrakeProtect result )
    {
        string title_id = "Popup_AllShieldBreakWarning_Title";
        string desc_id = "Popup_AllShieldBreakWarning_Desc";

        // The confirm action calls BreakAllProtect with the caller's callback; all three
        // protection popups send that same request.
        UIPopupUtil.ShowCommonPopup( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( title_id ), 
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( desc_id ), 
            CommonPopupType.OK_CANCEL, () => { BreakAllProtect( result ); } );
    }

    static void ShowGoldProtectPopup( OnBrakeProtect result )
    {
        bool isAutoing = PCDataManager.Instance.isLootingProtect;

        // The auto-shield wording is used while PCDataManager.isLootingProtect is set.
        string title_id = isAutoing == true ? "Popup_GoldShieldBreakWarning_AutoShield_Title" : "Popup_GoldShieldBreakWarning_Title";
        string desc_id = isAutoing == true ? "Popup_GoldShieldBreakWarning_AutoShield_Desc" : "Popup_GoldShieldBreakWarning_Desc";

        UIPopupUtil.ShowCommonPopup( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( title_id ), 
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( desc_id ), 
            CommonPopupType.OK_CANCEL, () => { BreakAllProtect( result ); } );
    }

    static void ShowSuperProtectPopup( OnBrakeProtect result )
    {
        bool isAutoing = PCDataManager.Instance.IsSuperProtect;

        string title_id = "Popup_SuperShieldBreakWarning_Title";
        string desc_id = "Popup_SuperShieldBreakWarning_Desc";

        UIPopupUtil.ShowCommonPopup( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( title_id ), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( desc_id ), 
            CommonPopupType.OK_CANCEL, () => { BreakAllProtect( result ); } );
    }

    /// <summary>
    /// Converts a search profile into the PcCharacterData used for the opponent; a null skill list
    /// becomes an empty one.
    /// </summary>
    public static PcCharacterData MakeNpcData( MatchUserProfile profile )
    {
        ProfileData profileData = new ProfileData
        {
            Level = profile.UserLevel,
            ProfileImageUrl = profile.ProfileImgUrl,
            UserName = profile.UserName,
            IntroMessage = profile.IntroMsg,
            Country = profile.Country,
            MemberIdx = profile.MemberIdx
        };

        PcCharacterData pcCharacterData = new PcCharacterData();
        pcCharacterData.costumeList = profile.Costumes;
        pcCharacterData.stats = profile.StatData;
        pcCharacterData.lootableGold = profile.LootableGolds;
        // subGearItems receives the full gear list, while armorItem holds only the armor subset.
        pcCharacterData.equipGearItem = GetMainGlove( profile );
        pcCharacterData.subGearItems = GetSubGearItems( profile );
        pcCharacterData.acquirableLeaderScore = profile.AcquirableLeaderScore;
        pcCharacterData.vipInfo = profile.VipData;
        pcCharacterData.armorItem = GetArmorItem( profile );
        pcCharacterData.LeaderScore = profile.SCORE;
        pcCharacterData.SuperRichSlotData = profile.SuperrichSlot;
        List<BaseSkillItem> skillItems = new List<BaseSkillItem>();

        if( profile.Skills != null )
        {
            // Upcasts each skill to BaseSkillItem in a new list that shares the same item objects.
            skillItems = profile.Skills.ConvertAll<BaseSkillItem>( p => { return p; } );
        }
        pcCharacterData.SetProfileData( profileData );
        pcCharacterData.SetSkills( skillItems, profile.SkillSlots );

        return pcCharacterData;
    }

    /// <summary>
    /// Looks up each gear id in GameItemTable and keeps those of armor type in their original
    /// order. For example, a glove plus two armor pieces yields a list of the two armor items.
    /// </summary>
    public static List<GearItem> GetArmorItem( MatchUserProfile matcheUser )
    {
        List<GearItem> gears = new List<GearItem>();

        foreach( GearItem gearItem in matcheUser.GearItems )
        {
            GearItemData dum = GameItemTable.Instance.GetGear( gearItem.id );
            if( dum.gearItemType == GearItemType.Armor )
            {
                gears.Add( gearItem );
            }
        }
        return gears;
    }

    public static GearItem GetMainGlove( MatchUserProfile matcheUser )
    {
        return matcheUser.GetOutfitGear();
    }

    public static List<GearItem> GetSubGearItems( MatchUserProfile matcheUser )
    {
        return matcheUser.GearItems;
    }

    /// <summary>
    /// Resets the search counters and stops the coroutine that the current game mode runs under the
    /// name "SearchBoxer". Stopping by string only affects coroutines that were started by that
    /// name.
    /// </summary>
    public static void SearchCancel()
    {
        ResetSearchData();
        GameManager.instance.curGameMode.StopCoroutine( "SearchBoxer" );
    }

    /// <summary>
    /// Builds the greeting list once, from ids made of the template id and a three-digit number
    /// starting at 001. With a count of 3 it tries template001 through template003 and skips any id
    /// missing from StringTable.
    /// </summary>
    public static string GetBotGreeting()
    {
        if( botMemos == null )
        {
            string templateID = Constants.instance._BotGreetingStringId;
            botMemos = new List<string>( Constants.instance._BotGreetingStringCount );
            for( int i = 0; i < Constants.instance._BotGreetingStringCount; i++ )
            {
                string provokeId = string.Format( "{0}{1}", templateID, ( i + 1 ).ToString( "000" ) );
                if( StringTable.Instance.IsExist( provokeId ) == true )
                {
                    botMemos.Add( StringTable.Instance.GetItem( provokeId ) );
                }
            }
        }

        // If no id existed, the list stays empty and is never rebuilt, so every later call returns
        // the fallback next-round guide string.
        if( botMemos != null && botMemos.Count <= 0 )
        {
            return StringTable.Instance.GetItem( "InGameBreakEnd_Guide_NextRound" );
        }
        else
        {
            // The integer Range excludes its upper bound, so the index is always valid.
            return botMemos[UnityEngine.Random.Range( 0, botMemos.Count )];
        }
    }

    /// <summary>
    /// Fire-and-forget report of both break-time choices to the given url. It is skipped when no
    /// match is loaded or the opponent is a bot.
    /// </summary>
    public static void SendBreakTimeResult( string url, int playerChoice, int enemyChoice )
    {
        if( GameManager.available == false || GameManager.instance.searchedData == null )
        {
            return;
        }
        if( Marlboro.Common.CommonLogicFunc.IsBotData( GameManager.instance.searchedData.memberIdx ) == true )
        {
            return;
        }

        JsonData req_json = new JsonData();
        req_json["ENEMY_MEMBER_IDX"] = GameManager.instance.searchedData.memberIdx;
        req_json["ENEMY_CHOICE"] = enemyChoice;
        req_json["MY_CHOICE"] = playerChoice;
        MaldivesUnityController.Instance.SendPacket( url, req_json );
    }

    // 럭키 미션 데이터 초기화
    public static void ClearUnexpectedMissionData()
    {
        // After this, both public getters return null until the next GameResult fills them.
        _unexpectedMissionStatus = null;
        _unexpectedMissionLootedGold = null;
        _unexpectedMissionChangedLeaderScore = null;
    }

    /// <summary>
    /// Null until a successful StartGame reports a mission, and again after
    /// ClearUnexpectedMissionData.
    /// </summary>
    public static UnexpectedMissionStatus GetUnexpectedMissionStatus()
    {
        return _unexpectedMissionStatus;
    }

    /// <summary>
    /// Writes into the given request body; the mission id is added only when the mission succeeded.
    /// </summary>
    static void SetMissionResult( JsonData json )
    {
        bool success = SuperrichMissionManager.Instance.IsSuccess();
        json["SUCCESS_STAFF_MISSION"] = success;
        if( success == true )
        {
            json["SUCCESS_STAFF_MISSION_ID"] = SuperrichMissionManager.Instance.MissionId;
        }
    }

    /// <summary>
    /// Attaches the "MissionBonus" ad unit id when the table has one and always adds the staff
    /// mission result. The callback gets 0 as the added value when the request fails or the reply
    /// has no AD_BONUS_VALUE.
    /// </summary>
    public static void RequestSuperRichMissionAdBonus( Action<MaldivesResult, int> callback )
    {
        JsonData json = new JsonData();
        int adId = 0;
        AdUnitData adData = AdTable.Instance.Get( "MissionBonus" );
        if( adData != null )
        {
            adId = adData.ID;
            AdService.Set( json, adId );
        }
        SetMissionResult( json );

        MaldivesUnityController.Instance.SendPacket( "ChallengerMatch/RequestMissionAdBonus", json, ( result, req, ack ) =>
        {
            int addedValue = 0;
            if( result.isSuccess == true )
            {
                if ( ack.ContainsKey( "AD_BONUS_VALUE" ) )
                {
                    addedValue = ( int )ack[ "AD_BONUS_VALUE" ]; // 추가된 보상 
                }    
                AdManager.Instance.Refresh( ack );
                PCDataManager.Instance.RefreshProfile( ack );
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed( result );
            }

            if ( callback != null )
            {
                callback( result, addedValue );
            }
        } );
    }
    #endregion
}
