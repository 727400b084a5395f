/*
 * Runs a clan war fight against a searched player. Starting the game sets the clan match type,
 * starts AI and replay recording, and clears the clan manager's panel name to restore. At the end
 * it packs both boxers' levels, HP, round data, result attributes and the replay into analytics.
 * It sends these with the current war and stage, then passes the returned win points to the result
 * screen. The enemy's result data is filled from the searched player's stats and gear.
 */
using Marlboro;
using Marlboro.Clan;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Evdebex.UI;
using Marlboro.Xml;
using Champion.SceneManagement;

public class ClanFightMode : FightMode
{
    public ClanFightMode() : base(GameType.ClanFightMode) { }

    public override bool pausable { get { return true; } }

    protected override void StartGame()
    {
        base.StartGame();

        GameManager.instance.SetMatchType(MatchType.MT_CLAN_MATCH);

        AiManager.OnGameStart();

        ReplayManager.instance.OnStartRecord();

        ClanManager.instance.restorePanelName = null;
    }

    protected override void RequestGameResult()
    {
        ClanManager cm = ClanManager.instance;
        // Built when the result is requested, so it captures HP, round time and round count as
        // they stand at match end; the replay is the one begun in StartGame.
        ClanMatchAnalytics analytics = new ClanMatchAnalytics
        {
            PlayerLevel = PCDataManager.instance.level,
            EnemyLevel = GameManager.instance.searchedData.level,
            PlayerCurrentHP = (int)GameManager.player.curHP,
            EnemyCurrentHP = (int)GameManager.enemy.curHP,
            PlayerMaxHP = (int)GameManager.player.maxHP,
            EnemyMaxHP = (int)GameManager.enemy.maxHP,
            Winner = GameManager.instance.isPlayerWin ? eWinnerType.PLAYER : eWinnerType.ENEMY,
            PlayedRoundTime = (int)GameTime.totalRoundTime,
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
            ReplayVideoTape = ReplayManager.instance.currentRecord,
        };
        cm.RequestGameResult(cm.clanWarInfo.WarIdx, cm.selectedWarStageInfo, analytics, (result, matchResult, stageInfo, acquireWinPoint, battleLogInfo, playLogList) =>
        {
            if (!result.isSuccess)
            {
                OnRequestGameResultError(result);
                return;
            }
            // The acquired win points go into the result screen's point argument.
            GameManager.instance.PrepareGameResult(ModeId, acquireWinPoint, matchResult);
        });
    }

    public override bool DismissMode()
    {
        // The mode can always be dismissed.
        return true;
    }

    protected override void WriteGameResultEnemyData()
    {
        GameManager.enemy.gameResultAttribute.Stat = (GameManager.instance.searchedData as PcCharacterData).stats;
        GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
        GameManager.enemy.gameResultAttribute.equippedGlove = (GameManager.instance.searchedData as PcCharacterData).equipGearItem;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = ((PcCharacterData)GameManager.instance.searchedData).GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = ((PcCharacterData)GameManager.instance.searchedData).GetGearItem(2);
    }
}
