/*
 * Holds three GameObject references, _tempOn, _on and _off, set in the inspector. It has no
 * behavior of its own.
 */
using UnityEngine;

namespace Evdebex.UI.Tooltip {
    public class UISkillAbilityGridItem : MonoBehaviour {
        public GameObject _tempOn;

        public GameObject _on;
        public GameObject _off;
    }
}
