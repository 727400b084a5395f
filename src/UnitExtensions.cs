/*
 * Converts distances between pixels, inches and centimetres using the screen DPI, which is read
 * once from Screen.dpi and kept in a static field. Every conversion goes to pixels first and then
 * to the target unit. The In, Centimeters and Inches helpers all take their input as pixels.
 */
using System;
using UnityEngine;

/// <summary>
/// http://unity3d.com/ko/learn/tutorials/projects/klei-entertainments-mark-frohnmayer-on-game-design-in-don-t-starve
/// http://forum.unity3d.com/threads/acessing-monitor-dpi.477475/
/// 유니티만 지원 되는 DPI 계산 함수
/// 유니티는 DPI를 기준으로 UI 크기를 조정하기 때문에 유IUI 개발이란? 지원되는 모든 스크린에서 모든 디자인을 기반으로 DPI를 계산하는 것
/// 실제 구동되는 기기의 screenDPI 측정이 필요 -> Screen.DPI로 계산
/// {DEVICE_DPI} = {DEVICE_SIZE_PIXELS} / {DEVICE_SIZE_INCHES}
///
/// {GUI_VISUAL_SIZE_PIXELS} = {DEVICE_DPI} * {GUI_VISUAL_SIZE_INCHES}
/// </summary>
public static class UnitExtensions
{
    private const float DESKTOP_SCREEN_STANDARD_DPI = 96f;
    private const float INCHES_TO_CENTIMETERS = 2.54f;
    private const float CENTIMETERS_TO_INCHES = 0.39370078f;
    /// <summary>
    /// Zero means not read yet; the ScreenDPI getter fills it on first use.
    /// </summary>
    private static float screenDPI = 0;

    public static float ScreenDPI
    {
        get
        {
            if (screenDPI <= 0)
            {
                // Screen.dpi returns 0 when the platform can't report it, so 96 is used instead.
                // Setting 0 or less through the setter makes the next read fetch Screen.dpi again.
                screenDPI = Screen.dpi;

                // Bug in somes envs
                if (screenDPI <= 0)
                {
                    screenDPI = DESKTOP_SCREEN_STANDARD_DPI;
                }
            }

            return screenDPI;
        }
        set
        {    // 계산해서 넣어주어야 함
            screenDPI = value;
        }
    }

    /// <summary>
    /// 픽셀 단위를 실제 물리적인 단위로 변환하는 함수
    /// </summary>
    public static float Convert(this float distance, DistanceUnit fromUnit, DistanceUnit toUnit)
    {
        float screenDPI = ScreenDPI;
        float toPixels;
        switch (fromUnit)
        {
            case DistanceUnit.Centimeters:
                // Centimetres are turned into inches first. At 160 DPI, 2.54 cm is about 1 inch,
                // which gives 160 px.
                toPixels = distance * CENTIMETERS_TO_INCHES * screenDPI;
                break;
            case DistanceUnit.Inches:
                toPixels = distance * screenDPI;
                break;
            case DistanceUnit.Pixels:
            // Unknown units are treated as pixels, here and in the second switch.
            default:
                toPixels = distance;
                break;
        }

        switch (toUnit)
        {
            case DistanceUnit.Inches:
                return toPixels / screenDPI;
            case DistanceUnit.Centimeters:
                // Example at 96 DPI: 96 px is 1 inch, and times 2.54 that gives 2.54 cm.
                return toPixels / screenDPI * INCHES_TO_CENTIMETERS;
            case DistanceUnit.Pixels:
            default:
                return toPixels;
        }
    }

    /// <summary>
    /// vector2 를 실제 물리적인 단위로 변환하는 함수
    /// </summary>
    /// <param name="v"></param>
    /// <param name="fromUnit"></param>
    /// <param name="toUnit"></param>
    /// <returns></returns>
    public static Vector2 Convert(this Vector2 v, DistanceUnit fromUnit, DistanceUnit toUnit)
    {
        // Each axis is converted separately with the same DPI.
        return new Vector2(Convert(v.x, fromUnit, toUnit), Convert(v.y, fromUnit, toUnit));
    }

    /// <summary>
    /// 단위 약어들
    /// </summary>
    public static string Abreviation(this DistanceUnit unit)
    {
        switch (unit)
        {
            case DistanceUnit.Centimeters:
                return "cm";
            case DistanceUnit.Inches:
                return "in";
            case DistanceUnit.Pixels:
                return "px";
            default:
                // A unit with no listed abbreviation falls back to its enum name.
                return unit.ToString();
        }
    }

    /// <summary>
    /// float 돌려 주는 in 함수
    /// </summary>
    /// <returns>변환된 float 값</returns>
    public static float In(this float valueInPixels, DistanceUnit toUnit)
    {
        // Treats the value as pixels. With the 96 DPI fallback, 192f.In(DistanceUnit.Inches) is 2.
        return Convert(valueInPixels, DistanceUnit.Pixels, toUnit);
    }

    /// <summary>
    /// cm으로 float 값을 돌리기
    /// </summary>
    public static float Centimeters(this float valueInPixels)
    {
        return In(valueInPixels, DistanceUnit.Centimeters);
    }

    /// <summary>
    /// inch으로 float 값을 돌리기
    /// </summary>
    public static float Inches(this float valueInPixels)
    {
        return In(valueInPixels, DistanceUnit.Inches);
    }

    /// <summary>
    /// Vector2로 돌리기
    /// </summary>
    public static Vector2 In(this Vector2 vecInPixels, DistanceUnit toUnit)
    {
        return Convert(vecInPixels, DistanceUnit.Pixels, toUnit);
    }

    /// <summary>
    /// cm으로 Vector2 값 돌리기
    /// </summary>
    public static Vector2 Centimeters(this Vector2 vecInPixels)
    {
        return In(vecInPixels, DistanceUnit.Centimeters);
    }

    /// <summary>
    /// inch으로 Vector2 값 돌리기
    /// </summary>
    public static Vector2 Inches(this Vector2 vecInPixels)
    {
        return In(vecInPixels, DistanceUnit.Inches);
    }
}
