/*
 * Holds a shared tag name and converts 0–255 color channels to clamped 0–1 floats.
 */
using UnityEngine;

public sealed class Global
{
    public static readonly string TAG_NAME_EFFECT = "Effect";

    public static float IntToFloatColor(int color)
    {
        return Mathf.Clamp01((float)color / 255.0f);
    }
}
