// Stand-in for a camera post effect beside Unity's standard image effects: ScanlinesEffect (TV scan
// lines over the picture: only switched on and off, nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScanlinesEffect : MonoBehaviour
    {
    }
}
