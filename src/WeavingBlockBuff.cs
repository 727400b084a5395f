/// <summary>
/// Broadcasts DisableWeaving on entry and EnableWeaving on exit to in-game event handlers, and
/// refreshes the player's action buttons both times. Both broadcasts are skipped when the event
/// manager is unavailable.
/// </summary>
public class WeavingBlockBuff : BaseBuff
{
    public WeavingBlockBuff(Character target, Evdebex.Skill.BuffItemData data, System.Collections.Generic.List<Evdebex.Skill.SkillAbilityItemData> abilitys, System.Action<BaseBuff> onExit = null)
        : base(target, data, abilitys, onExit)
    {
        
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Only the player's action buttons are refreshed.
        if (GameManager.IsPlayer(_target))
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
        }

        // Skipped when the EventDelegateManager singleton is unavailable, so no handler receives
        // the event.
        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.DisableWeaving, null, (x, y) => x.OnDisableWeaving(target));
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        if (GameManager.IsPlayer(_target))
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("RefreshActionButtonStates");
        }

        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<InGameEventHandler>(EventExecuteID.EnableWeaving, null, (x, y) => x.OnEnableWeaving(target));
        }
    }
}
