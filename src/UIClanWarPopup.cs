/*
 * The clan war ("ClanWarPopup", from the clan screen): the war of the member's clan (ClanManager.GetClanWarInfo, once
 * the clan's refresh tells of one) and the member's attacks in it; the rival clan's stages as rows
 * (GetClanWarStageList; a touch picks the stage's defender, GetClanWarTargetUserInfo, and shows its name); Fight starts
 * the attack (RequestGameStart; with no attack left it says so) and the defender is fought in ClanFightMode.
 */
using System.Collections.Generic;
using Marlboro.Clan;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// Loads the war in a chain of callbacks: the clan info refresh, then the war's info when there is
/// a war, then the rival clan's stage list, which becomes the rows. A row's touch loads its
/// defender and shows Fight only if that load succeeded. Fight checks the member's own remaining
/// attacks, starts the match on the server and, on success, sets up the enemy and switches to
/// ClanFightMode.
/// </summary>
public class UIClanWarPopup : UIPopupActivity
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _rowTemplate;
    [SerializeField] private UILabel _attackLabel;
    [SerializeField] private UILabel _targetLabel;
    [SerializeField] private GameObject _fightButton;
    [SerializeField] private GameObject _noWar;

    private ClanManager cm
    {
        get { return MonoSingleton<ClanManager>.instance; }
    }

    public override void OnCreate(Intent it)
    {
        // Fight stays hidden until some stage's defender has loaded.
        _fightButton.SetActive(false);
        cm.RequestRefreshClanInfo((result, clanInfo, warInfo, skills, attendCount) =>
        {
            // With no war the no-war mark shows and nothing further is requested.
            _noWar.SetActive(warInfo == null);
            if (warInfo == null)
            {
                return;
            }
            cm.GetClanWarInfo(warInfo.WarIdx, cm.ClanIdx, (warResult, isWarEnd, info, stages1, stages2, defence, targets, inventory1, inventory2, logs) =>
            {
                ClanWarStageInfo mine = cm.GetMyClanWarStageInfo();
                _attackLabel.text = StringTable.Instance.Format("Scene_ClanWar_Attacks", mine.AttackCount, mine.MaxAttackCount);
                // The rival is whichever side is not this clan: if ClanIdx1 is ours, ClanIdx2 is
                // the rival.
                long rival = info.ClanIdx1 == cm.ClanIdx ? info.ClanIdx2 : info.ClanIdx1;
                cm.GetClanWarStageList(info.WarIdx, rival, (stageResult, stages) => ShowStages(stages));
            });
        });
    }

    private void ShowStages(List<ClanWarStageInfo> stages)
    {
        foreach (ClanWarStageInfo stage in stages)
        {
            ClanWarStageInfo rowStage = stage;
            GameObject row = NGUITools.AddChild(_grid.gameObject, _rowTemplate);
            row.SetActive(true);
            row.GetComponentInChildren<UILabel>().text = StringTable.Instance.Format("Scene_ClanWar_Stage", stage.OrderNo);
            UIEventListener.Get(row).onClick = (GameObject go) => cm.GetClanWarTargetUserInfo(cm.clanWarInfo.WarIdx, rowStage, (result, profile) =>
            {
                // A failed load hides Fight and clears the name, so Fight never shows without a
                // loaded target.
                _fightButton.SetActive(result.isSuccess);
                _targetLabel.text = result.isSuccess ? profile.UserName : string.Empty;
            });
        }
        _grid.Reposition();
    }

    public void OnFight()
    {
        ClanWarStageInfo myStageInfo = cm.GetMyClanWarStageInfo();
        // A missing stage info or no attack left shows the error popup and sends nothing.
        if (myStageInfo == null || !myStageInfo.IsAvailableAttack())
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_Error_Title"), StringTable.Instance.GetItem("Scene_ClanWar_NoAttacks"));
            return;
        }
        // The match starts for the manager's selected stage and later uses its current target
        // profile, neither of which this popup writes.
        cm.RequestGameStart(cm.clanWarInfo.WarIdx, cm.selectedWarStageInfo, (result, matchIdx, reward, expInfo, enemyLogs) =>
        {
            if (!result.isSuccess)
            {
                return;
            }
            // The enemy is set up before the popup closes, the main music stops and the mode
            // changes.
            GameManager.instance.searchedData = ReplayService.MakeCharacterData(cm.currentWarTargetProfile);
            ReplayService.InitCharacter(GameManager.enemy, cm.currentWarTargetProfile);
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            AudioController.Stop("BGM_Main");
            AudioController.Play("Referee_Fight");
            GameManager.instance.ChangeGameMode(GameType.ClanFightMode);
        });
    }

    public override void OnClose()
    {
    }
}
