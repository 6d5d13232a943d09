/*
 * Scrolls each child layer left at the speed rate divided by its index plus one, wrapping it right
 * by its width once it passes minus its width.
 */
using UnityEngine;

/// 背景 prefab 的視差捲動：每一層(子物件)越後面捲得越慢
public class ParallaxScrollingControl : MonoBehaviour
{
    private bool m_isScrolling = false;
    private float m_speedRate = 0f;

    public void StartScroll()
    {
        m_isScrolling = true;
    }

    public void StopScroll()
    {
        m_isScrolling = false;
    }

    public void ScrollSpeedRateChange(float rate)
    {
        m_speedRate = rate;
    }

    void Update()
    {
        if (!m_isScrolling)
            return;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform layer = transform.GetChild(i);
            Vector3 pos = layer.localPosition;
            // Example: rate 10, deltaTime 0.1: child 0 moves 1, child 1 moves 0.5.
            pos.x -= m_speedRate * Time.deltaTime / (i + 1);
            Renderer r = layer.GetComponentInChildren<Renderer>();
            float width = r ? r.bounds.size.x : 0f;
            // Without a Renderer the width is 0 and the layer never wraps.
            if (width > 0f && pos.x < -width)
                pos.x += width;
            layer.localPosition = pos;
        }
    }
}
