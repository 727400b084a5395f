/*
 * Shows the reward and stamina cost of a ranker or revenge match against the opponent found by the
 * search. Init records the current game mode first, because both the reward lookup and the stamina
 * cost switch on it. It then prepares the opponent comparison and fills the UI from the
 * GameManager's searched data. Close hides the preview and closes the comparison.
 */
using Marlboro.StringTable;
using Marlboro.Npc;
using Champion.UI;
using Marlboro.Xml;

using UnityEngine;
using System;

/// <summary>
/// 다이나믹 매치에서 각 모드의 경기 정보를 표시하기 위한 컴포넌트
/// </summary>
public class ChallengeMatchPreview : MonoBehaviour, IMatchPreview
{
    #region UI
    [SerializeField]
    private UILabelHelper _staminaCost;
    /// <summary>
    /// One entry per game type, set in the inspector; the first entry whose type matches the
    /// current mode is used.
    /// </summary>
    [SerializeField]
    private RewardInfo[] _rewardInfo;
    [SerializeField]
    private OpponentCompare _opponentCompare;
    #endregion

    #region field
    private GameType _curGameType;
    #endregion
    public void Init()
    {
        gameObject.SetActive(true);
        _curGameType = MonoSingleton<GameManager>.instance.curGameMode.ModeId;

        if (_opponentCompare != null)
            _opponentCompare.Init();

        InitUI();
    }

    public void Close()
    {
        gameObject.SetActive(false);

        if (_opponentCompare != null)
            _opponentCompare.Close();

    }

    public void InitUI()
    {
        PcCharacterData pcData = MonoSingleton<GameManager>.instance.searchedData;
        if (pcData == null) return;

        RewardInfo info = GetRewardInfo();
        if (info != null)
        {
            info.Init();
            // The counters were reset to zero just above, so each one plays from 0 up to the
            // leader score and gold the opponent offers, with 0.8f passed to Play.
            info.Set(pcData.acquirableLeaderScore, pcData.lootableGold);
        }
                            

        if (_staminaCost != null)
        {
            _staminaCost.DoRefresh(GetMatchRequireAp());
        }
    }

    private int GetMatchRequireAp()
    {
        int requireAP = 0;

        // Only ranker and revenge modes have a cost; any other mode yields 0.
        switch (_curGameType)
        {
            case GameType.RankerMatchWaitMode: requireAP = MonoSingleton<Constants>.instance.RankerMatchRequireAp; break;
            case GameType.RevengeWaitMode: requireAP = MonoSingleton<Constants>.instance.RevengeMatchRequireAp; break;
        }

        return requireAP;
    }

    private RewardInfo GetRewardInfo()
    {
        for (int i = 0; i < _rewardInfo.Length; i++)
            if (_rewardInfo[i]._gameType == _curGameType)
                return _rewardInfo[i];

        // If no entry matches the mode, InitUI shows no reward panel.
        return null;
    }

    public void UpdateUI(OpponentSearchState searchState) { }

    [Serializable]
    class RewardInfo
    {
        #region fields

        public GameType _gameType;
        public GameObject _object;
        public UIScoringNaturalNumber scoringRank;
        public UIScoringNaturalNumber scoringGold;

        #endregion

        #region method

        public void Init()
        {
            if (_object != null)
                _object.SetActive(true);

            if (scoringRank != null)
                scoringRank.Init(0);

            if (scoringGold != null)
                scoringGold.Init(0);
        }

        public void Set(long rank, long gold)
        {
            if (scoringRank != null)
                scoringRank.Play(rank, 0.8f);

            if (scoringGold != null)
                scoringGold.Play(gold, 0.8f);
        }

        #endregion
    }
}
