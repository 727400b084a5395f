// Stand-in for the Unity engine: UnityEngine.AnimationState (one clip's playback state inside an Animation).
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal Animation owner;
        private AnimationClip _clip;
        private string _name;
        private float _time;
        private float _speed = 1f;
        private float _weight;
        private bool _enabled;
        private WrapMode _wrapMode;
        private int _layer;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            _clip = clip;
            _name = name;
            _wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public AnimationClip clip
        {
            get { return _clip; }
        }

        internal void SetClip(AnimationClip clip)
        {
            _clip = clip;
            _wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public float length
        {
            get { return _clip != null ? _clip.length : 0f; }
        }

        public float time
        {
            get { return _time; }
            set { _time = value; }
        }

        public float normalizedTime
        {
            get
            {
                float l = length;
                return l > 0f ? _time / l : 0f;
            }
            set { _time = value * length; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public float weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }

        public int layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        // The mode that applies when time passes the clip's end: the state's own, else the
        // component's, else Once.
        internal WrapMode EffectiveWrapMode
        {
            get
            {
                if (_wrapMode != WrapMode.Default)
                    return _wrapMode;
                if (owner != null && owner.wrapMode != WrapMode.Default)
                    return owner.wrapMode;
                return WrapMode.Once;
            }
        }

        internal void Start()
        {
            _enabled = true;
            _weight = 1f;
        }

        internal void Stop()
        {
            _enabled = false;
            _time = 0f;
            _weight = 0f;
        }

        // Moves time on by dt (already scaled by the state's speed). A Once/Clamp state that
        // reaches its end stops and rewinds, as Unity does; the other modes keep running.
        internal void Advance(float dt)
        {
            if (!_enabled)
                return;
            _time += dt;
            WrapMode mode = EffectiveWrapMode;
            if (mode == WrapMode.Once)
            {
                float l = length;
                if ((_speed >= 0f && _time >= l) || (_speed < 0f && _time <= 0f))
                    Stop();
            }
        }
    }
}
