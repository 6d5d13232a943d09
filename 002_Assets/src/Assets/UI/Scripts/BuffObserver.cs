/*
 * Shows a buff's remaining duration on a sprite number, rounded up. ObserverType picks the
 * per-frame action, which Update runs. Start reapplies the serialized type in play mode so the
 * action gets set.
 */
using UnityEngine;

public class BuffObserver : MonoBehaviour
{
    public enum ObserverTypes
    {
        RestDuration,
    }

    [SerializeField]
    USpriteNumber DurationDisplay;

    [SerializeField]
    private ObserverTypes _observerType;

    private BuffEffect _buff;
    private System.Action updateAction;

    public ObserverTypes ObserverType
    {
        get { return _observerType; }
        set 
        { 
            _observerType = value;
            switch (_observerType)
            {
                case ObserverTypes.RestDuration:
                    updateAction = ObserverDuration;
                    break;
                default:
                    updateAction = null;
                    break;
            }
        }
    }

    public BuffEffect Buff
    {
        get { return _buff; }
        // Calls Update straight away, so the display refreshes without waiting a frame.
        set { _buff = value; Update(); }
    }

    void Start()
    {
        if (Application.isPlaying)
        {
            ObserverType = _observerType;
        }
    }

    void Update()
    {
        if (updateAction != null) updateAction();
    }

    void ObserverDuration()
    {
        if (Buff == null) return;
        if (!DurationDisplay) return;
        // Rounds up, so 2.1 s remaining shows as 3.
        DurationDisplay.Value = Mathf.CeilToInt(Buff.Duration);
    }
}
