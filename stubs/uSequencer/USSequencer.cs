// Stand-in for WellFired uSequencer: WellFired.USSequencer (a sequence: a timeline of events (USEventBase components
// under it, grouped by USTimelineContainer) played over time. Each frame of play advances RunningTime by the frame's
// time times PlaybackRate and fires (the log tells of each), processes and ends the events it reaches; at the end
// PlaybackFinished is called and the sequence stops, or starts over if it loops. Skipping fires the events skipped
// over; setting the time back undoes the events after it; Stop stops every event that fired and rewinds.)
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        [SerializeField]
        private float duration = 10f;
        [SerializeField]
        private bool isLoopingSequence;
        [SerializeField]
        private float playbackRate = 1f;
        [SerializeField]
        private bool updateOnFixedUpdate;

        public PlaybackDelegate PlaybackStopped;
        /// <summary>
        /// This stub has only these two delegates, whereas uSequencer also calls PlaybackStarted
        /// and PlaybackPaused, which nothing here ever raises.
        /// </summary>
        public PlaybackDelegate PlaybackFinished;

        private float runningTime;
        private bool playing;
        private bool paused;
        private int moves;

        public float Duration
        {
            get { return duration; }
            set { duration = Mathf.Max(0f, value); }
        }

        public bool IsLopping
        {
            get { return isLoopingSequence; }
            set { isLoopingSequence = value; }
        }

        public bool IsPlaying
        {
            get { return playing; }
        }

        public float PlaybackRate
        {
            get { return playbackRate; }
            set { playbackRate = value; }
        }

        public bool UpdateOnFixedUpdate
        {
            get { return updateOnFixedUpdate; }
            set { updateOnFixedUpdate = value; }
        }

        // Setting it moves the timeline there: events reached fire, events after it are undone.
        public float RunningTime
        {
            get { return runningTime; }
            set { MoveTo(value); }
        }

        public USTimelineContainer[] TimelineContainers
        {
            get
            {
                List<USTimelineContainer> list = new List<USTimelineContainer>();
                foreach (USTimelineContainer c in GetComponentsInChildren<USTimelineContainer>(true))
                {
                    if (OwnerOf(c.transform) == this)
                        list.Add(c);
                }
                return list.ToArray();
            }
        }

        public bool HasTimelineContainerFor(Transform affected)
        {
            if (affected == null)
                return false;
            foreach (USTimelineContainer c in TimelineContainers)
            {
                if (c.AffectedObject == affected)
                    return true;
            }
            return false;
        }

        public void Play()
        {
            if (paused)
            {
                foreach (USEventBase e in Events())
                {
                    if (e.fired && !e.ended && !e.IsFireAndForgetEvent)
                        e.ResumeEvent();
                }
            }
            paused = false;
            playing = true;
        }

        public void Pause()
        {
            if (!playing)
                return;
            playing = false;
            paused = true;
            foreach (USEventBase e in Events())
            {
                if (e.fired && !e.ended && !e.IsFireAndForgetEvent)
                    e.PauseEvent();
            }
        }

        public void Stop()
        {
            moves++;
            if (PlaybackStopped != null)
                PlaybackStopped(this);
            List<USEventBase> events = Events();
            for (int i = events.Count - 1; i >= 0; i--)
            {
                if (events[i].fired)
                    events[i].StopEvent();
                events[i].fired = false;
                events[i].ended = false;
            }
            runningTime = 0f;
            playing = false;
            paused = false;
        }

        // Jumps to a time, firing (and ending) the events between, as if played through.
        public void SkipTimelineTo(float time)
        {
            MoveTo(time);
        }

        public void SetPlaybackTime(float time)
        {
            MoveTo(time);
        }

        public void SetPlaybackRate(float rate)
        {
            playbackRate = rate;
        }

        public void UpdateSequencer(float deltaTime)
        {
            if (!playing)
                return;
            float next = runningTime + deltaTime * playbackRate;
            MoveTo(float.IsNaN(next) ? runningTime : next);
            bool atEnd = playbackRate >= 0f ? runningTime >= duration : runningTime <= 0f;
            if (!atEnd || !playing)
                return;
            if (!isLoopingSequence)
            {
                playing = false;
                if (PlaybackFinished != null)
                    PlaybackFinished(this);
                return;
            }
            if (PlaybackFinished != null)
                PlaybackFinished(this);
            if (playing && isLoopingSequence)
                Rewind(playbackRate >= 0f ? 0f : duration);
        }

        private void Update()
        {
            if (!updateOnFixedUpdate)
                UpdateSequencer(Time.deltaTime);
        }

        // The engine runs FixedUpdate once a frame, so the frame's time is the step.
        private void FixedUpdate()
        {
            if (updateOnFixedUpdate)
                UpdateSequencer(Time.deltaTime);
        }

        private void Rewind(float time)
        {
            moves++;
            List<USEventBase> events = Events();
            for (int i = events.Count - 1; i >= 0; i--)
            {
                if (events[i].fired)
                    events[i].StopEvent();
                events[i].fired = false;
                events[i].ended = false;
            }
            runningTime = 0f;
            MoveTo(time);
        }

        // Moves the timeline to a time. An event that stops, skips or rewinds the sequence ends this move.
        private void MoveTo(float time)
        {
            int move = ++moves;
            float target = Mathf.Clamp(time, 0f, duration);
            List<USEventBase> events = Events();
            if (target < runningTime)
            {
                for (int i = events.Count - 1; i >= 0; i--)
                {
                    USEventBase e = events[i];
                    if (e.fired && e.FireTime > target)
                    {
                        e.fired = false;
                        e.ended = false;
                        e.UndoEvent();
                        if (move != moves)
                            return;
                    }
                    else if (e.ended && !e.IsFireAndForgetEvent && target < e.FireTime + e.Duration)
                    {
                        e.ended = false;
                    }
                }
            }
            runningTime = target;
            foreach (USEventBase e in events)
            {
                if (!e.fired)
                {
                    if (target < e.FireTime)
                        continue;
                    e.fired = true;
                    Debug.Log("Sequence " + name + " at " + e.FireTime + " s: " + e.GetType().Name);
                    e.FireEvent();
                    if (move != moves)
                        return;
                }
                if (e.ended || !e.fired)
                    continue;
                if (e.IsFireAndForgetEvent)
                {
                    e.ended = true;
                    continue;
                }
                float local = target - e.FireTime;
                if (local < e.Duration)
                {
                    e.ProcessEvent(local);
                }
                else
                {
                    e.ProcessEvent(e.Duration);
                    if (move != moves)
                        return;
                    e.ended = true;
                    e.EndEvent();
                }
                if (move != moves)
                    return;
            }
        }

        // The events of this sequence (not of one nested in it), in the order of their times.
        private List<USEventBase> Events()
        {
            List<USEventBase> list = new List<USEventBase>();
            foreach (USEventBase e in GetComponentsInChildren<USEventBase>(true))
            {
                if (OwnerOf(e.transform) == this)
                    list.Add(e);
            }
            for (int i = 1; i < list.Count; i++)
            {
                USEventBase e = list[i];
                int j = i - 1;
                while (j >= 0 && list[j].FireTime > e.FireTime)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = e;
            }
            return list;
        }

        private static USSequencer OwnerOf(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                USSequencer s = t.GetComponent<USSequencer>();
                if (s != null)
                    return s;
            }
            return null;
        }
    }
}
