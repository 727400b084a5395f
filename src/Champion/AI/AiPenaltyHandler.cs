/*
 * Tracks how long the AI goes without a HIT or DAMAGE event and, once a table-set limit is
 * reached, turns on a timed penalty, reporting each on/off switch through onStateChange. Update
 * either counts that idle time or counts down the running penalty. The countdown reaching zero,
 * round start, round end and OnDown all go through Reset, which ends the penalty and restarts the
 * idle count. Both timings are read lazily from AiTable and cached; if either is not positive,
 * Update does nothing.
 */
using Marlboro.AI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Champion.AI
{
    public class AiPenaltyHandler : AiComponent
    {
        public AiPenaltyHandler(AiAgent ai) : base(ai)
        {
            active = false;
            leftTime = 0f;
            elapsedTime = 0f;
        }

        public System.Action<bool> onStateChange;

        protected Character target { get { return ai.target; } }
        protected Character opponent { get { return ai.opponent; } }

        /// <summary>
        /// The penalty runs only when both table values are positive; evaluating this on the first
        /// Update triggers both table reads.
        /// </summary>
        bool Use { get { return Duration > 0f && ActiveTime > 0f; } }

        public bool active { get; private set; }
        public float leftTime { get; private set; }
        float Duration { get {
                if (_Duration == null)
                    _Duration = AiTable.Instance.GetHandlerValue<float>("PenaltyDuration");
                return _Duration.Value;
            } }
        float? _Duration = null;
        float ActiveTime {
            get
            {
                if (_ActiveTime == null)
                    _ActiveTime = AiTable.Instance.GetHandlerValue<float>("PenaltyActiveTime");
                return _ActiveTime.Value;
            }
        }
        float? _ActiveTime = null;
        float elapsedTime;

        // 발동 처리
        public void Activate()
        {
            // Calling again while active neither restarts leftTime nor fires a second true event.
            if (active) { return; }
            
            // Start
            active = true;
            leftTime = Duration;
            if (onStateChange != null) { onStateChange(true); }
        }

        public override void Reset()
        {
            // Fires false only when a penalty was actually running, so resets at round start,
            // round end and down emit no stray events.
            if (active && onStateChange != null)
            {
                onStateChange(false);
            }

            active = false;
            leftTime = 0f;
            elapsedTime = 0f;
        }

        public override void Update()
        {
            if (!Use) { return; }

            if (active)
            {
                UpdateLeftTime();
            }
            else
            {
                UpdatePenaltyPoint();
            }
        }

        protected void UpdateLeftTime()
        {
            // Clamped at zero so the exact equality below holds; e.g. leftTime 0.02 with a 0.05
            // frame gives 0, ending the penalty this frame.
            leftTime = Mathf.Max(0f, leftTime - GameTime.deltaTime);
            if (leftTime == 0f)
            {
                Reset();
            }
        }

        protected void UpdatePenaltyPoint()
        {
            // Without an opponent the idle count pauses rather than restarting.
            if (opponent == null) { return; }

            elapsedTime += GameTime.deltaTime;
            // Example: with ActiveTime 5 and Duration 3, five seconds without a HIT or DAMAGE
            // event start a three second penalty; elapsedTime is kept while active and zeroed by
            // the Reset that ends it.
            if (elapsedTime >= ActiveTime)
            {
                Activate();
            }
        }

        #region Round Events
        public override void OnRoundStart()
        {
            Reset();
        }
        public override void OnRoundEnd()
        {
            Reset();
        }

        public void OnDown()
        {
            Reset();
        }
        #endregion

        #region Event
        public void SendEvent(AiEventType type, Character sender, CommandID command)
        {
            switch (type)
            {
                case AiEventType.HIT:
                case AiEventType.DAMAGE:
                    OnDamage(sender, command);
                    break;
                default: break;
            }
        }

        protected void OnDamage(Character hitter, CommandID command)
        {
            // Only the idle count restarts; a penalty already running is not ended here.
            elapsedTime = 0f;
        }
        #endregion
    }
}
