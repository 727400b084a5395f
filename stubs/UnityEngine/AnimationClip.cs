// Stand-in for the Unity engine: UnityEngine.AnimationClip (a named clip with a length; holds no curves).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // A placeholder clip (missing art) lasts one second unless its view or asset file says otherwise.
        [SerializeField]
        private float m_Length = 1f;

        [SerializeField]
        private WrapMode m_WrapMode = WrapMode.Default;

        public AnimationClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        // Poses the object at the given time: nothing is drawn, so there is nothing to pose.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}
