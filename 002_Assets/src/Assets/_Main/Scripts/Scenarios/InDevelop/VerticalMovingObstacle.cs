/*
 * Each frame moves local y toward the current target by movingSpeed per second, without
 * overshooting, and swaps targets on arrival.
 */
using UnityEngine;

/// 在 startY 與 endY 之間上下來回移動的障礙物
public class VerticalMovingObstacle : MonoBehaviour
{
    public float movingSpeed;
    public float startY;
    public float endY;

    private bool toEnd = true;

    void Update()
    {
        Vector3 pos = transform.localPosition;
        float target = toEnd ? endY : startY;
        pos.y = Mathf.MoveTowards(pos.y, target, movingSpeed * Time.deltaTime);
        transform.localPosition = pos;
        if (Mathf.Approximately(pos.y, target))
            toEnd = !toEnd;
    }
}
