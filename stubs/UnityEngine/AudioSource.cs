// Stand-in for the Unity engine: UnityEngine.AudioSource (keeps its clip, volume, loop and play position, which
// runs on real time as a sound does; sounds nothing).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_Mute;

        private bool playing;
        private bool paused;
        private float startedAt;    // unscaled time at which position 0 played
        private float pausedPosition;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        // Audio plays on real time: the time scale doesn't slow it.
        private float Position()
        {
            if (!playing)
                return 0f;
            if (paused)
                return pausedPosition;
            // Only the size of the pitch counts, so a negative pitch runs forward here, while
            // Unity plays the clip in reverse.
            return (Time.unscaledTime - startedAt) * Mathf.Abs(m_Pitch);
        }

        private float Length()
        {
            return m_Clip != null ? m_Clip.length : 0f;
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused)
                    return false;
                if (m_Loop)
                    return Length() > 0f;
                if (Position() < Length())
                    return true;
                playing = false;
                return false;
            }
        }

        // The play position in seconds within the clip.
        public float time
        {
            get
            {
                float length = Length();
                float position = Position();
                if (length <= 0f)
                    return 0f;
                return m_Loop ? position % length : Mathf.Min(position, length);
            }
            set
            {
                if (paused)
                    pausedPosition = value;
                else
                    startedAt = Time.unscaledTime - value / Mathf.Max(Mathf.Abs(m_Pitch), 0.0001f);
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (!playing || paused)
                return;
            pausedPosition = Position();
            paused = true;
        }

        public void UnPause()
        {
            if (!playing || !paused)
                return;
            paused = false;
            startedAt = Time.unscaledTime - pausedPosition / Mathf.Max(Mathf.Abs(m_Pitch), 0.0001f);
        }
    }
}
