/*
 * Stops or restarts the flag by disabling or enabling every Animator on it and beneath it,
 * inactive ones included.
 */
using UnityEngine;

/// 起跑線的UFO旗子動畫
public class UFOFlagControl : MonoBehaviour
{
    public void StopAnim()
    {
        foreach (Animator a in GetComponentsInChildren<Animator>(true))
            a.enabled = false;
    }

    public void StartAnim()
    {
        foreach (Animator a in GetComponentsInChildren<Animator>(true))
            a.enabled = true;
    }
}
