/*
 * Keeps a static lookup from ThumbID to a live component, so GetTransform can find a thumbnail's
 * transform by id. A later Awake with the same id replaces the earlier entry, and destroying
 * either one removes the key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Champion.UI
{
    public class ThumbHelper : MonoBehaviour
    {
        [SerializeField]
        string ThumbID;


        static Dictionary<string, ThumbHelper> table = new Dictionary<string, ThumbHelper>();


        void Awake()
        {
            table[ ThumbID ] = this;
        }

        void OnDestroy()
        {
            table.Remove(ThumbID);
        }

        public static Transform GetTransform(string thumbId)
        {
            ThumbHelper helper = null;
            table.TryGetValue(thumbId, out helper);

            if (helper != null)
                return helper.transform;

            return null;
        }
    }
}
