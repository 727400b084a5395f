// Stand-in for Unity's standard assets: UnityStandardAssets.ImageEffects.Blur (a camera blur effect: its
// settings kept, nothing is blurred).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        // Blur iterations: more is blurrier.
        public int iterations = 3;

        // Blur spread for each iteration.
        public float blurSpread = 0.6f;

        public Shader blurShader;
    }
}
