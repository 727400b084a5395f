/*
 * Shared base for the pre-match step once an opponent is found. A start request first runs the
 * protection check. The subclass's StartMatch runs either right away or from the check's callback
 * on success. Subclasses report the server outcome through the success and failure hooks. Success
 * stops the main music, plays the referee cue and switches to the fight mode the subclass names.
 * BuildOpponentData loads the searched opponent's skills and equipment onto the enemy character.
 */
using Champion.SceneManagement;
using Champion.Skill;
using MaldivesUnity;
using UnityEngine;

/// <summary>
/// 매치가 성립 되었을 때 준비 단계 모드의 부모 클래스
/// </summary>
public abstract class MatchWaitMode : GameMode
{
    /// <summary>
    /// Mode switched to once the match start succeeds; each subclass names its own fight mode.
    /// </summary>
    protected abstract GameType FightMode { get; }

    ///-------------------------------------------------------------------------------------------
    public MatchWaitMode(GameType type)
        : base(type)
    {
    }

    ///-------------------------------------------------------------------------------------------
    public virtual void RequestMatchStart()
    {
        //매치가 가능한 상태이면
        //게임 시작
        //매치가 불가능한 상태이면 다시 뉴비 보호등에 대한 확인을 진행
        if (MatchService.CheckProtected(OnProtectionResult) == true)
            return;

        // Reached only when CheckProtected returns false; when it returns true, OnProtectionResult
        // calls StartMatch instead, so StartMatch runs at most once per request.
        StartMatch();
    }

    ///-------------------------------------------------------------------------------------------
    protected abstract void StartMatch();

    ///-------------------------------------------------------------------------------------------
    protected virtual void OnProtectionResult(MaldivesResult result)
    {
        // A failed protection check shows the error code and the match is not started.
        if (result.isSuccess == false)
        {
            UIPopupShortcut.ShowErrorCode(result.errorTag, result.errorCode);
            return;
        }

        StartMatch();
    }

    #region Server Callback
    ///-------------------------------------------------------------------------------------------
    protected virtual void OnStartMatchSuccess()
    {
        //사운드 재생
        AudioController.Stop("BGM_Main");
        AudioController.Play("Referee_Fight");

        // The mode changes only after the audio switch, so the fight begins with the referee cue
        // already playing.
        GameManager.instance.ChangeGameMode(FightMode);
    }

    ///-------------------------------------------------------------------------------------------
    protected virtual void OnStartMatchFail(MaldivesResult result)
    {
        UIPopupShortcut.CreateServerRequestFailed(result);
    }
    #endregion


    ///-------------------------------------------------------------------------------------------
    protected virtual void BuildOpponentData()
    {
        Character enemy = GameManager.enemy;
        PcCharacterData enemyPcData = GameManager.instance.searchedData;
        SkillSystem skillSystem = GameManager.enemy.skillSystem;

        // A missing skill system skips only the skills; the equipment refresh and NPC selection
        // still run.
        if (skillSystem != null)
        {
            // Clearing first keeps skills from a previously shown opponent from piling up on the
            // enemy.
            skillSystem.RemoveAll();

            for (int i = 0; i < enemyPcData.skills.Count; ++i)
                skillSystem.AddSkill(SkillGroup.Default, enemyPcData.skills[i]);
        }

        enemyPcData.RefreshEquipData(GameManager.enemy);
        // Selection happens after equipment is refreshed, so the selected NPC reflects the
        // opponent's gear.
        Npc.instance.SelectNpc(enemyPcData);
    }
}
