// Stand-in for the Unity engine: UnityEngine.AudioClip (a named sound asset with a length; holds no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A placeholder clip (missing art) lasts one second unless its view or asset file says otherwise.
        [SerializeField]
        private float m_Length = 1f;

        public AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
