/*
 * Takes a screenshot through the ScreenShotManager when fired in play mode, but only in a
 * DC_NORMAL boss match or in any photo match.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Custom/Super Rich/Ingame ScreenShot")]
[USequencerFriendlyName ("Ingame ScreenShot")]
public class USIngameScreenShotEvent : USEventBase
{
    public USIngameScreenShotEvent() {
    }

	public override void FireEvent() {
        if (Application.isPlaying == false) return;

        // The photo-match test stands alone, while the boss and match-type tests must both hold.
        if ((MonoSingleton<GameManager>.instance.IsBossMatch &&
             MonoSingleton<GameManager>.instance.matchType == Marlboro.MatchRound.MatchType.DC_NORMAL) ||
            MonoSingleton<GameManager>.instance.isPhotoMatch) {
            MonoSingleton<ScreenShotManager>.instance.Shot(true);
        }
	}

	public override void ProcessEvent(float runningTime) {
	}
}
