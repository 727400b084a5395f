/*
 * Asks the FlashEffectManager to play flashes with the count and delay bounds. This happens only
 * when fired in play mode with the manager available.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Custom/Spawn/Flash Effect")]
[USequencerFriendlyName ("Flash Effect")]
public class USSpawnFlashEffectEvent : USEventBase
{
    public int countMin = 3;
    public int countMax = 8;
    
    public float delayMin = 0.1f;
    public float delayMax = 0.3f;

    public USSpawnFlashEffectEvent() {
    }

	public override void FireEvent() {
        if (Application.isPlaying == false) return;
        if (FlashEffectManager.available == false) return;
	    
	    MonoSingleton<FlashEffectManager>.instance.Play(countMin, countMax, delayMin, delayMax);
	}

	public override void ProcessEvent(float deltaTime) {
	}
}
