/*
 * Relays string-tagged animation events to registered callbacks.
 */
using UnityEngine;
using System;

/// 接收動畫片段上的 Animation Event (字串標籤)，轉給註冊的對象
public class AnimationEventReceiver : MonoBehaviour
{
    private Action<string> m_onEvent;

    public void RegisterEvent(Action<string> callBack)
    {
        // Removing first keeps a callback from being added twice; removing an absent one does
        // nothing.
        m_onEvent -= callBack;
        m_onEvent += callBack;
    }

    public void UnregisterEvent(Action<string> callBack)
    {
        m_onEvent -= callBack;
    }

    // Animation Event 呼叫的函式
    public void OnAnimationEvent(string tag)
    {
        if (m_onEvent != null)
            m_onEvent(tag);
    }
}
