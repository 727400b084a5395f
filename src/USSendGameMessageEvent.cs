/*
 * Sends the base class's message to the GameManager's GameObject; with no GameManager instance the
 * receiver is null, so firing does nothing.
 */
using UnityEngine;
using WellFired;

[USequencerEvent("Custom/Signal/Send Game Message")]
[USequencerFriendlyName("Send Game Message")]
public class USSendGameMessageEvent : USSendMessageEventBase {
    public USSendGameMessageEvent() {
    }
    
    public override GameObject receiver {
        get {
            return MonoSingleton<GameManager>.instance != null ? MonoSingleton<GameManager>.instance.gameObject : null;
        }
    }
}
