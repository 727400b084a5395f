/*
 * Small math helpers: decimal rounding, component-wise Quaternion and Vector4 conversion, and
 * percent-to-rate conversion.
 */
using UnityEngine;

public class MathfX
{
    public static float Round(float value, int point)
    {
        if (point == 0) return Mathf.Round(value);
        // For point 2, 3.14159 is scaled by 100 to 314.159, rounded to 314 and divided back to
        // 3.14.
        float scale = Mathf.Pow(10, point);
        return Mathf.Round(value * scale) / scale;
    }

    public static Quaternion ConvertToQuaternion(Vector4 v)
    {
        return new Quaternion(v.x, v.y, v.z, v.w);
    }

    public static Vector4 QuaternionToVector4(Quaternion q)
    {
        return new Vector4(q.x, q.y, q.z, q.w);
    }

    /// <summary>
    /// パーセント値を歩行速度などで使用されている1.0fを0％に合わせた値に変換する
    /// </summary>
    public static float ValueToRate(float percent)
    {
        // 20 percent becomes 1.2 and -50 becomes 0.5.
        return 1.0f + percent * 0.01f;
    }
}
