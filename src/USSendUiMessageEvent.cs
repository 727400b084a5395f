/*
 * Sends the base class's message to the UIManager's GameObject when one is available. For
 * preloading, a ShowEffect action registers param as an effect.
 */
using UnityEngine;
using WellFired;
using Champion;
using Champion.UI;

[USequencerEvent("Custom/Signal/Send UI Message")]
[USequencerFriendlyName("Send UI Message")]
public class USSendUiMessageEvent : USSendMessageEventBase, IPreloadable {
    public USSendUiMessageEvent() : base() {
    }
    
    public override GameObject receiver {
        get {
            return UIManager.available ? UIManager.instance.gameObject : null;
        }
    }

    public void Compile(GameObject owner, PreloadData preload) {
        if (preload == null) return;
        // The comparison is exact, so only the action name ShowEffect adds to the preload.
        if (action.Equals("ShowEffect")) preload.AddEffect(param);
    }
}
