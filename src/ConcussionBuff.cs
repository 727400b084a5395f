/// <summary>
/// Breaks or cancels its target's block, broadcasts DisableAttack and slows weaving by an ability
/// percentage. OnExit sets weaving speed back to 1 and broadcasts EnableAttack.
/// </summary>
public class ConcussionBuff : BaseBuff
{
    public ConcussionBuff(Character target, Evdebex.Skill.BuffItemData data, System.Collections.Generic.List<Evdebex.Skill.SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null)
        : base(target, data, abilitys, onExit)
    {
        
    }

    public override void OnEnter()
    {
        base.OnEnter();

        ProcDisableBlock();
        // The percentage reduction is clamped at zero: an ability value of 30 gives 1 - 0.3 = 0.7,
        // and 150 gives 0.
        _target.weavingSpeed = UnityEngine.Mathf.Max(0f, 1f - GetAbilityValue(Evdebex.Skill.SkillAbilityType.CONCUSSION_STOP_SERVICE_SPEED_DECREASE) * 0.01f);
        // The event is skipped when the EventDelegateManager singleton is not available.
        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.DisableAttack, null, (x, y) => x.OnDisableAttack(target));
        }
    }

    void ProcDisableBlock()
    {
        // Only the player's action buttons need refreshing.
        if (GameManager.IsPlayer(target))
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
        }

        // A queued block is dropped by clearing the whole queue, so any other queued commands go
        // with it.
        if (target.CheckQueueCommand(CommandID.Block))
        {
            target.ClearQueuedCommands();
        }

        // A guard that is already up is broken.
        if (target.CheckState(BoxerState.Block))
        {
            target.BlockBroken();
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        if (GameManager.IsPlayer(target))
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
        }

        // Set to full speed, not to whatever value OnEnter replaced.
        _target.weavingSpeed = 1f;
        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.EnableAttack, null, (x, y) => x.OnEnableAttack(target));
        }
    }

    public override void OnAttackResult(AttackResult result)
    {
        // A guard and nothing else; the buff takes no action on attack results.
        if (!isStarted || Paused) return;
    }
}
