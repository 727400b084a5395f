using Marlboro;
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
    }

    public override bool DismissMode()
    {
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
