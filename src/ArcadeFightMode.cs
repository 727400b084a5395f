/*
 * Runs an arcade fight against the selected NPC. On entry it records whether that NPC is still
 * uncleared. After the match it fills the enemy's result data from the NPC and sends the result to
 * the arcade service. It then updates clear progress, play logs and achievement checks, and hands
 * the outcome to GameManager.PrepareGameResult. The player wins only when the enemy is knocked
 * down.
 */
using Marlboro;
using Marlboro.DivisionLeague;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Marlboro.UserData;
using MaldivesUnity;
using Champion;
using Marlboro.Xml;
using Marlboro.Tutorial;
using Marlboro.Npc;
using Champion.SceneManagement;


using System.Collections.Generic;

public class ArcadeFightMode : FightMode
{
    /// <summary>
    /// True when this match is the first clear of the selected NPC. Set on entry, possibly set
    /// again from the server's clear progress, then passed to the result screen.
    /// </summary>
    bool isFirstClear;

    public ArcadeFightMode() : base(GameType.ArcadeFightMode) { }
    public override bool pausable { get { return true; } }
    public override MatchType matchType { get { return MatchType.MT_ARCADE; } }

    public override string GetBackgroundName(GameSceneData scene)
    {
        if (Npc.instance.selected != null)
        {
            var npcGroup = ArcadeNpcTable.Instance.GetOpponentGroup(Npc.instance.selected.npcID);
            if (npcGroup != null)
            {
                return npcGroup.StadiumName;
            }
        }
        return base.GetBackgroundName(scene);
    }

    protected override void StartGame()
    {
        base.StartGame();
        AiManager.OnGameStart();
    }

    public override void OnEnterMode()
    {
        this.isFirstClear = false;

        if(PCDataManager.available && Npc.available)
        {
            var npc = Npc.instance.selected;
            if (npc != null)
            {
                var npcID = npc.npcID;
                // Checked before the fight so the local clear record still shows the state from
                // before this match.
                this.isFirstClear = !PCDataManager.instance.IsClearNpc(npcID);
            }
        }

        base.OnEnterMode();
    }

    public override bool CalcPlayerWin()
    {
        if (GameManager.instance.isKO)
        {
            // A win means the downed boxer is not the player; any ending without a KO counts as a
            // loss.
            return !GameManager.IsPlayer(GameManager.instance.downPlayer);
        }
        return false;
    }

    protected override void WriteGameResultEnemyData()
    {
        // NPC Data
        GameManager.enemy.gameResultAttribute.equippedGlove = Npc.instance.selected.outfitGear;
        GameManager.enemy.gameResultAttribute.Stat = Npc.instance.selected.stats;

        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = Npc.instance.selected.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = Npc.instance.selected.GetGearItem(2);
        GameManager.enemy.gameResultAttribute.Skills = Npc.instance.selected.skills;
    }

    protected override void RequestGameResult()
    {
        // Sends the NPC's member index. The callback runs the rest of the result flow only on
        // success; otherwise the base error handler takes over.
        ArcadeService.GameResult((int)Npc.instance.selected.memberIdx,
            delegate (MaldivesResult result, List<PlayLog> logList, MatchResult matchResult, ArcadeClearProgress clearNpc)
            {
                if (!result.isSuccess)
                {
                    this.OnRequestGameResultError(result);
                    return;
                }

                // Tested before RefreshClearNpc replaces the local clear record with the server's
                // progress.
                if (clearNpc != null && !PCDataManager.instance.IsClearNpc(clearNpc.NpcID))
                    this.isFirstClear = true;

                PCDataManager.instance.RefreshClearNpc(clearNpc);
                PlayLogManager.instance.RefreshPlayLog(logList);

                AchievementManager.OnLoseGuide();
                AchievementManager.OnMatchEnd(MatchType.MT_ARCADE);
                AchievementManager.OnArcadeAutoReceiveClear();

                if (GameManager.instance.isPlayerWin)
                {
                    AchievementManager.OnArcadeMatchWin();
                    AchievementManager.OnAlarm();
                }

                AchievementManager.OnRefreshItem();
                AchievementManager.OnAlways();



                // isFirstClear may have come from entry or from the server's clear progress above.
                GameManager.instance.PrepareGameResult(ModeId, 0, matchResult, isFirstClear, false, 1, 1, 1, null);
            });
    }
}
