/*
 * Defines uSequencer timeline events that jump or halt another sequence, send a Unity message with
 * an optional bool, float, int or string argument to a GameObject, or instantiate a prefab. All
 * the work happens in FireEvent, and every ProcessEvent is empty, so nothing happens while the
 * event's time span plays. Each class reads only its own inspector fields and returns silently
 * when a required reference is missing.
 */
using System;
using UnityEngine;

namespace WellFired
{
    [USequencerFriendlyName("Skip uSequence")]
    [USequencerEvent("Sequence/Skip uSequence")]
    [USequencerEventHideDuration]
    public class USSkipSequenceEvent : USEventBase
    {
        /// <summary>
        /// When true, skipToTime is ignored and the sequence jumps to its full Duration.
        /// </summary>
        public bool skipToEnd = true;
        /// <summary>
        /// Defaults to -1, which is out of range, so with skipToEnd false and no time set, firing
        /// does nothing.
        /// </summary>
        public float skipToTime = -1f;
        public USSequencer sequence;

        public override void FireEvent()
        {
            if (sequence == null)
            {
                return;
            }

            // Both bounds are inclusive. For example, with Duration 10, a skipToTime of 12 returns
            // here, and 4 or 10 passes through to SkipTimelineTo.
            if (skipToEnd == false && (skipToTime < 0.0f || skipToTime > sequence.Duration))
            {
                return;
            }

            if (skipToEnd)
            {
                sequence.SkipTimelineTo(sequence.Duration);
            }
            else
            {
                sequence.SkipTimelineTo(skipToTime);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Stop and Skip sequencer")]
    [USequencerEvent("Sequence/Stop And Skip")]
    [USequencerEventHideDuration]
    public class USStopAndSkipToTimeSequenceEvent : USEventBase
    {
        [SerializeField] private USSequencer sequence;
        /// <summary>
        /// Unlike USSkipSequenceEvent, this value is not range-checked before it is used.
        /// </summary>
        [SerializeField] private float timeToSkipTo;

        public override void FireEvent()
        {
            if (sequence)
            {
                // The order is stop, then move the playhead, then run a zero-delta update so the
                // sequencer processes the new time without advancing past it.
                sequence.Stop();
                sequence.SkipTimelineTo(timeToSkipTo);
                sequence.UpdateSequencer(0);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("stop uSequence")]
    [USequencerEvent("Sequence/Stop uSequence")]
    [USequencerEventHideDuration]
    public class USStopSequenceEvent : USEventBase
    {
        public USSequencer sequence;

        public override void FireEvent()
        {
            if (sequence)
            {
                sequence.Stop();
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Send Message (Bool)")]
    [USequencerEvent("Signal/Send Message (Bool)")]
    [USequencerEventHideDuration]
    public class USSendMessageBoolEvent : USEventBase
    {
        public GameObject receiver;
        /// <summary>
        /// The method name that SendMessage looks up on every component of receiver.
        /// </summary>
        public string action = "OnSignal";

        [SerializeField]
        private bool valueToSend;

        public override void FireEvent()
        {
            // Sends nothing outside play mode, for example while the timeline is previewed in the
            // editor.
            if (!Application.isPlaying)
            {
                return;
            }

            if (receiver)
            {
                // SendMessage uses the default RequireReceiver option, so Unity logs an error if
                // no component on receiver has a method named action that accepts this argument.
                receiver.SendMessage(action, valueToSend);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Send Message")]
    [USequencerEvent("Signal/Send Message")]
    [USequencerEventHideDuration]
    public class USSendMessageEvent : USEventBase
    {
        public GameObject receiver;
        public string action = "OnSignal";

        public override void FireEvent()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (receiver)
            {
                receiver.SendMessage(action);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Send Message (Float)")]
    [USequencerEvent("Signal/Send Message (Float)")]
    [USequencerEventHideDuration]
    public class USSendMessageFloatEvent : USEventBase
    {
        public GameObject receiver;
        public string action = "OnSignal";

        [SerializeField]
        private float valueToSend;

        public override void FireEvent()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (receiver)
            {
                receiver.SendMessage(action, valueToSend);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Send Message (Int)")]
    [USequencerEvent("Signal/Send Message (Int)")]
    [USequencerEventHideDuration]
    public class USSendMessageIntEvent : USEventBase
    {
        public GameObject receiver;
        public string action = "OnSignal";

        [SerializeField]
        private int valueToSend;

        public override void FireEvent()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (receiver)
            {
                receiver.SendMessage(action, valueToSend);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Send Message (String)")]
    [USequencerEvent("Signal/Send Message (String)")]
    [USequencerEventHideDuration]
    public class USSendMessageStringEvent : USEventBase
    {
        public GameObject receiver;
        public string action = "OnSignal";

        [SerializeField]
        private string valueToSend;

        public override void FireEvent()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (receiver)
            {
                receiver.SendMessage(action, valueToSend);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }

    [USequencerFriendlyName("Spawn Prefab")]
    [USequencerEvent("Spawn/Spawn Prefab")]
    [USequencerEventHideDuration]
    public class USSpawnPrefabEvent : USEventBase
    {
        public GameObject spawnPrefab;
        public Transform spawnTransform;

        public override void FireEvent()
        {
            if (!spawnPrefab)
            {
                return;
            }

            // Without a spawnTransform, the instance appears at the world origin with no rotation.
            // It is neither parented nor kept in a reference.
            if (spawnTransform)
            {
                Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation);
            }
            else
            {
                Instantiate(spawnPrefab, Vector3.zero, Quaternion.identity);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
