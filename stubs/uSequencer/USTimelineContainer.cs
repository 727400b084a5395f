// Stand-in for WellFired uSequencer: WellFired.USTimelineContainer (the part of a sequence's timeline that acts on one
// object: the object, and its path in the scene by which a sequence loaded apart finds it again; the events under it
// act on that object).
using UnityEngine;

namespace WellFired
{
    public class USTimelineContainer : MonoBehaviour
    {
        [SerializeField]
        private Transform affectedObject;
        [SerializeField]
        private string affectedObjectPath = "";

        public Transform AffectedObject
        {
            get { return affectedObject; }
            set
            {
                affectedObject = value;
                if (value != null)
                    affectedObjectPath = value.GetFullHierarchyPath();
            }
        }

        public string AffectedObjectPath
        {
            get { return affectedObjectPath; }
        }
    }
}
