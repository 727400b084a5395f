/*
 * Writes the build version string from BuildVersion into the assigned label once in Awake, and
 * does nothing when no label is assigned.
 */
using UnityEngine;

namespace Champion.UI
{
    [RequireComponent(typeof(UILabel))]
    public class UIBuildVersion : MonoBehaviour
    {
        [SerializeField]
        UILabel labelVersion;

        private void Awake()
        {
            if (labelVersion != null)
            {
                labelVersion.text = BuildVersion.Instance.GetVersionString();
            }
        }
    }
}
