// Stand-in for NGUI: NGUIMath (pivot offsets, texture coordinates, the bounds of widgets relative to a transform,
// springs, keeping a rectangle inside an area, and where a tooltip goes to stay on the screen).
using UnityEngine;

/// <summary>
/// Layout math for UI widgets: pivot fractions, pixel rectangles turned into texture coordinates,
/// widget bounds gathered into one box in another transform's space, a millisecond-stepped spring,
/// the offset that keeps a rectangle inside an area, and a tooltip position nudged back into the
/// camera's viewport. The shorter bounds overloads forward to the four-argument one. That overload
/// seeds min and max with the float extremes and walks the hierarchy through a private recursive
/// helper. A clipped panel below the root adds its own corners and stops the descent. When nothing
/// adds corners, the result is zero-sized bounds at the origin.
/// </summary>
public static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
            v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
            v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
            v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
            v.y = 1f;
        return v;
    }

    // A rectangle in pixels of a texture, as texture coordinates (0..1, bottom up).
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
    {
        return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false);
    }

    // The bounds of the widgets under content (a clipped panel counts as its clipped area), in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content != null && relativeTo != null)
        {
            bool isSet = false;
            Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
            Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            CalculateRelativeWidgetBounds(content, considerInactive, true, ref toLocal, ref vMin, ref vMax, ref isSet);
            if (isSet)
            {
                Bounds b = new Bounds(vMin, Vector3.zero);
                b.Encapsulate(vMax);
                return b;
            }
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }

    private static void CalculateRelativeWidgetBounds(Transform content, bool considerInactive, bool isRoot,
        ref Matrix4x4 toLocal, ref Vector3 vMin, ref Vector3 vMax, ref bool isSet)
    {
        if (content == null)
            return;
        if (!considerInactive && !NGUITools.GetActive(content.gameObject))
            return;
        UIPanel p = isRoot ? null : content.GetComponent<UIPanel>();
        if (p != null && !p.enabled)
            return;
        if (p != null && p.clipping != UIDrawCall.Clipping.None)
        {
            Add(p.worldCorners, ref toLocal, ref vMin, ref vMax);
            isSet = true;
            return;
        }
        UIWidget w = content.GetComponent<UIWidget>();
        if (w != null && w.enabled)
        {
            Add(w.worldCorners, ref toLocal, ref vMin, ref vMax);
            isSet = true;
        }
        for (int i = 0, imax = content.childCount; i < imax; ++i)
            CalculateRelativeWidgetBounds(content.GetChild(i), considerInactive, false, ref toLocal, ref vMin, ref vMax, ref isSet);
    }

    private static void Add(Vector3[] corners, ref Matrix4x4 toLocal, ref Vector3 vMin, ref Vector3 vMax)
    {
        for (int j = 0; j < 4; ++j)
        {
            Vector3 v = toLocal.MultiplyPoint3x4(corners[j]);
            vMin = Vector3.Min(vMin, v);
            vMax = Vector3.Max(vMax, v);
        }
    }

    // The share of the way a spring of this strength covers in deltaTime (stepped by milliseconds).
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f)
            deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i)
            cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    // How far the rectangle must move to lie within the area (its near edges first when it is larger).
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX)
        {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY)
        {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }
        if (minRect.x < minArea.x)
            offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x)
            offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y)
            offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y)
            offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    // The world position for the widget that keeps all of it on the screen (the view of the camera drawing it).
    public static Vector3 GetTooltipPosition(this UIWidget widget)
    {
        Vector3 position = widget.cachedTransform.position;
        Camera cam = NGUITools.FindCameraForLayer(widget.gameObject.layer);
        if (cam == null)
            return position;
        Vector3[] corners = widget.worldCorners;
        Vector3 min = cam.WorldToViewportPoint(corners[0]);
        Vector3 max = cam.WorldToViewportPoint(corners[2]);
        Vector3 shift = Vector3.zero;
        if (max.x - min.x <= 1f)
        {
            if (min.x < 0f)
                shift.x = -min.x;
            else if (max.x > 1f)
                shift.x = 1f - max.x;
        }
        if (max.y - min.y <= 1f)
        {
            if (min.y < 0f)
                shift.y = -min.y;
            else if (max.y > 1f)
                shift.y = 1f - max.y;
        }
        if (shift == Vector3.zero)
            return position;
        Vector3 centre = cam.WorldToViewportPoint(position);
        return cam.ViewportToWorldPoint(centre + shift);
    }
}
