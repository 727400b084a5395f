/*
 * A preview variant of USSpawnEffectEvent whose fire, process, stop and undo overrides are empty,
 * so the base behavior for those calls does not run.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("Preview Effect Prefab")]
[USequencerEvent("Custom/Preview/Effect")]
public class USPreviewEffectEvent : USSpawnEffectEvent
{
    public override void FireEvent()
    {
    }

    public override void ProcessEvent(float deltaTime)
    {
    }

    public override void StopEvent()
    {
    }

    public override void UndoEvent()
    {
    }
}
