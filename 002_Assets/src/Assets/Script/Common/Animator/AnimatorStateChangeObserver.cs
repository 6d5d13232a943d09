/*
 * Polls the Animator on the same GameObject each frame and compares each layer's fullPathHash with
 * the last one seen.
 */
using UnityEngine;
using System;

/// 監看 Animator 每一層的狀態，狀態改變時通知 (layer, state info)
public class AnimatorStateChangeObserver : MonoBehaviour
{
    private Animator m_animator;
    private int[] m_lastStates = new int[0];
    private Action<int, AnimatorStateInfo> m_onStateChange;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    void Update()
    {
        // While nobody is registered, no states are recorded, so a change made meanwhile is
        // reported on the first Update after registering.
        if (!m_animator || m_onStateChange == null)
            return;

        if (m_lastStates.Length != m_animator.layerCount)
            m_lastStates = new int[m_animator.layerCount];

        for (int i = 0; i < m_lastStates.Length; i++)
        {
            AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(i);
            if (info.fullPathHash != m_lastStates[i])
            {
                m_lastStates[i] = info.fullPathHash;
                m_onStateChange(i, info);
            }
        }
    }

    public void RegisterStateChangeDelegate(Action<int, AnimatorStateInfo> callBack)
    {
        m_onStateChange -= callBack;
        m_onStateChange += callBack;
    }

    public void UnregisterStateChangeDelegate(Action<int, AnimatorStateInfo> callBack)
    {
        m_onStateChange -= callBack;
    }
}
