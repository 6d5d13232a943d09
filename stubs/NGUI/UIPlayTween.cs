// Stand-in for NGUI (asset-store UI library): UIPlayTween plays a target's tweens; SpringPanel eases a panel to a position.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// This player starts only through Play, where NGUI's also plays on its object's click and other
/// triggers.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	GameObject mTweenTarget;
	public int tweenGroup = 0;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool includeChildren = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;
	GameObject mPlaying;

	public GameObject tweenTarget { get { return mTweenTarget != null ? mTweenTarget : gameObject; } set { mTweenTarget = value; } }

	public void Play(bool forward)
	{
		GameObject go = tweenTarget;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}
		bool fwd = playDirection == Direction.Reverse ? !forward : forward;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		mActive = 0;
		mPlaying = go;
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			if (playDirection == Direction.Toggle) tw.Toggle();
			else tw.Play(fwd);
			if (resetOnPlay) tw.ResetToBeginning();
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
		}
	}

	void OnTweenFinished()
	{
		if (--mActive != 0) return;
		UITweener tw = UITweener.current;
		if (tw != null && mPlaying != null && disableWhenFinished != DisableCondition.DoNotDisable && (int)tw.direction == (int)disableWhenFinished)
			mPlaying.SetActive(false);
		UIPlayTween prev = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = prev; }
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		float delta = Time.unscaledDeltaTime;
		// Only the transform moves here, where NGUI's spring also shifts the panel's clip offset
		// by the same step.
		Vector3 pos = transform.localPosition;
		Vector3 next = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * delta));
		if ((next - target).sqrMagnitude < 0.01f)
		{
			transform.localPosition = target;
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				onFinished();
				current = null;
			}
		}
		else transform.localPosition = next;
	}
}
