/*
 * Groups a duration with effect and option GameObjects as one result.
 */
using UnityEngine;


namespace Champion.UI.Gear
{
    public class GearOptionResult
    {
        public float duration;
        public GameObject effect;
        public GameObject option;

    }

}
