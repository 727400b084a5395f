// Stand-in for Unity's standard assets: UnityStandardAssets.ImageEffects.BlurOptimized (a camera blur effect:
// its settings kept, nothing is blurred).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public enum BlurType
        {
            StandardGauss = 0,
            SgxGauss = 1,
        }

        public int downsample = 1;
        public float blurSize = 3.0f;
        public int blurIterations = 2;
        public BlurType blurType = BlurType.StandardGauss;
        public Shader blurShader;
    }
}
