// Stand-in for NGUI: UIDrawCall (one batch of a panel's widgets that share a material, on an object of its own;
// the active and inactive lists, and the render queue each batch is drawn at).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }

    private static readonly BetterList<UIDrawCall> mActiveList = new BetterList<UIDrawCall>();
    private static readonly BetterList<UIDrawCall> mInactiveList = new BetterList<UIDrawCall>();

    [System.NonSerialized] public UIPanel manager;
    [System.NonSerialized] public Material baseMaterial;
    [System.NonSerialized] public Texture mainTexture;
    [System.NonSerialized] public Shader shader;

    [System.NonSerialized] private int mRenderQueue = 3000;
    [System.NonSerialized] private Material mDynamicMat;

    public static BetterList<UIDrawCall> activeList
    {
        get
        {
            Prune(mActiveList);
            return mActiveList;
        }
    }

    public static BetterList<UIDrawCall> inactiveList
    {
        get
        {
            Prune(mInactiveList);
            return mInactiveList;
        }
    }

    private static void Prune(BetterList<UIDrawCall> list)
    {
        for (int i = list.size - 1; i >= 0; --i)
        {
            if (list[i] == null)
                list.RemoveAt(i);
        }
    }

    public int renderQueue
    {
        get { return mRenderQueue; }
        set
        {
            if (mRenderQueue != value)
            {
                mRenderQueue = value;
                if (mDynamicMat != null)
                    mDynamicMat.renderQueue = value;
            }
        }
    }

    // The queue the batch is drawn at: that of its own copy of the material, when it has one.
    public int finalRenderQueue
    {
        get { return mDynamicMat != null ? mDynamicMat.renderQueue : mRenderQueue; }
    }

    public Material dynamicMaterial
    {
        get { return mDynamicMat; }
    }

    // A batch for the panel: a released one is used again, else a new object is made.
    public static UIDrawCall Create(UIPanel panel, Material mat, Texture tex, Shader shader)
    {
        Prune(mInactiveList);
        UIDrawCall dc;
        string name = "_UIDrawCall [" + (mat != null ? mat.name : tex != null ? tex.name : panel.name) + "]";
        if (mInactiveList.size > 0)
        {
            dc = mInactiveList[mInactiveList.size - 1];
            mInactiveList.RemoveAt(mInactiveList.size - 1);
            dc.gameObject.name = name;
            dc.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = new GameObject(name);
            go.hideFlags = HideFlags.DontSave;
            dc = go.AddComponent<UIDrawCall>();
        }
        mActiveList.Add(dc);
        dc.gameObject.layer = panel.cachedGameObject.layer;
        dc.manager = panel;
        dc.baseMaterial = mat;
        dc.mainTexture = tex;
        dc.shader = shader;
        dc.mDynamicMat = mat != null ? new Material(mat) : null;
        if (dc.mDynamicMat != null)
        {
            dc.mDynamicMat.name = "[NGUI] " + mat.name;
            dc.mDynamicMat.renderQueue = dc.mRenderQueue;
        }
        return dc;
    }

    // Releases a batch: its object is deactivated and kept for reuse.
    public static void Destroy(UIDrawCall dc)
    {
        if (dc == null)
            return;
        if (mActiveList.Remove(dc))
        {
            dc.manager = null;
            dc.mDynamicMat = null;
            dc.gameObject.SetActive(false);
            mInactiveList.Add(dc);
        }
    }

    private void OnDestroy()
    {
        mActiveList.Remove(this);
        mInactiveList.Remove(this);
    }
}
