// Stand-in for NGUI: UIAtlas (a texture holding named sprites: its sprite list and its material).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private Material material;
    [SerializeField] private List<UISpriteData> mSpriteList = new List<UISpriteData>();

    public Material spriteMaterial
    {
        get { return material; }
    }

    public Texture texture
    {
        get { return material != null ? material.mainTexture : null; }
    }

    public List<UISpriteData> spriteList
    {
        get { return mSpriteList; }
    }

    /// <summary>
    /// There is no replacement atlas here; NGUI's UIAtlas hands this lookup to its replacement when
    /// one is set.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name) || mSpriteList == null)
            return null;
        for (int i = 0, imax = mSpriteList.Count; i < imax; ++i)
        {
            UISpriteData s = mSpriteList[i];
            if (s != null && s.name == name)
                return s;
        }
        return null;
    }
}
