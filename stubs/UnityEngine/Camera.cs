// Stand-in for the Unity engine: UnityEngine.Camera (keeps state, draws nothing; projects points with a simple
// pinhole or orthographic model over Screen.width x Screen.height).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Enabled cameras on active objects, in the order they were enabled.
        private static readonly List<Camera> enabledCameras = new List<Camera>();

        [SerializeField]
        private float m_FieldOfView = 60f;

        [SerializeField]
        private bool m_Orthographic;

        [SerializeField]
        private float m_OrthographicSize = 5f;

        [SerializeField]
        private float m_NearClipPlane = 0.3f;

        [SerializeField]
        private float m_FarClipPlane = 1000f;

        /// <summary>
        /// Depth, culling mask, clear flags and background color are only stored in this stub and
        /// nothing here acts on them, unlike Unity, which uses them to order and clear rendering;
        /// since Render draws nothing, changing them changes no result.
        /// </summary>
        [SerializeField]
        private float m_Depth;

        [SerializeField]
        private int m_CullingMask = -1;

        [SerializeField]
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;

        [SerializeField]
        private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        [SerializeField]
        private Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);

        [SerializeField]
        private RenderTexture m_TargetTexture;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Live())
                {
                    if (c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return Live().ToArray(); }
        }

        public static int allCamerasCount
        {
            get { return Live().Count; }
        }

        private static List<Camera> Live()
        {
            enabledCameras.RemoveAll(c => c == null);
            List<Camera> live = new List<Camera>();
            foreach (Camera c in enabledCameras)
            {
                if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy)
                    live.Add(c);
            }
            return live;
        }

        private void OnEnable()
        {
            if (!enabledCameras.Contains(this))
                enabledCameras.Add(this);
        }

        private void OnDisable()
        {
            enabledCameras.Remove(this);
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        // The viewport rectangle in 0..1 screen units.
        public Rect rect
        {
            get { return m_NormalizedViewPortRect; }
            set { m_NormalizedViewPortRect = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // The pixel rectangle the camera draws to: its rect over the target texture or the screen.
        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth;
                float h = TargetHeight;
                Rect r = m_NormalizedViewPortRect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }

        /// <summary>
        /// Unlike Unity, where aspect can also be set to override the ratio, this stub only
        /// computes it from pixelRect and gives 1 when the pixel height is zero, so every
        /// projection below follows the screen or target texture size.
        /// </summary>
        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        private float TargetWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        private float TargetHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
        }

        // Renders the camera: nothing is drawn.
        public void Render()
        {
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCameraSpace(position);
            float halfH = HalfHeightAt(p.z);
            float halfW = halfH * aspect;
            float vx = halfW != 0f ? 0.5f + p.x / (2f * halfW) : 0.5f;
            float vy = halfH != 0f ? 0.5f + p.y / (2f * halfH) : 0.5f;
            return new Vector3(vx, vy, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return FromCameraSpace(p);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float vx = p.width != 0f ? (position.x - p.x) / p.width : 0f;
            float vy = p.height != 0f ? (position.y - p.y) / p.height : 0f;
            return new Vector3(vx, vy, position.z);
        }

        // Half the view's height at distance z in front of the camera.
        private float HalfHeightAt(float z)
        {
            if (m_Orthographic)
                return m_OrthographicSize;
            return z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // The camera looks down its local +z; its scale does not change what it sees.
        private Vector3 ToCameraSpace(Vector3 world)
        {
            Transform t = transform;
            if (t == null)
                return world;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 FromCameraSpace(Vector3 local)
        {
            Transform t = transform;
            if (t == null)
                return local;
            return t.position + t.rotation * local;
        }
    }
}
