/*
 * Static helpers over the currently enabled cameras: counting those tagged MainCamera,
 * deactivating all but one of them, and toggling the scanline and noise image effects on cameras
 * in the NEW_UI layer.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Champion.Util
{
    public static class CameraUtil
    {
        private static string tag = "MainCamera";

        public static int GetMainCameraCount()
        {
            int mainCameras = 0;
            for (int i = 0; i < Camera.allCamerasCount; ++i)
            {
                Camera camera = Camera.allCameras[i];
                if (camera.CompareTag(tag))
                {
                    ++mainCameras;
                }
            }

            return mainCameras;
        }

        /// <summary>
        /// Extension method: every other MainCamera-tagged camera has its GameObject deactivated,
        /// leaving the given one as the only main camera; a null argument does nothing.
        /// </summary>
        public static void DeactiveMainCameras(this Camera mainCamera)
        {
            if (mainCamera == null)
            {
                return;
            }
            string tag = "MainCamera";

            for (int i = 0; i < Camera.allCamerasCount; ++i)
            {
                Camera camera = Camera.allCameras[i];
                if (camera.CompareTag(tag) && camera != mainCamera)
                {
                    camera.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Cameras outside the NEW_UI layer are untouched, and each effect is toggled only when
        /// that component is on the camera.
        /// </summary>
        public static void SetScanlineEffect(bool enable)
        {
            int layer_newui = LayerMask.NameToLayer("NEW_UI");

            for (int i = 0; i < Camera.allCamerasCount; ++i)
            {
                Camera camera = Camera.allCameras[i];
                if (camera.gameObject.layer == layer_newui)
                {
                    ScanlinesEffect scanlineEffect = camera.GetComponent<ScanlinesEffect>();
                    if (scanlineEffect != null)
                    {
                        scanlineEffect.enabled = enable;
                    }

                    NoiseAndScratches noiseAndScractches = camera.GetComponent<NoiseAndScratches>();
                    if (noiseAndScractches != null)
                    {
                        noiseAndScractches.enabled = enable;
                    }
                }
            }
        }
    }
}
