/*
 * Triggers device vibration through GameManager when fired at runtime, choosing one of three
 * vibration calls by kind. It does nothing in edit mode or when GameManager is unavailable. An
 * undefined kind value throws.
 */
using System;

using UnityEngine;
using WellFired;

[USequencerFriendlyName("Vibrate")]
[USequencerEvent("Application/Vibrate")]
public class USDeviceVibrateEvent : USEventBase
{
    public enum Kind
    {
        Default,
        Counter,
        Down,
    }

    public Kind kind;
    /// <summary>
    /// Used only by Kind.Default. The other kinds call methods that take no duration.
    /// </summary>
    public float durationSeconds = 1.0f;

    public override void FireEvent()
    {
        if ( !Application.isPlaying )
            return;

        if (GameManager.available)
        {
            switch (kind)
            {
                case Kind.Default:
                    GameManager.instance.GameVibrate(durationSeconds);
                    break;
                case Kind.Counter:
                    GameManager.instance.CounterVibrate();
                    break;
                case Kind.Down:
                    GameManager.instance.DownVibrate();
                    break;
                default:
                    throw new Exception(string.Format("kind에 대해서 정의하지 않았습니다. kind={0}", kind));
            }
        }
    }

    public override void ProcessEvent( float deltaTime )
    {
    }
}
