/*
 * Runs a group match fight against a searched player. It starts AI and replay recording, fills the
 * enemy's result data from the searched player, and sends the result to the group match manager.
 * On success the star point change, the new star total and the match result go to the result
 * screen, unless the week changed, in which case only the week change popup is shown.
 */
using Champion.Network;
using MaldivesUnity;
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.Rewards;

public class GroupMatchFightMode : PvPFightMode
{
    public GroupMatchFightMode() : base(GameType.GroupMatchFight) { }

    public override MatchType matchType { get { return MatchType.MT_GROUP_MATCH; } }

    protected override void StartGame()
    {
        base.StartGame();

        AiManager.OnGameStart();
        ReplayManager.instance.OnStartRecord();
    }

    protected override void RequestGameResult()
    {
        GroupMatchManager.instance.GameResult(
            (MaldivesResult result, MatchResult matchResult, Marlboro.GroupMatch.GroupMatchInfo newMatch, int starPointNew, int starPointDelta, bool changeWeek) =>
            {
                if (!result.isSuccess)
                {
                    OnRequestGameResultError(result);
                    return;
                }

                if (changeWeek)
                {
                    // A week change ends the flow here, so no result screen is prepared.
                    DivisionLeagueManager.instance.ShowWeekChangePopup();
                    return;
                }
                GameManager.instance.PrepareGameResult(this.ModeId, starPointDelta, matchResult, false, changeWeek, starPointNew, 1, 1, null);
            }
            );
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
