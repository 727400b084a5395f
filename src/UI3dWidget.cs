/*
 * Base for widgets that draw a 3D renderer's material instead of atlas sprites. Awake asks the
 * subclass hook FindTargetMaterial for a material and stores it through the material setter, which
 * removes the widget from its panel and marks it changed. OnFill emits one white quad that covers
 * the drawing area with the full texture's UVs. While playing, LateUpdate copies the draw call's
 * final render queue onto the material so the 3D object sorts with the panel, and OnDisable resets
 * the queue to -1, which makes Unity use the shader's own queue.
 */
using UnityEngine;

public abstract class UI3dWidget : UIWidget
{
    protected Material mMaterial;

    public override Material material
    {
        get { return mMaterial; }
        set
        {
            // Skipping equal values avoids pulling the widget out of its panel and re-marking it
            // when nothing changed.
            if (mMaterial != value)
            {
                RemoveFromPanel();
                mMaterial = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// The renderer's material is what we want to manage
    /// </summary>

    protected virtual Material FindTargetMaterial()
    {
        // Default when a subclass finds no renderer material; with a null material, LateUpdate and
        // OnDisable do nothing.
        return null;
    }

    protected override void Awake()
    {
        base.Awake();
        material = FindTargetMaterial();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (!Application.isPlaying) return;

        if (material != null)
            material.renderQueue = -1;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        var mainTex = mainTexture;
        if (mainTex == null)
        {
            return;
        }

        // The rectangle starts in pixels and is divided by the width and height, so it always ends
        // as 0..1; e.g. a 256x128 texture gives xMax 256/256 = 1 and yMax 128/128 = 1.
        Rect outerUV = new Rect(0f, 0f, mainTex.width, mainTex.height);
        float x0 = 1f / mainTex.width;
        float y0 = 1f / mainTex.height;
        outerUV.xMin *= x0;
        outerUV.xMax *= x0;
        outerUV.yMin *= y0;
        outerUV.yMax *= y0;

        // drawingDimensions is used as (left, bottom, right, top); corners go bottom-left,
        // top-left, top-right, bottom-right, and uvs and cols are added in the same order and
        // count.
        verts.Add(new Vector3(drawingDimensions.x, drawingDimensions.y));
        verts.Add(new Vector3(drawingDimensions.x, drawingDimensions.w));
        verts.Add(new Vector3(drawingDimensions.z, drawingDimensions.w));
        verts.Add(new Vector3(drawingDimensions.z, drawingDimensions.y));

        uvs.Add(new Vector2(outerUV.xMin, outerUV.yMin));
        uvs.Add(new Vector2(outerUV.xMin, outerUV.yMax));
        uvs.Add(new Vector2(outerUV.xMax, outerUV.yMax));
        uvs.Add(new Vector2(outerUV.xMax, outerUV.yMin));
        cols.Add((Color32)Color.white);
        cols.Add((Color32)Color.white);
        cols.Add((Color32)Color.white);
        cols.Add((Color32)Color.white);

        if (onPostFill != null)
            onPostFill(this, verts.size, verts, uvs, cols);
    }

    protected void LateUpdate()
    {
        if (!Application.isPlaying) return;
        if (material == null) return;

        // The queue is re-synced on any frame where the panel's draw call holds a different value,
        // so the 3D material keeps its place among the panel's other draw calls.
        if (drawCall != null &&
            drawCall.finalRenderQueue != material.renderQueue)
            material.renderQueue = drawCall.finalRenderQueue;
    }
}
