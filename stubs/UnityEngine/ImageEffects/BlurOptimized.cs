// Stand-in for Unity's standard assets: UnityStandardAssets.ImageEffects.BlurOptimized (a camera's fast
// blur post effect: its settings and shader kept, nothing is drawn, so nothing is blurred).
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

        // How many times the source is halved before blurring (0 to 2).
        public int downsample = 1;

        // Spread of each blur pass.
        public float blurSize = 3.0f;

        // Number of blur passes.
        public int blurIterations = 2;

        public BlurType blurType = BlurType.StandardGauss;

        public Shader blurShader = null;
    }
}
