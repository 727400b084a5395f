/*
 * Fight against the selected event league NPC. The EVENT_LEAGUE match type is set before the base
 * fight starts. The enemy's result data is read from the selected NPC. The result comes from
 * EventLeagueManager and is passed on with no leader score change. Only a KO against the enemy
 * counts as a win.
 */
using Marlboro.Xml;
using System.Collections.Generic;

public class EventFightMode : FightMode
{
    bool isFirstClear;

    public EventFightMode() : base(GameType.EventFightMode) { }

    public override bool pausable { get { return true; } }

	public override Marlboro.MatchRound.MatchType matchType { get { return Marlboro.MatchRound.MatchType.EVENT_LEAGUE; } }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }

    protected override void StartGame()
    {
        // Must come before base.StartGame, so the fight starts with the event league match type.
        MonoSingleton<GameManager>.instance.SetMatchType(Marlboro.MatchRound.MatchType.EVENT_LEAGUE);
        base.StartGame();
        AiManager.OnGameStart();
    }

    /// <summary>
    /// Needs a selected NPC, because every field is read from Npc.selected, including gear slots 1
    /// and 2.
    /// </summary>
    protected override void WriteGameResultEnemyData()
    {
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<Npc>.instance.selected.outfitGear;
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<Npc>.instance.selected.stats;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<Npc>.instance.selected.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<Npc>.instance.selected.GetGearItem(2);
        GameManager.enemy.gameResultAttribute.Skills = MonoSingleton<Npc>.instance.selected.skills;
    }

    protected override void RequestGameResult()
    {
        MonoSingleton<EventLeagueManager>.instance.GameResult(delegate(MaldivesUnity.MaldivesResult result, List<Marlboro.UserData.PlayLog> logList, 
            Marlboro.MatchRound.MatchResult matchResult, List<Marlboro.EventLeague.EventLeagueProgress> clear_progress)
        {
            if (!result.isSuccess)
            {
                // On failure, the popup's callback ends the game through EndGameOnError, so the
                // fight does not hang while waiting for a result.
                UIPopupShortcut.CreateServerRequestFailed(result, EndGameOnError);
                return;
            }

            // The leader score change is 0, because event league fights do not pass one.
            MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId, 0, matchResult, isFirstClear);
            MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);
        });
    }

    public override bool DismissMode()
    {
        // Clears sequences and returns false to the caller.
        SequenceManager.Reset();
        return false;
    }

    /// <summary>
    /// Without a KO the player never wins here, so a decision ending counts as a loss.
    /// </summary>
    public override bool CalcPlayerWin()
    {
        bool win = false;
        if (MonoSingleton<GameManager>.instance.isKO)
            win = !GameManager.IsPlayer(MonoSingleton<GameManager>.instance.downPlayer);     // 적이 다운됐을 때 승리
        else
            win = false;
        return win;
    }
}
