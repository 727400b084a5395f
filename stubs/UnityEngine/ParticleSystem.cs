// Stand-in for the Unity engine: UnityEngine.ParticleSystem (play state and time kept, driven by Time.time;
// no particles).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 5f;

        [SerializeField]
        private bool m_Looping = true;

        private bool playing;
        private bool paused;
        private float elapsed;          // time gathered while not running on the clock
        private float runStart;         // Time.time when the clock last started
        private bool running;

        public bool isPlaying
        {
            get
            {
                Refresh();
                return playing && !paused;
            }
        }

        // Playback time in seconds, wrapping at the duration for a looping system.
        public float time
        {
            get
            {
                Refresh();
                float t = CurrentTime();
                if (m_Looping && m_Duration > 0f)
                    t %= m_Duration;
                return t;
            }
            set
            {
                elapsed = value;
                if (running)
                    runStart = Time.time;
            }
        }

        public void Play()
        {
            foreach (ParticleSystem ps in Targets(true))
                ps.PlaySelf();
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in Targets(true))
                ps.StopSelf();
        }

        // Removes the live particles: there are none.
        public void Clear()
        {
        }

        // Moves the system on by t seconds and leaves it paused, as Unity does.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
                ps.SimulateSelf(t, restart);
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            if (!withChildren || gameObject == null)
                return new ParticleSystem[] { this };
            return gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }

        private float CurrentTime()
        {
            return running ? elapsed + (Time.time - runStart) : elapsed;
        }

        // A system that does not loop stops at the end of its duration.
        private void Refresh()
        {
            if (playing && running && !m_Looping && CurrentTime() >= m_Duration)
            {
                playing = false;
                running = false;
                elapsed = 0f;
            }
        }

        private void PlaySelf()
        {
            Refresh();
            if (playing && !paused)
                return;
            if (!playing)
                elapsed = 0f;
            playing = true;
            paused = false;
            running = true;
            runStart = Time.time;
        }

        private void StopSelf()
        {
            playing = false;
            paused = false;
            running = false;
            elapsed = 0f;
        }

        private void SimulateSelf(float t, bool restart)
        {
            float now = restart ? 0f : CurrentTime();
            elapsed = now + t;
            running = false;
            playing = true;
            paused = true;
        }
    }
}
