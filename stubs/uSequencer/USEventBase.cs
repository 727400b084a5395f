// Stand-in for WellFired uSequencer: WellFired.USEventBase (an event of a sequence's timeline, a component under the
// sequence: it fires at FireTime, is processed with the time since it fired while its Duration lasts (a negative
// Duration makes it an instant), then ended; a stop, a scrub back or a rewind stops or undoes it).
using UnityEngine;

namespace WellFired
{
    public abstract class USEventBase : MonoBehaviour
    {
        [SerializeField]
        private float fireTime;
        [SerializeField]
        private float duration = -1f;

        // Where the sequence has taken the event: fired (FireEvent called) and ended (EndEvent called).
        internal bool fired;
        internal bool ended;

        public float FireTime
        {
            get { return fireTime; }
            set { fireTime = value; }
        }

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        internal bool IsFireAndForgetEvent
        {
            get { return duration < 0f; }
        }

        public USSequencer Sequence
        {
            get { return InParents<USSequencer>(); }
        }

        internal USTimelineContainer TimelineContainer
        {
            get { return InParents<USTimelineContainer>(); }
        }

        // The object of the timeline the event is under.
        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer container = TimelineContainer;
                Transform t = container != null ? container.AffectedObject : null;
                return t != null ? t.gameObject : null;
            }
        }

        // Active or not, as a sequence is kept inactive while it doesn't play.
        private T InParents<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        public abstract void FireEvent();

        public abstract void ProcessEvent(float runningTime);

        public virtual void EndEvent()
        {
        }

        public virtual void StopEvent()
        {
        }

        public virtual void UndoEvent()
        {
        }

        public virtual void PauseEvent()
        {
        }

        public virtual void ResumeEvent()
        {
        }
    }
}
