// Stand-in for Unity's standard assets: UnityStandardAssets.ImageEffects.Blur (a camera blur effect: its
// setting kept, nothing is blurred).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        // Blur spread for each iteration.
        public float blurSpread = 0.6f;
    }
}
