// Stand-in for the Unity engine: UnityEngine.Animation (legacy clip player: keeps each state's time, poses nothing).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        // The default clip and the clip list, as Unity serializes them. A clip added under another
        // name keeps that name in m_AnimationNames (same index); a missing name is the clip's own.
        [SerializeField]
        private AnimationClip m_Animation;

        [SerializeField]
        private AnimationClip[] m_Animations = new AnimationClip[0];

        [SerializeField]
        private string[] m_AnimationNames = new string[0];

        [SerializeField]
        private WrapMode m_WrapMode = WrapMode.Default;

        [SerializeField]
        private bool m_PlayAutomatically = true;

        [SerializeField]
        private AnimationCullingType m_CullingType = AnimationCullingType.AlwaysAnimate;

        private List<AnimationState> states;
        private readonly List<QueuedPlay> queue = new List<QueuedPlay>();

        private struct QueuedPlay
        {
            public AnimationState state;
            public PlayMode playMode;
        }

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        /// <summary>
        /// This value is only stored: Update advances the playing states whatever it says, while
        /// Unity stops animating a BasedOnRenderers component whose renderers are out of view.
        /// </summary>
        public AnimationCullingType cullingType
        {
            get { return m_CullingType; }
            set { m_CullingType = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.enabled)
                        return true;
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (m_Animation == null)
                return false;
            AnimationState state = Find(m_Animation.name);
            if (state == null)
                state = AddState(m_Animation, m_Animation.name);
            return PlayState(state, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            return PlayState(Find(animation), mode);
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        // Nothing is drawn, so the fade is immediate: the other states stop as the fade would end them.
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            PlayState(Find(animation), mode);
        }

        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            return PlayQueued(animation, queue, PlayMode.StopSameLayer);
        }

        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            // This returns and plays the named state itself for every queue mode, while Unity
            // plays a queued request on a duplicate state it creates and returns that duplicate.
            AnimationState state = Find(animation);
            if (state == null)
                return null;
            if (queue == QueueMode.PlayNow)
            {
                state.time = 0f;
                PlayState(state, mode);
                return state;
            }
            QueuedPlay q = new QueuedPlay();
            q.state = state;
            q.playMode = mode;
            this.queue.Add(q);
            return state;
        }

        public void Stop()
        {
            queue.Clear();
            foreach (AnimationState s in States)
                s.Stop();
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
                state.Stop();
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.enabled;
        }

        public void Rewind(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
                state.time = 0f;
        }

        // Applies the current pose: nothing is drawn, so nothing to apply.
        public void Sample()
        {
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = Find(name);
            return state != null ? state.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || string.IsNullOrEmpty(newName))
                return;
            AnimationState state = Find(newName);
            if (state != null)
                state.SetClip(clip);
            else
                AddState(clip, newName);
            SaveClips();
        }

        public void RemoveClip(string clipName)
        {
            AnimationState state = Find(clipName);
            if (state == null)
                return;
            States.Remove(state);
            RemoveQueued(state);
            SaveClips();
        }

        public void RemoveClip(AnimationClip clip)
        {
            List<AnimationState> list = States;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(list[i].clip, clip))
                {
                    RemoveQueued(list[i]);
                    list.RemoveAt(i);
                }
            }
            SaveClips();
        }

        private List<AnimationState> States
        {
            get
            {
                if (states == null)
                    BuildStates();
                return states;
            }
        }

        private void BuildStates()
        {
            states = new List<AnimationState>();
            if (m_Animations != null)
            {
                for (int i = 0; i < m_Animations.Length; i++)
                {
                    AnimationClip c = m_Animations[i];
                    if (c == null)
                        continue;
                    string n = (m_AnimationNames != null && i < m_AnimationNames.Length && !string.IsNullOrEmpty(m_AnimationNames[i]))
                        ? m_AnimationNames[i]
                        : c.name;
                    if (Find(n) == null)
                        states.Add(new AnimationState(this, c, n));
                }
            }
            if (m_Animation != null && Find(m_Animation.name) == null)
                states.Add(new AnimationState(this, m_Animation, m_Animation.name));
        }

        // Keeps the serialized clip list in step with the states, so a clone has the same clips.
        private void SaveClips()
        {
            List<AnimationState> list = States;
            m_Animations = new AnimationClip[list.Count];
            m_AnimationNames = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                m_Animations[i] = list[i].clip;
                m_AnimationNames[i] = list[i].name;
            }
        }

        private AnimationState Find(string name)
        {
            if (name == null)
                return null;
            List<AnimationState> list = States;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].name == name)
                    return list[i];
            }
            return null;
        }

        private AnimationState AddState(AnimationClip clip, string name)
        {
            AnimationState state = new AnimationState(this, clip, name);
            States.Add(state);
            return state;
        }

        private void RemoveQueued(AnimationState state)
        {
            queue.RemoveAll(q => q.state == state);
        }

        // Unity's Play: the others stop (in the state's layer, or all); a state already playing is
        // not rewound.
        private bool PlayState(AnimationState state, PlayMode mode)
        {
            // An unknown name or a null state gives false here with no message, while Unity also
            // logs that the animation state could not be found; Play(string) and CrossFade both
            // come through here.
            if (state == null)
                return false;
            foreach (AnimationState s in States)
            {
                if (s == state)
                    continue;
                if (mode == PlayMode.StopAll || s.layer == state.layer)
                    s.Stop();
            }
            state.Start();
            return true;
        }

        private void OnEnable()
        {
            if (m_PlayAutomatically && m_Animation != null && !isPlaying)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        // Advances every playing state by the frame's scaled time; starts a queued clip once the
        // others are done.
        private void Update()
        {
            float dt = Time.deltaTime;
            List<AnimationState> list = States;
            for (int i = 0; i < list.Count; i++)
            {
                AnimationState s = list[i];
                if (s.enabled)
                    s.Advance(dt * s.speed);
            }
            if (queue.Count > 0 && !isPlaying)
            {
                QueuedPlay next = queue[0];
                queue.RemoveAt(0);
                next.state.time = 0f;
                PlayState(next.state, next.playMode);
            }
        }
    }
}
