/*
 * Runs the pre-fight screen for a chosen arcade opponent. Entering the mode selects the stored
 * arcade NPC, opens the opponent search panel, shows the enemy in its waiting motion, and reports
 * the opponent's group and stage to Entered listeners. The stadium background comes from the
 * opponent's group when one is found. OnFight, a UI button command, asks the arcade service to
 * start a game and switches to the arcade fight mode on success. IsRequestGameStart blocks repeat
 * presses while that request is outstanding.
 */
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.Npc;
using Marlboro.UserData;
using Marlboro.Xml;
using Marlboro.Rewards;
using Evdebex.UI;
using MaldivesUnity;

using Marlboro.Tutorial;

public class ArcadeExhibitionMode : GameMode
{
    public ArcadeExhibitionMode()
        : base(GameType.ArcadeExhibitionMode)
    {
    }

    /// <summary>
    /// Raised from OnEnterMode with the group ID and stage number of the selected arcade NPC, only
    /// when at least one listener is attached.
    /// </summary>
    public event System.Action<int, int> Entered;

    public bool IsRequestGameStart { get; private set; }

    public override bool isShowEnemy { get { return true; } }
    public override bool pausable { get { return true; } }

    public override string GetBackgroundName(Champion.SceneManagement.GameSceneData scene)
    {
        // Falls back to the base background when no NPC is selected or its ID maps to no opponent
        // group.
        if (Npc.instance.selected != null)
        {
            var npcGroup = ArcadeNpcTable.Instance.GetOpponentGroup(Npc.instance.selected.npcID);
            if(npcGroup != null)
            {
                return npcGroup.StadiumName;
            }
        }
        return base.GetBackgroundName(scene);
    }

    public override void PreProcessor()
    {
        GameManager.instance.searchedData = null;
        GameManager.instance.gameCamera.isFollowing = false;
    }

    public override void Initialization()
    {
        base.Initialization();
        // Selects by the stored arcade NPC ID, so Npc.instance.selected is set for OnFight and for
        // the background lookup.
        Npc.instance.SelectNpc(Npc.instance.selectArcadeNpcID);
        UIPanelActivity panel = UIPanelManager.instance.FindPanel("OpponentSearchPanel");
        if (panel != null)
        {
            panel.OnEnter();
        }
        GameManager.enemy.cachedGameObject.SetActive(true);
        ApplyWaitMotion();
        // Reset on each initialization so OnFight accepts a new press.
        IsRequestGameStart = false;
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        this.Initialization();
        UIPanelManager.instance.RefreshCurPanel();
        if (null != Entered)
        {
            var exhibition = ArcadeNpcTable.Instance;
            // Defaults reported when the NPC ID has no opponent group.
            int groupID = 1;
            int stageNo = 1;
            int npcID = Npc.instance.selectArcadeNpcID;

            var npcGroup = exhibition.GetOpponentGroup(npcID);
            if(npcGroup != null)
            {
                groupID = npcGroup.GroupID;
                npcGroup.GetStageNumber(npcID, out stageNo);       
            }
            Entered(groupID, stageNo);
        }
    }

    public override void OnLeaveMode()
    {
        this.ApplyDefaultIdle();
        base.OnLeaveMode();
    }

    #region UGUI Command

    public void OnFight()
    {
        // Ignores the press while a UI panel is being brought in, or while an earlier start
        // request is still pending.
        if (UIPanelManager.instance.isBringing)
            return;

        if (IsRequestGameStart)
            return;

        var selected = Npc.instance.selected;

        if (selected != null)
        {
            // Set before the request and cleared in the callback on both success and failure, so
            // this button has only one start request in flight at a time.
            IsRequestGameStart = true;
            ArcadeService.StartGame((int)selected.memberIdx, Npc.instance.selectedMission.MissionLevel,
                delegate (MaldivesResult result)
                {
                    if (result.isSuccess)
                    {
                        MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.ArcadeFight);
                        AudioController.Stop("BGM_Main");
                        AudioController.Play("Referee_Fight");
                        GameManager.instance.ChangeGameMode(GameType.ArcadeFightMode);
                    }
                    else
                    {
                        UIPopupShortcut.CreateServerRequestFailed(result);
                    }

                    IsRequestGameStart = false;
                }
            );
        }
    }
    #endregion
}
