/*
 * Runs the rest period between rounds. Start sets up both sides' choices and shows the break
 * scene. OnPlayerChose applies the player's choice and reports it. OnSequenceEnd, passed as the
 * callback of each choice sequence, applies the enemy's choice and then ends the break. The
 * protected state moves through Waiting, PlayerChoice and EnemyChoice, then back to Invalid, and
 * it decides what each sequence-end callback does. pcSelectedIndex and npcSelectedIndex are shared
 * by these steps and by the replay and network reports.
 */
#pragma warning disable
using UnityEngine;
using System;
using WellFired;

/// <summary>
/// Break time 시스템
/// </summary>

public class BreakTimeSystem : GameTimeComponent
{
    /// <summary>
    /// Steps of one break; Invalid means no break is running, which is the only state where
    /// Processing reports false.
    /// </summary>
    public enum eState : int
    {
        Invalid = 0,
        Waiting,
        PlayerChoice,
        EnemyChoice,
    }
    protected eState state;
    protected GameObject chairs;
    /// <summary>
    /// The chairs are found by name once and hidden at once, so they stay out of view until Start
    /// shows them; if no object has that name, every ShowChairs call does nothing.
    /// </summary>
    public BreakTimeSystem(GameManager parent)
        : base(parent)
    {
        chairs = GameObject.Find("Chairs");

        ShowChairs(false);
    }

    public BreakTimeSelectionEnum pcSelectedIndex
    {
        get;
        set;
    }

    public BreakTimeSelectionEnum npcSelectedIndex
    {
        get;
        set;
    }

    /// <summary>
    /// True in the clan fight mode, where the enemy's choice comes from a consumed clan item and
    /// SendResult reports nothing.
    /// </summary>
    bool IsClanFightMode { get { return MonoSingleton<GameManager>.instance.curGameMode.ModeId.Equals(GameType.ClanFightMode); } }

    public bool Processing
    {
        get { return !state.Equals(eState.Invalid); }
    }

    /// <summary>
    /// 시스템 리셋
    /// </summary>
    public override void Reset()
    {
        // Returns the system to Invalid and the player's choice to None. The NPC helper is reset
        // through its singleton when one is available, otherwise through the component on the
        // object named NpcContents; nothing happens if neither is found.
        state = eState.Invalid;

        pcSelectedIndex = BreakTimeSelectionEnum.None;

        GameTime.Reset();

        if (MonoSingleton<NpcBreakTimeFunctionDetermined>.available)
        {
            MonoSingleton<NpcBreakTimeFunctionDetermined>.instance.Reset();
        }
        else
        {
            var tr = GameObject.Find("NpcContents");
            if (tr != null)
            {
                var determiend = tr.GetComponent<NpcBreakTimeFunctionDetermined>();
                if (determiend == null)
                    return;
                determiend.Reset();
            }
        }
    }

    /// <summary>
    /// break time이 시작될 때 종류에 따라서 동작한다
    /// </summary>
    public void ApplyBreakTimeSelected(Character character, BreakTimeSelectionEnum selectedIndex)
    {
        // KoHealthRecovery and RageGauseRise act on the character and bump its result counter.
        // DefenseDrink only grants an extra evade chance through the character's AI agent, so a
        // character without an agent gets no effect. None and other values change nothing here but
        // still go on to the ring girl, sequence and message steps.
        switch(selectedIndex) 
        {
        case BreakTimeSelectionEnum.KoHealthRecovery:
            character.KoHealthRecovery();                                   // 1회  체력 회복
            character.gameResultAttribute.BreakTimeHpRecoverCount++;
            break;
        case BreakTimeSelectionEnum.RageGauseRise:
            // Buffs are removed before rage is turned on and the gauge raised.
            character.OnRemoveBuff();
            character.OnRage();
            character.RageGauseRise();
            character.gameResultAttribute.BreakTimeRageCount++;
            break;
        case BreakTimeSelectionEnum.DefenseDrink:
            AiAgent ai = MonoSingleton<AiManager>.instance.FindAgent(character);
            if (ai != null)
            {
                    ai.OnExtraEvadeChance();
            }
            break;
        default:
            break;
        }

        // A null or empty prefab name from the staff manager brings back the default ring girl, so
        // a choice without its own ring girl never keeps the previous one.
        string ringgirlName = MonoSingleton<StaffManager>.instance.GetRinggirlPrefab(character, selectedIndex);
        if(!string.IsNullOrEmpty(ringgirlName))
            RingGirl.ChangeRinggirl(ringgirlName);
        else
            RingGirl.RestoreDefaultRinggirl();

        if (MonoSingleton<SequenceManager>.available)
        {
            // OnSequenceEnd is handed over as the callback, which is how the break advances from
            // the player's choice to the enemy's and then to the end.
            MonoSingleton<SequenceManager>.instance.OnBreakTimeSelect(character, selectedIndex, OnSequenceEnd);
        }

        // message
        if (MonoSingleton<UIPanelManager>.available)
        {
            // These static fields are filled before the broadcast so they hold this character and
            // choice when OnValidateMessage is sent to the current panel.
            UIBreakTimeButtonEvent.currentTarget = character;
            UIBreakTimeButtonEvent.currentSelection = selectedIndex;
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnValidateMessage");
        }

    }

    /// <summary>
    /// Break Time이 시작될 때 호출됨
    /// </summary>
	public void Start()
    {
        // Waiting makes Processing true until End or Reset runs.
        state = eState.Waiting;

        // 상대 기본 선택지
        pcSelectedIndex = (BreakTimeSelectionEnum)MonoSingleton<Constants>.instance.defaultBreakTimeSelected;

        if (IsClanFightMode)
        {
            // A clan item is used only when a war stage is selected, search data exists and the
            // stage's member matches the searched member; every other case leaves the enemy with
            // None.
            if (MonoSingleton<ClanManager>.instance.selectedWarStageInfo != null 
                && MonoSingleton<GameManager>.instance.searchedData != null 
                && MonoSingleton<ClanManager>.instance.selectedWarStageInfo.MemberIdx == MonoSingleton<GameManager>.instance.searchedData.memberIdx)
            {
                // Rounds 1 and 2 read the stage's first or second defence item, with itemIndex 1
                // or 2. Any other round keeps this byte.MaxValue cast and itemIndex 0, and the
                // check below compares that cast against the three clan item types.
                Marlboro.GameItem.eIAPGoodsType useItemType = (Marlboro.GameItem.eIAPGoodsType)byte.MaxValue;
                byte itemIndex = 0;
                if (MonoSingleton<GameManager>.instance.currentRoundCount == 1)
                {
                    useItemType = MonoSingleton<ClanManager>.instance.selectedWarStageInfo.DefenceItemType1;
                    itemIndex = 1;
                }
                else if (MonoSingleton<GameManager>.instance.currentRoundCount == 2)
                {
                    useItemType = MonoSingleton<ClanManager>.instance.selectedWarStageInfo.DefenceItemType2;
                    itemIndex = 2;
                }

                if (useItemType == Marlboro.GameItem.eIAPGoodsType.ClanKOHPRecoveryItem01
                    || useItemType == Marlboro.GameItem.eIAPGoodsType.ClanRageRiseItem01
                    || useItemType == Marlboro.GameItem.eIAPGoodsType.ClanExtraDEFItem01
                    )
                {
                    MonoSingleton<ClanManager>.instance.RequestConsumeClanItem(
                    MonoSingleton<ClanManager>.instance.selectedWarStageInfo.ClanIdx,
                    MonoSingleton<ClanManager>.instance.selectedWarStageInfo.MemberIdx,
                    itemIndex,
                    useItemType,
                    delegate(MaldivesUnity.MaldivesResult result, bool useSuccess)
                    {
                        // The enemy's choice is set inside the server callback. Success on both
                        // the result and the item use maps the item to HP recovery, rage or
                        // defense, and any failure sets None.
                        if (result.isSuccess && useSuccess)
                        {
                            switch (useItemType)
                            {
                                case Marlboro.GameItem.eIAPGoodsType.ClanKOHPRecoveryItem01:
                                    npcSelectedIndex = BreakTimeSelectionEnum.KoHealthRecovery;    // HP 회복
                                    break;
                                case Marlboro.GameItem.eIAPGoodsType.ClanRageRiseItem01:
                                    npcSelectedIndex = BreakTimeSelectionEnum.RageGauseRise;       // Rage 회복
                                    break;
                                case Marlboro.GameItem.eIAPGoodsType.ClanExtraDEFItem01:
                                    npcSelectedIndex = BreakTimeSelectionEnum.DefenseDrink;        // 방어 회수 증가
                                    break;
                            }
                        }
                        else
                        {
                            npcSelectedIndex = BreakTimeSelectionEnum.None;
                        }
                    }
                    );

                }
                else
                {
                    npcSelectedIndex = BreakTimeSelectionEnum.None;
                }
            }
            else
            {
                npcSelectedIndex = BreakTimeSelectionEnum.None;
            }
        }
        else if (MonoSingleton<NpcBreakTimeFunctionDetermined>.available)
        {
            // Outside clan fights the NPC helper decides the enemy's choice when it is available;
            // otherwise the enemy gets the same constant default as the player.
            npcSelectedIndex = MonoSingleton<NpcBreakTimeFunctionDetermined>.instance.ApplyFunctionDetermined();
        }
        else
        {
            npcSelectedIndex = (BreakTimeSelectionEnum)MonoSingleton<Constants>.instance.defaultBreakTimeSelected;
        }

        if (MonoSingleton<SequenceManager>.instance != null)
        {
            MonoSingleton<SequenceManager>.instance.Play("BreakTime_Base", GameManager.player, GameManager.enemy);
        }

        if (MonoSingleton<UIPanelManager>.available)
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnBroadcastVisibility");
            MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("RoundPanel", "OnBreakTimeStart", null);
        }

        // 카메라 Follow / Idle 상태 파악
        if(MonoSingleton<GameCamera>.instance)
            MonoSingleton<GameCamera>.instance.isFollowing = false;

        ShowChairs(true);

        // Each boxer gets an idle animation chosen by its current HP.
        for (int i = 0; i < GameManager.boxers.Length; i++)
        {
            PlayIdleAnim(GameManager.boxers[i]);
        }
    }

    /// <summary>
    /// Picks the first entry in the Constants idle list whose hp is below the boxer's normalizeHP,
    /// falling back to the last entry. With hp values 0.7, 0.4 and 0.0 and normalizeHP 0.5, it
    /// skips 0.7 and picks the 0.4 entry. With normalizeHP 0 nothing matches, because the test is
    /// strictly greater, so the last entry is used.
    /// </summary>
    private void PlayIdleAnim(Character boxer)
    {
        var animObj = MonoSingleton<Constants>.instance._BreakTimeIdleAnims;
        if (animObj == null || animObj.Length == 0)
            return;

        var maxHpAnim = animObj.Length - 1; //가장 high 한 hp를 가진 index
        var anim = animObj[maxHpAnim];      //가장 high 한 hp를 가진 애니메이션

        //높은 hp 순으로 내려가면서 비교
        for (int i = 0; i < animObj.Length; i++)
        {
            var currObj = animObj[i];
            if (boxer.normalizeHP > currObj.hp) {
                anim = currObj;
                break;
            }
        }

        if (anim == null)
            return;

        // The AnimationHelper is preferred and a plain Animation component is the fallback; a
        // boxer with neither is left as it is.
        var ah = boxer.GetComponent<AnimationHelper>();
        if (ah != null)
            ah.Play(anim.animName);
        else
        {
            var animObj2 = boxer.GetComponent<Animation>();
            if (animObj2 != null)
                animObj2.Play(anim.animName);
        }
    }

    /// <summary>
    /// break time 메세지 결과 보냄
    /// </summary>
    private void SendResult()
    {
        if (IsClanFightMode)
            return;

        // Clan fights report nothing. Otherwise both choices go to the server as their integer
        // values, and then the Npc singleton is told of an HP or rage choice; a defense choice
        // triggers no Npc call here.
        string Script = "MatchBase/RequestBreakTimeAction";
        MatchService.SendBreakTimeResult(Script, (int)pcSelectedIndex, (int)npcSelectedIndex);	// 네트워크 바운드 처리
        
        // NPC KO HP 회복 처리
        if (npcSelectedIndex == BreakTimeSelectionEnum.KoHealthRecovery)
            MonoSingleton<Npc>.instance.OnSelectHpRecovery();
        // Rage게이지 채움 처리
        else if (npcSelectedIndex == BreakTimeSelectionEnum.RageGauseRise)
            MonoSingleton<Npc>.instance.OnSelectRage();
    }

    public void ShowChairs(bool show)
    {
        if (chairs == null)
            return;

        chairs.SetActive(show);

        // The scale is zeroed along with deactivation and set back to one when shown.
        chairs.transform.localScale = (show) ? Vector3.one : Vector3.zero;
    }

    /// <summary>
    /// Called once the player has chosen. It records both choices for replay, hides the chairs and
    /// applies the player's choice, which starts its sequence. It then moves to PlayerChoice so the
    /// next sequence-end callback applies the enemy's choice, and reports the result last.
    /// </summary>
    public void OnPlayerChose()
    {
        OnReplayListener();

        ShowChairs(false);

        ApplyBreakTimeSelected(GameManager.player, pcSelectedIndex);

        state = eState.PlayerChoice;

        SendResult();
    }

    /// <summary>
    /// In PlayerChoice, a finished sequence applies the enemy's choice. That choice's own sequence
    /// then ends in EnemyChoice, where the break is closed and GameManager's ContinueRound is
    /// invoked with no delay. In any other state the callback does nothing.
    /// </summary>
    public void OnSequenceEnd(USSequencer sequencer)
    {
        if(state.Equals(eState.PlayerChoice))
        {
            ApplyBreakTimeSelected(GameManager.enemy, npcSelectedIndex);
            state = eState.EnemyChoice;

            return;
        }

        if(state.Equals(eState.EnemyChoice))
        {
            End();
            MonoSingleton<GameManager>.instance.Invoke("ContinueRound", 0f);           
            return;
        }
    }

    // BreakTimeUIuISelect 를 추가 함
    void OnReplayListener()
    {
        // Nothing is recorded unless GameManager is available and both characters exist. Then the
        // player's choice, the enemy's choice and an end marker for the player are recorded in
        // that order.
        if (!MonoSingleton<GameManager>.available || GameManager.player == null || GameManager.enemy == null)
            return;


        MonoSingleton<GameManager>.instance.OnReplayListener(
            GameManager.player, Marlboro.Replay.ACTION_TYPE.BreakTimeUIuISelect, pcSelectedIndex.ToString());
        MonoSingleton<GameManager>.instance.OnReplayListener(
            GameManager.enemy, Marlboro.Replay.ACTION_TYPE.BreakTimeUIuISelect, npcSelectedIndex.ToString());
        MonoSingleton<GameManager>.instance.OnReplayListener(
            GameManager.player, Marlboro.Replay.ACTION_TYPE.BreakTimeUIEnd, string.Empty);
    }

    /// <summary>
    /// break time 끝낼때 호출
    /// </summary>
    public void End()
    {
        // Returns to Invalid, hides the chairs, resets sequences, tells RoundPanel the break is
        // over and puts the fighters back in position.
        state = eState.Invalid;

        ShowChairs(false);

        SequenceManager.Reset();

        if (MonoSingleton<UIPanelManager>.instance)
            MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("RoundPanel", "OnBreakTimeEnd", null);

        MonoSingleton<GameManager>.instance.ResetPosition();
    }
}
