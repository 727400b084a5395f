// Stand-in for NGUI: UIGeometry (a widget's vertices, texture coordinates and colours in its own space, as its OnFill
// writes them).
using UnityEngine;

public class UIGeometry
{
    public BetterList<Vector3> verts = new BetterList<Vector3>();
    public BetterList<Vector2> uvs = new BetterList<Vector2>();
    public BetterList<Color32> cols = new BetterList<Color32>();

    public bool hasVertices
    {
        get { return verts.size > 0; }
    }

    public void Clear()
    {
        verts.Clear();
        uvs.Clear();
        cols.Clear();
    }
}
