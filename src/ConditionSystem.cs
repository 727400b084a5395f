/*
 * Checks stamina before entering matches. currentConditionValue reads the current stamina from
 * PCDataManager, and IsConditionContent compares it with each match type's requirement.
 * UpdateRoundTime moves the next charge time forward while no round is being played.
 */
#pragma warning disable
using System;
using UnityEngine;
using Marlboro.Xml;
using System.Timers;
using Marlboro.Npc;
using Marlboro.MatchRound;

public class ConditionSystem : GameComponent
{
    public float _prevConsumeConditionValue;

    public ConditionSystem() { }

    public float prevConsumeConditionValue
    {
        get { return _prevConsumeConditionValue; }
        set { _prevConsumeConditionValue = value; }
    }

    public System.DateTime nextApChargeTime;

    public long currentConditionValue
    {
        get
        {
            return MonoSingleton<PCDataManager>.instance.CurrentStamina;
        }
    }
    public virtual void Init() { }

    public virtual void Reset() { }

    /// <summary>
    /// 라운드 시간 갱신
    /// </summary>
    public virtual void UpdateRoundTime()
    {
        // 중지(라운드 중) 일때는 갱신 없슴
        if (GameManager.playing)
            return;
		
        // When stamina can charge and the charge time has passed, the next charge time is set one
        // ConditionChargeTerm from now rather than from the old time. With a five-minute term, a
        // passed charge time checked at time T becomes T plus five minutes.
        if (MonoSingleton<PCDataManager>.instance.canChargeStamina && nextApChargeTime <= Constants.UTCNow) {
            nextApChargeTime = Constants.UTCNow + MonoSingleton<Constants>.instance.ConditionChargeTerm;
        }
    }


    // 현재 있는지 체크
    public bool IsConditionContent(MatchType type)
    {
        switch (type)
        {
            case MatchType.ARCADE:
                ArcadeNpcData arcadeNpcData = null;

                // Arcade needs a selected NPC with table data; without either the match is
                // refused, otherwise stamina must reach that NPC's RequireAP.
                if (MonoSingleton<Npc>.available && MonoSingleton<Npc>.instance.selected != null)
                    arcadeNpcData = ArcadeNpcTable.Instance.GetNpcData(MonoSingleton<Npc>.instance.selected.npcID);

                if (arcadeNpcData == null)
                    return false;
                else
                    return currentConditionValue >= arcadeNpcData.RequireAP;

            case MatchType.COOP:
                return currentConditionValue >= MonoSingleton<Constants>.instance.ChallengMatchRequireAp;

            case MatchType.AVENGE:
                return currentConditionValue >= MonoSingleton<Constants>.instance.RevengeMatchRequireAp;

            case MatchType.RANK:
                return currentConditionValue >= MonoSingleton<Constants>.instance.RankerMatchRequireAp;

            case MatchType.TUTORIAL:
                return true;	// 튜토리얼은 그냥 항상 된다

            case MatchType.REPLAY:
                return true;	// a replay of a fight kept asks nothing
                
            case MatchType.SOCIAL:
                return currentConditionValue >= MonoSingleton<Constants>.instance.SocialMatchRequireAp;

            case MatchType.SPECIAL:
                // Special matches compare the ticket count, not stamina, with the event league's
                // current requirement; unlisted match types are refused.
                return MonoSingleton<GameItemManager>.instance.ticketCount >= MonoSingleton<EventLeagueManager>.instance.currRequireAP;

            default:
                return false;
        }
    }

    public virtual void OnApplicationQuit() { }
}
