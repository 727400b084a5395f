/*
 * Picks the parent transform from the scene's cameras instead of from the root object's hierarchy,
 * so the root passed in is ignored.
 */
using UnityEngine;

public class AttachToCamera : AttachToParent {

    protected override Transform FindTarget(GameObject root) {
        Camera camera = FindCamera(this.targetName);
        if (camera == null)
            return null;

        return camera.transform;
    }

    Camera FindCamera(string cameraName) {
        if (string.IsNullOrEmpty(cameraName) == false) {
            for (int i=0; i<Camera.allCamerasCount; ++i) {
                Camera camera = Camera.allCameras[i];
                if (camera.name.Equals(cameraName))
                    return camera;
            }
        }

        // Used when the name is empty or no camera name matches exactly; Camera.main can be null,
        // and then Attach does nothing.
        return Camera.main;
    }
}
