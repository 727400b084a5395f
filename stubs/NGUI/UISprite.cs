// Stand-in for NGUI: UISprite (a sprite of an atlas: keeps the atlas and the sprite name, finds the sprite's data,
// sizes itself to it, and fills its quad with the sprite's texture rectangle).
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName;

    [System.NonSerialized] private UISpriteData mSprite;
    [System.NonSerialized] private string mSpriteFor;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                mSprite = null;
                mSpriteFor = null;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(mSpriteName))
                    return;
                mSpriteName = "";
                mSprite = null;
                MarkAsChanged();
            }
            else if (mSpriteName != value)
            {
                mSpriteName = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
        set { }
    }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null)
                return Vector4.zero;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }

    // The atlas's data of the sprite named; null when the atlas has none by that name.
    public UISpriteData GetAtlasSprite()
    {
        if (mAtlas == null)
            return null;
        if (mSprite == null || mSpriteFor != mSpriteName || mSprite.name != mSpriteName)
        {
            mSprite = mAtlas.GetSprite(mSpriteName);
            mSpriteFor = mSpriteName;
        }
        return mSprite;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp == null)
            return;
        if (mType == Type.Simple || mType == Type.Filled || !(sp.borderLeft > 0 || sp.borderRight > 0 || sp.borderTop > 0 || sp.borderBottom > 0))
        {
            // The size here is not multiplied by the atlas's pixelSize, unlike NGUI's UISprite,
            // which scales the sprite's size by it before making it even.
            int x = Mathf.RoundToInt(sp.width + sp.paddingLeft + sp.paddingRight);
            int y = Mathf.RoundToInt(sp.height + sp.paddingTop + sp.paddingBottom);
            if ((x & 1) == 1)
                ++x;
            if ((y & 1) == 1)
                ++y;
            width = x;
            height = y;
        }
    }

    // The quad, with the sprite's rectangle of the atlas texture (the whole texture when the atlas doesn't know it).
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Rect outer = new Rect(0f, 0f, 1f, 1f);
        Rect inner = outer;
        Texture tex = mainTexture;
        UISpriteData sp = GetAtlasSprite();
        // When the texture or the sprite is missing, this stub still fills a quad over the whole
        // texture, unlike NGUI's UISprite, which then adds no vertices.
        if (tex != null && sp != null && tex.width > 0 && tex.height > 0)
        {
            outer = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
            inner = NGUIMath.ConvertToTexCoords(new Rect(sp.x + sp.borderLeft, sp.y + sp.borderTop,
                sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderBottom - sp.borderTop), tex.width, tex.height);
        }
        int offset = verts.size;
        Fill(verts, uvs, cols, outer, inner);
        if (onPostFill != null)
            onPostFill(this, offset, verts, uvs, cols);
    }
}
