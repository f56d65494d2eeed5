using UnityEngine;

/// <summary>
/// Eases from start to end as value goes from 0 to 1, fast at first and slow at the end.
/// </summary>
public static class Easing {

    public static float EaseOutExpo(float start, float end, float value)
    {
        // 2^-10 would leave a thousandth short of the end, so 1 lands on it exactly.
        if (value >= 1)
        {
            return end;
        }
        return start + (end - start) * (1 - Mathf.Pow(2, -10 * value));
    }

    public static float EaseOutCubic(float start, float end, float value)
    {
        value--;
        return start + (end - start) * (value * value * value + 1);
    }
}
