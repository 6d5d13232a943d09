/*
 * Pops up a number at a world position and hides itself afterwards. Show moves and activates the
 * object, starts the tween or a 1 second timer when there is no tween, and writes the value. Each
 * disable, whether from the finished tween, the timer or Hide, calls the registered listeners with
 * this instance.
 */
using UnityEngine;
using System.Collections;

public class NumberDisplayEffect : MonoBehaviour
{
    [SerializeField]
    protected NumberUI _numberUI = null;
    [SerializeField]
    protected TweenNumberUI _tweenNumberUI = null;
    [SerializeField]
    protected UIPlayTween _playTween = null;

    public NumberUI NumberUI { get { return _numberUI; } }
    public TweenNumberUI TweenNumber { get { return _tweenNumberUI; } }
    public UIPlayTween PlayTween { get { return _playTween; } }

    private System.Action<NumberDisplayEffect> OnDisableAction;

    void Awake()
    {
        if (_numberUI == null)
        {
            _numberUI = GetComponentInChildren<NumberUI>(true);
        }

        if (_playTween == null)
        {
            _playTween = GetComponentInChildren<UIPlayTween>(true);
        }

        // Makes the tween deactivate the object after playing forward, which triggers OnDisable
        // and its listeners.
        if (_playTween != null)
        {
            _playTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        }

        if (_tweenNumberUI == null)
        {
            _tweenNumberUI = GetComponentInChildren<TweenNumberUI>(true);
        }
    }

    void OnDisable()
    {
        if (OnDisableAction != null)
        {
            OnDisableAction(this);
        }

        StopAllCoroutines();
    }

    public void Show(int value)
    {
        Show(value, gameObject.transform.position);
    }

    public void Show(int value, Vector3 worldPosition)
    {
        transform.position = worldPosition;
        gameObject.SetActive(true);

        if (PlayTween != null)
        {
            PlayTween.Play(true);
        }
        else
        {
            StartCoroutine(DisableSelf());
        }

        // The tweened number takes priority; NumberUI is set directly only when there is no
        // TweenNumberUI.
        if (TweenNumber != null)
        {
            TweenNumber.to = value;
        }
        else if (NumberUI != null)
        {
            NumberUI.Value = value;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    IEnumerator DisableSelf()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

    public void RegisterOnDisableEvent(System.Action<NumberDisplayEffect> action)
    {
        // Removing first keeps a listener registered once, however often it is added.
        OnDisableAction -= action;
        OnDisableAction += action;
    }

    public void UnregisterOnDisableEvent(System.Action<NumberDisplayEffect> action)
    {
        OnDisableAction -= action;
    }
}
