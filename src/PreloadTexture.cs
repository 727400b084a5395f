/*
 * Reads the main texture of every material on every renderer under a GameObject, inactive children
 * included, either on Start when _isPreload is set or through the static PreloadTextures call.
 */
using UnityEngine;

public class PreloadTexture : MonoBehaviour {
    public bool _isPreload;

    void Start() {
        if (_isPreload) {
            PreloadStart();
        }
    }

    void PreloadStart() {
        PreloadTextures(gameObject);
    }

    public static void PreloadTextures(GameObject targetObject) {
        var renderers = targetObject.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers) {

            if (renderer.sharedMaterial == null) {
                continue;
            }
            if (renderer.sharedMaterials.Length <= 0) {
                continue;
            }

            foreach (var material in renderer.sharedMaterials) {
                if (material == null) {
                    continue;
                }
                // The value is discarded; accessing the property is the only work done for each
                // material.
                var mainTexture = material.mainTexture;
            }
        }
    }
}
