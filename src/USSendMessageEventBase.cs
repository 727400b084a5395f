/*
 * Base for events that deliver a string message to a receiver chosen by the subclass. FireEvent
 * only sets a flag in play mode. The next LateUpdate sends or broadcasts action once, adding param
 * when it is non-empty, and then clears the flag. StopEvent and UndoEvent cancel a send that is
 * still pending.
 */
using UnityEngine;
using WellFired;

public abstract class USSendMessageEventBase : USEventBase
{
    public string action = "OnSignal";
    public  string param;
    
    public bool broadcast;
	private bool sending = false;

	public abstract GameObject receiver { get; }

	protected USSendMessageEventBase() {
	}

	public override void FireEvent() {
        if (!Application.isPlaying) return;
        if (receiver == null) return;

        sending = true;
	}

	public override void ProcessEvent(float deltaTime) {
	}
	public void SetParam(string newParam) {
		param = newParam;
	}

	public override void StopEvent() {
		base.StopEvent();
		sending = false;
	}

	public override void UndoEvent() {
		base.UndoEvent();
		sending = false;
	}	
	
	private void LateUpdate() {
	    if (!sending) return;
	    
        // BroadcastMessage also reaches the receiver's children, while SendMessage reaches only
        // components on the receiver itself.
        if (broadcast) {
            if (string.IsNullOrEmpty(param)) receiver.BroadcastMessage(action, SendMessageOptions.DontRequireReceiver);
            else receiver.BroadcastMessage(action, param, SendMessageOptions.DontRequireReceiver);
        } else {
            if (string.IsNullOrEmpty(param)) receiver.SendMessage(action, SendMessageOptions.DontRequireReceiver);
            else receiver.SendMessage(action, param, SendMessageOptions.DontRequireReceiver);
        }
        
        sending = false;
	}
}
