/*
 * Blurs the UI panels behind a UITexture by sending the main camera and the panels below it to a
 * render texture that a blur camera post-processes. Init must create the blur camera first; until
 * then, Update, LateUpdate and SetBlur do nothing. Enabled components share a static list, and a
 * static dirty flag marks it for resorting. The flag is set on enable, disable or a panel depth
 * change, and the next LateUpdate shows and applies only the deepest one. When the last component
 * is disabled, Restore returns moved panels to the UI layer and the main camera to the screen.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Champion.UI
{
    [RequireComponent(typeof(UITexture))]
    [AddComponentMenu("NGUI/Interaction/Blur (UI)")]
    public class UIBlur : MonoBehaviour
    {
        /// <summary>
        /// Only Low and High change the render texture; Invalid falls back to the Low size.
        /// </summary>
        enum Quality
        {
            Invalid = 0,

            Low,

            High,
        }

        static string BlurLayerName = "Blur (UI)";
        static string UiLayerName = "NEW_UI";
        static string BlurTextureShaderName = "Champion/UI/Opaque";


        static Camera mainCamera;

        static Camera blurCamera;

        /// <summary>
        /// All enabled blur components. After Sort, only the first entry is visible.
        /// </summary>
        static List<UIBlur> list = new List<UIBlur>();

        /// <summary>
        /// One flag for every component, so a change on any of them causes a single resort in the
        /// next LateUpdate.
        /// </summary>
        static bool dirty = false;


        [SerializeField]
        Quality quality = Quality.Low;

        [Header("Blur")]
        [SerializeField]
        int downsample = 1;

        [SerializeField]
        float blurSize = 3.0f;

        [SerializeField]
        int blurIterations = 2;
        
        [SerializeField]
        BlurOptimized.BlurType blurType = BlurOptimized.BlurType.StandardGauss;


        UITexture texture;

        UIPanel panel;


        static bool initialized { get { return blurCamera != null; } }

        /// <summary>
        /// The layer lookup runs once and is cached in the nullable field. A missing layer name
        /// caches -1.
        /// </summary>
        static int blurLayer { get { if (_BlurLayer.HasValue == false) _BlurLayer = LayerMask.NameToLayer(BlurLayerName); return _BlurLayer.Value; } }
        static int? _BlurLayer;

        static int uiLayer { get { if (_UiLayer.HasValue == false) _UiLayer = LayerMask.NameToLayer(UiLayerName); return _UiLayer.Value; } }
        static int? _UiLayer;

        static Vector2 screenSize { get { return NGUITools.screenSize; } }

        static float screenAspect { get { var size = NGUITools.screenSize; return size.x / size.y; } }
        static float defaultAspect { get { return (16f / 9f); } }

        /// <summary>
        /// Panels moved to the blur layer, kept so Restore can move exactly these back.
        /// </summary>
        static List<UIPanel> appliedPanels = new List<UIPanel>();

        public static void Init(UIRoot root)
        {
            blurCamera = CreateBlurCamera(root);
        }

        static void Sort()
        {
            if (list.Count == 0)
                return;

            if (list.Count > 1)
            {
                // CompareFunc orders by depth from highest to lowest, so the top-most blur wins
                // and every other one is hidden.
                list.Sort(CompareFunc);

                for (int i = 1; i < list.Count; i++)
                    list[i].show = false;
            }

            var blur = list[0];

            if( blur != null )
            { 
                blur.show = true;
                // Applying after sorting moves panels relative to the depth of the blur now on
                // top.
                blur.Apply();
            }
        }

        public static void OnPanelDestroy( UIPanel panel )
        {
            // A destroyed panel is dropped from the applied list so Restore does not later change
            // its layer.
            if( appliedPanels.Contains( panel ) )
            {
                appliedPanels.Remove( panel );
            }
        }

        bool show
        {
            get
            {
                return texture != null && texture.enabled;
            }

            set
            {
                if (texture == null)
                    return;

                texture.enabled = value;

                // A shown texture displays the blur camera's output; a hidden one releases the
                // reference.
                if (blurCamera != null)
                    texture.mainTexture = value ? blurCamera.targetTexture : null;
            }
        }


        /// <summary>
        /// The last panel depth seen. It is compared each frame to detect reordering and is used by
        /// Apply and CompareFunc.
        /// </summary>
        int depth;


        void Update()
        {
            if (!initialized)
                return;

            // Depth is tracked only after the blur camera exists. An unchanged depth causes no
            // resort.
            if (panel == null || depth == panel.depth)
                return;

            dirty = true;

            depth = panel.depth;
        }

        void LateUpdate()
        {
            if (initialized == false)
                return;

            if (dirty)
            {
                Sort();
                dirty = false;
            }
        }

        static Camera CreateBlurCamera(UIRoot root)
        {
            var go = new GameObject("Camera (Blur)");
            go.layer = blurLayer;

            go.transform.localScale = Vector3.one;

            // v and p fall back to 1 when there is no UIRoot or UI camera, which leaves the offset
            // at half the difference between screen width and height.
            float v = 1f;

            if (root != null)
            {
                go.transform.SetParent(root.transform, false);
                v = root.pixelSizeAdjustment;
            }

            float p = 1f;
            float near = -10f;
            float far = 2f;

            Camera uiCam = UICamera.mainCamera;
            if (uiCam != null)
            {
                p = uiCam.orthographicSize;
                near = uiCam.nearClipPlane;
                far = uiCam.farClipPlane;
            }

            Camera cam = go.AddComponent<Camera>();
            
            cam.name = "Camera (Blur)";
            cam.clearFlags = CameraClearFlags.Depth;
            
            // The blur camera renders only objects on the blur layer, which Apply assigns to the
            // panels behind the top blur.
            cam.cullingMask = LayerMask.GetMask(BlurLayerName);

            cam.orthographic = true;
            // The orthographic size is the screen aspect, for example about 1.78 on a 16:9 screen.
            cam.orthographicSize = screenAspect;
            cam.nearClipPlane = near;
            cam.farClipPlane = far;

            cam.targetTexture = CreateRenderTexture(Quality.Low);

            // Shifts the camera down by half the width-height difference. At 1920 by 1080 with v
            // and p of 1 this is (1920 - 1080) * 0.5 = 420.
            float pos = (screenSize.x - screenSize.y) * v * p * 0.5f;
            cam.transform.localPosition = new Vector3(0f, -pos, 0f);

            var blur = go.AddComponent<BlurOptimized>();
            // The blur effect on this camera is set up later by ApplyBlurParam from the top
            // component's fields.
            blur.blurShader = Shader.Find("Hidden/FastBlur");

            return cam;
        }

        /// <summary>
        /// Tried in order; the first format the device supports is used.
        /// </summary>
        static RenderTextureFormat[] Formats = new RenderTextureFormat[]
        {
            RenderTextureFormat.RGB565,
            RenderTextureFormat.Default,
            RenderTextureFormat.ARGB32,
        };

        static RenderTexture CreateRenderTexture(Quality quality)
        {
            // The texture is square: 512 with a 16-bit depth buffer for Low, 1024 with 24 bits for
            // High.
            int resolution = 512;
            int depth = 16;

            switch (quality)
            {
                case Quality.Low:
                    resolution = 512;
                    depth = 16;
                    break;

                case Quality.High:
                    resolution = 1024;
                    depth = 24;
                    break;
            }

            for (int i = 0; i < Formats.Length; i++)
            {
                var format = Formats[i];

                if (SystemInfo.SupportsRenderTextureFormat(format) == false)
                    continue;

                var renderTexture = new RenderTexture(resolution, resolution, depth, format);
                renderTexture.Create();

                return renderTexture;
            }

            // Returns null when the device supports none of the listed formats.
            return null;
        }

        void ApplyBlurParam()
        {
            if (blurCamera == null)
                return;

            var blur = blurCamera.gameObject.GetComponent<BlurOptimized>();
            if (blur == null)
                return;

            blur.downsample = downsample;
            blur.blurSize = blurSize;
            blur.blurIterations = blurIterations;
            blur.blurType = blurType;
        }

        void Awake()
        {
            // Outside play mode the component leaves the texture untouched.
            if (Application.isPlaying == false)
                return;

            texture = GetComponent<UITexture>();

            panel = NGUITools.FindInParents<UIPanel>(gameObject);

            if (texture != null)
            {
                // The texture samples only the band of the render texture that the main camera
                // draws into, matching the rect SetBlur sets.
                texture.uvRect = GetRenderRect(true);
                var shader = Shader.Find(BlurTextureShaderName);

                if (shader != null)
                {
                    texture.shader = shader;
                }


                var color = texture.color;
                // Full opacity, so the blurred image hides what is behind it.
                color.a = 1f;

                texture.color = color;
            }
        }

        public static int CompareFunc(UIBlur a, UIBlur b)
        {
            if (a != b && a != null && b != null)
            {
                if (a.depth > b.depth) return -1;
                if (a.depth < b.depth) return 1;
                // Equal depths are ordered by instance id, so the order is stable. Only identical
                // or null arguments compare as equal.
                return (a.GetInstanceID() < b.GetInstanceID()) ? -1 : 1;
            }
            return 0;
        }

        public void SetDirty()
        {
            dirty = true;
        }

        void OnEnable()
        {
            list.Add(this);
            dirty = true;
        }

        bool quiting;

        void OnDisable()
        {
            // During application quit the shared list and layers are left as they are.
            if (quiting)
                return;

            list.Remove(this);
            show = false;
            dirty = true;

            // Only when no blur remains enabled are panels and the main camera restored.
            if (list.Count == 0)
            {
                Restore();
            }
        }

        [ContextMenu("Apply")]
        void Apply()
        {
            if (texture == null)
                return;

            SetBlur(true);
            ApplyBlurParam();

            var rootPanels = UIPanel.list;
            HashSet<GameObject> rootGos = new HashSet<GameObject>(rootPanels.Select(p => p.gameObject));
            HashSet<GameObject> skips = new HashSet<GameObject>();

            // Panels on this blur's own UI root are never moved between layers.
            skips.Add(panel.root.gameObject);

            for (int i = 0; i < rootPanels.Count; i++)
            {
                var rootPanel = rootPanels[i];

                if (skips.Contains(rootPanel.gameObject) == false)
                {
                    // Panels below the blur's depth go to the blur layer to be blurred; panels at
                    // or above it go back to the UI layer and stay sharp.
                    bool applyBlur = rootPanel.depth < depth && rootPanel.gameObject.layer != blurLayer;
                    bool applyUi = rootPanel.depth >= depth && rootPanel.gameObject.layer != uiLayer;

                    if (applyBlur)
                    {
                        // rootGos makes SetLayer stop at nested objects that are themselves
                        // panels, so each panel keeps its own layer decision.
                        SetLayer(rootPanel.gameObject, blurLayer, rootGos);

                        if (appliedPanels.Contains(rootPanel) == false)
                        {
                            appliedPanels.Add(rootPanel);
                        }
                    }
                    else if (applyUi)
                    {
                        SetLayer(rootPanel.gameObject, uiLayer, rootGos);

                        if (appliedPanels.Contains(rootPanel) == true)
                        {
                            appliedPanels.Remove(rootPanel);
                        }
                    }
                }

                // Anchors are kept only for panels now on the blur layer. This runs for every
                // panel, skipped ones included.
                rootPanel.keepAnchors = rootPanel.gameObject.layer == blurLayer;
            }
        }

        static void Restore()
        {
            SetBlur(false);

            // A copy is iterated because matching entries are removed from appliedPanels inside
            // the loop.
            var panels = new List<UIPanel>(appliedPanels);
            HashSet<GameObject> rootGos = new HashSet<GameObject>(panels.Select(p => p.gameObject));

            for( int i = 0; i < panels.Count; i ++)
            {
                var rootPanel = panels[i];

                // Only panels still on the blur layer are moved back; panels moved elsewhere in
                // the meantime are left alone.
                bool applied = rootPanel.gameObject.layer == blurLayer;
                if (applied)
                {
                    SetLayer(rootPanel.gameObject, uiLayer, rootGos);
                    rootPanel.keepAnchors = false;

                    if (appliedPanels.Contains(rootPanel) == true)
                    {
                        appliedPanels.Remove(rootPanel);
                    }
                }
            }
        }

        static void SetBlur(bool on)
        {
            if (initialized == false)
                return;

            if (Camera.main != null)
            {
                if (on)
                {
                    // The main camera is remembered so it can be reset when blurring stops, and
                    // the blur camera is set to draw after it.
                    mainCamera = Camera.main;
                    mainCamera.rect = GetRenderRect(true);
                    mainCamera.targetTexture = blurCamera.targetTexture;
                    blurCamera.depth =  mainCamera.depth + 1;
                }
                else if( mainCamera != null )
                {
                    // Restoring gives the main camera the full screen again and sends it back to
                    // the display.
                    mainCamera.rect = new Rect(0, 0, 1, 1);
                    mainCamera.targetTexture = null;
                    mainCamera = null;
                }
            }

            blurCamera.enabled = on;
        }

        static void SetLayer(GameObject go, int layer, HashSet<GameObject> skips)
        {
            go.layer = layer;

            var t = go.transform;

            for (int i = 0, imax = t.childCount; i < imax; ++i)
            {
                Transform child = t.GetChild(i);

                // Objects in the skip set and their subtrees keep their current layer.
                if (skips.Contains(child.gameObject)) continue;

                SetLayer(child.gameObject, layer, skips);
            }
        }

        static Rect GetRenderRect(bool applyMagicNumber)
        {
            // On a square texture, this rect keeps the screen's proportions. At 1920 by 1080 the
            // ratio is 0.5625, so the rect starts at y 0.4375, full width and 0.5625 high.
            float ratio = screenSize.y / screenSize.x;
            float rectY = 1f - ratio;

            if (applyMagicNumber)
            {
                // Raises the rect by half of one screen pixel in viewport units, for example 0.5 /
                // 1080 at 1080 pixels high.
                float magicNumber = 0.5f / screenSize.y;
                rectY += magicNumber;
            }

            return new Rect(0f, rectY, 1f, ratio);
        }

        void OnApplicationQuit()
        {
            quiting = true;
        }
    }
}
