/*
 * While playing, attaches to the hitTransform of the first Character under the root; in edit mode
 * or with no Character, attaches to the root itself.
 */
using UnityEngine;

public class AttachToGlove : AttachToParent {

	protected override Transform FindTarget(GameObject root) {
        Character c = Application.isPlaying ? root.GetComponentInChildren<Character>() : null;
        if (c != null)
            return c.hitTransform;

        return root.transform;
    }
}
