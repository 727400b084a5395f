// Stand-in for WellFired uSequencer: its Transform extension GetFullHierarchyPath (the absolute path "/Root/.../Name"
// by which a timeline names the object it affects).
using UnityEngine;

namespace WellFired
{
    public static class USTransformExtensions
    {
        public static string GetFullHierarchyPath(this Transform transform)
        {
            string path = "/" + transform.name;
            for (Transform t = transform.parent; t != null; t = t.parent)
                path = "/" + t.name + path;
            return path;
        }
    }
}
