/*
 * Serializes reward popups through one RewardNotifyUI: Show displays a message at once if the
 * popup is inactive and queues it otherwise. Update shows the next queued message on the first
 * frame the popup is found inactive again, so messages appear one at a time in arrival order.
 * Instance is the most recently awakened manager and becomes null when it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

// 包含多種獎勵顯示的控制，如果同時收到2個以上的獎勵顯示要求在此統一管理
public class RewardNotifyManager : MonoBehaviour
{
    private static RewardNotifyManager _instance;

    [SerializeField] private RewardNotifyUI mNotifyUI = null;
    private Queue<MsgStruct> _queue = new Queue<MsgStruct>();

    public static RewardNotifyManager Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        // The popup deactivates itself after its button is pressed, so this check releases the
        // next message; three rewards in one frame show the first and queue two.
        if (_queue.Count > 0 && !mNotifyUI.gameObject.activeInHierarchy)
        {
            MsgStruct messageStruct = _queue.Dequeue();
            // The popup is inactive here, so Show displays directly and does not requeue.
            Show(messageStruct.Title, messageStruct.IconType, messageStruct.TreasureRare, messageStruct.IconName, messageStruct.Msg, messageStruct.YesCallback);
        }
    }

    public void Show(string title, RewardNotifyUI.IconType iconType, int treasureRare, string iconName, string msg, EventDelegate.Callback yesCallback)
    {
        if (mNotifyUI.gameObject.activeInHierarchy)
        {
            MsgStruct messageStruct = new MsgStruct(title, iconType, treasureRare, iconName, msg, yesCallback);
            _queue.Enqueue(messageStruct);
            return;
        }

        mNotifyUI.Show(title, iconType, treasureRare, iconName, msg, yesCallback);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Holds Show's arguments so a queued message can be shown later unchanged.
    /// </summary>
    private struct MsgStruct
    {
        public string Title;
        public RewardNotifyUI.IconType IconType;
        public int TreasureRare;
        public string IconName;
        public string Msg;
        public EventDelegate.Callback YesCallback;

        public MsgStruct(string title, RewardNotifyUI.IconType iconType, int treasureRare, string iconName, string msg, EventDelegate.Callback yesCallback)
        {
            Title = title;
            IconName = iconName;
            Msg = msg;
            IconType = iconType;
            TreasureRare = treasureRare;
            YesCallback = yesCallback;
        }
    }
}
