// Stand-in for Unity's standard assets: UnityStandardAssets.ImageEffects.NoiseAndScratches (a camera's
// film grain and scratches post effect: only switched on and off, nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : MonoBehaviour
    {
    }
}
