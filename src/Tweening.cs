/*
 * Blends from a toward b by a fraction t using one of four easing curves. The curve is picked
 * through a lookup table built on first use. The Vector3 overload eases each axis independently.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tweening
{
    private static Dictionary<Function, FunctionValueGetter> functionValueGetters;

    public delegate float FunctionValueGetter(float a, float b, float t);

    public enum Function
    {
        Linear,
        EaseIn,
        EaseInOut,
        EaseOut
    }

    private static Dictionary<Function, FunctionValueGetter> FunctionValueGetters
    {
        get
        {
            if (functionValueGetters == null)
            {
                functionValueGetters = new Dictionary<Function, FunctionValueGetter>();
                functionValueGetters[Function.Linear] = GetLinearValue;
                functionValueGetters[Function.EaseIn] = GetEaseInValue;
                functionValueGetters[Function.EaseInOut] = GetEaseInOutValue;
                functionValueGetters[Function.EaseOut] = GetEaseOutValue;
            }

            return functionValueGetters;
        }
    }

    public static float GetValue(Function function, float a, float b, float t)
    {
        return FunctionValueGetters[function](a, b, t);
    }

    public static float GetLinearValue(float a, float b, float t)
    {
        // t is not clamped, so values outside 0..1 extrapolate beyond a or b.
        return a + (b - a) * t;
    }

    public static float GetEaseInValue(float a, float b, float t)
    {
        return a + (b - a) * t * t;
    }

    public static float GetEaseInOutValue(float a, float b, float t)
    {
        // For the first half, t is scaled to 0..1 and eased in at half amplitude; for example, t =
        // 0.25 gives a + (b - a) * 0.125.
        t *= 2f;

        if (t < 1f)
        {
            return a + (b - a) * t * t * 0.5f;
        }

        t--;
        // Equals a + (b - a) * (1 + t(2 - t)) / 2, which runs from the midpoint to b.
        return a + (a - b) * (t * (t - 2f) - 1f) * 0.5f;
    }

    public static float GetEaseOutValue(float a, float b, float t)
    {
        // Equals a + (b - a) * t * (2 - t); for example, t = 0.5 gives three quarters of the way.
        return a + (a - b) * t * (t - 2f);
    }

    public static Vector3 GetValue(Function function, Vector3 a, Vector3 b, float t)
    {
        return new Vector3(
            GetValue(function, a.x, b.x, t),
            GetValue(function, a.y, b.y, t),
            GetValue(function, a.z, b.z, t));
    }
}
