// Stand-in for NGUI: UITexture (a widget showing a whole texture: keeps the texture, material, shader, UV rectangle
// and border, sizes itself to the texture, and fills its quad).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] private Rect mUVRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] private Texture mMainTexture;
    [SerializeField] private Material mMaterial;
    [SerializeField] private Shader mShader;
    [SerializeField] private Vector4 mBorder = Vector4.zero;

    public override Texture mainTexture
    {
        get
        {
            if (mMainTexture != null)
                return mMainTexture;
            if (mMaterial != null)
                return mMaterial.mainTexture;
            return null;
        }
        set
        {
            if (mMainTexture != value)
            {
                RemoveFromPanel();
                mMainTexture = value;
                MarkAsChanged();
                CreatePanel();
            }
        }
    }

    public override Material material
    {
        get { return mMaterial; }
        set
        {
            if (mMaterial != value)
            {
                RemoveFromPanel();
                mShader = null;
                mMaterial = value;
                MarkAsChanged();
                CreatePanel();
            }
        }
    }

    public override Shader shader
    {
        get
        {
            if (mMaterial != null)
                return mMaterial.shader;
            if (mShader == null)
                mShader = Shader.Find("Unlit/Transparent Colored");
            return mShader;
        }
        set
        {
            if (mShader != value)
            {
                RemoveFromPanel();
                mShader = value;
                if (mMaterial == null)
                    MarkAsChanged();
                CreatePanel();
            }
        }
    }

    public Rect uvRect
    {
        get { return mUVRect; }
        set
        {
            if (mUVRect != value)
            {
                mUVRect = value;
                MarkAsChanged();
            }
        }
    }

    public override Vector4 border
    {
        get { return mBorder; }
        set
        {
            if (mBorder != value)
            {
                mBorder = value;
                MarkAsChanged();
            }
        }
    }

    // The widget takes the texture's size (times the UV rectangle), made even.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex == null)
            return;
        int w = Mathf.RoundToInt(tex.width * mUVRect.width);
        int h = Mathf.RoundToInt(tex.height * mUVRect.height);
        if ((w & 1) == 1)
            ++w;
        if ((h & 1) == 1)
            ++h;
        width = w;
        height = h;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Rect outer = mUVRect;
        Rect inner = mUVRect;
        Texture tex = mainTexture;
        // Without a texture of some size, this stub still fills a quad with the UV rectangle
        // itself as both outer and inner, unlike NGUI's UITexture, which then adds no vertices.
        if (tex != null && tex.width > 0 && tex.height > 0)
        {
            inner = new Rect(mUVRect.x * tex.width, mUVRect.y * tex.height, tex.width * mUVRect.width, tex.height * mUVRect.height);
            Vector4 br = border;
            inner.xMin += br.x;
            inner.yMin += br.y;
            inner.xMax -= br.z;
            inner.yMax -= br.w;
            inner.xMin /= tex.width;
            inner.xMax /= tex.width;
            inner.yMin /= tex.height;
            inner.yMax /= tex.height;
        }
        int offset = verts.size;
        Fill(verts, uvs, cols, outer, inner);
        if (onPostFill != null)
            onPostFill(this, offset, verts, uvs, cols);
    }
}
