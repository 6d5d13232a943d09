/*
 * Two value-noise samples at Time.time times speed, the y one shifted 57 lattice points so the
 * axes differ.
 */
using UnityEngine;

/// 平滑的隨機值 (value noise)，用於鏡頭晃動
public static class SmoothRandom
{
    public static Vector2 GetVector2(float speed)
    {
        float t = Time.time * speed;
        return new Vector2(Noise(t, 0f), Noise(t, 57f));
    }

    // 整數格點上的亂數值，中間以 smoothstep 內插，範圍 -1~1
    static float Noise(float t, float seed)
    {
        float i = Mathf.Floor(t);
        float f = t - i;
        // Smoothstep easing; f = 0.5 stays 0.5, ends ease to 0 and 1.
        f = f * f * (3f - 2f * f);
        return Mathf.Lerp(Hash(i + seed), Hash(i + seed + 1f), f);
    }

    static float Hash(float n)
    {
        float h = Mathf.Sin(n * 12.9898f) * 43758.5453f;
        return (h - Mathf.Floor(h)) * 2f - 1f;
    }
}
