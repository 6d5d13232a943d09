/*
 * Shows a text message that fades out through its own TweenAlpha and then hides itself and
 * notifies SharedMsgUI. One overload fades over the tween's original duration after a delay. The
 * other waits for a timeout, then ends at once and also runs a caller's callback.
 */
using UnityEngine;

public class AutoCloseUI : MonoBehaviour {

    public UILabel TextLabel;

    public TweenAlpha AlphaTweener;

    private float _defaultDuration;

    void StartFading()
    {
        AlphaTweener.from = 1.0f;
        AlphaTweener.to = 0.0f;
        AlphaTweener.ResetToBeginning();
        AlphaTweener.enabled = true;
    }

    void TweenFinished()
    {
        this.gameObject.SetActive(false);
        SharedMsgUI.Instance.Closed();
        AlphaTweener.onFinished.Clear();
    }

	// Use this for initialization
    void Awake()
    {
        // The tweener is created here rather than assigned, and its starting duration is saved so
        // the first ShowMsg can restore it after the timeout overload sets it to zero.
        AlphaTweener = gameObject.AddComponent<TweenAlpha>();
        AlphaTweener.enabled = false;
        _defaultDuration = AlphaTweener.duration;
        gameObject.SetActive(false);
    }

    void Start()
    {

    }

	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        AlphaTweener.enabled = false;
        AlphaTweener.ResetToBeginning();
        AlphaTweener.onFinished.Clear();
    }

    public void ShowMsg(string msg, float delayTime)
    {
        TextLabel.text = msg;
        AlphaTweener.duration = _defaultDuration;
        AlphaTweener.delay = delayTime;
        // Activating before adding the callback matters: when the object was inactive, OnEnable
        // clears onFinished, and that clear must come before the add, not after it.
        gameObject.SetActive(true);
        EventDelegate.Add(AlphaTweener.onFinished, TweenFinished);
        StartFading();
    }

    public void ShowMsg(string msg, float timeOut, EventDelegate.Callback timeOutCallback)
    {
        TextLabel.text = msg;
        // A zero duration turns the fade into an instant jump to alpha 0 after timeOut seconds.
        // TweenFinished is added before timeOutCallback, so the popup hides first and the callback
        // runs second.
        AlphaTweener.duration = 0.0f;
        AlphaTweener.delay = timeOut;
        gameObject.SetActive(true);
        EventDelegate.Add(AlphaTweener.onFinished, TweenFinished);
        EventDelegate.Add(AlphaTweener.onFinished, timeOutCallback);
        StartFading();
    }
}
