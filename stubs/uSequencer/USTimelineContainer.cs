// Stand-in for WellFired uSequencer: WellFired.USTimelineContainer (the part of a sequence's timeline that acts on one
// object: the object, and its path in the scene by which a sequence loaded apart finds it again, as the library's getter
// does when the object is unset; the events under it act on that object).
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
            get
            {
                if (affectedObject == null && !string.IsNullOrEmpty(affectedObjectPath))
                {
                    GameObject found = GameObject.Find(affectedObjectPath);
                    if (found != null)
                        affectedObject = found.transform;
                }
                return affectedObject;
            }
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
