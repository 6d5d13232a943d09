/*
 * UITweener that animates the Value of the NumberUI on the same GameObject between the from and to
 * values, rounding each interpolated step up to the next int.
 */
using UnityEngine;

[RequireComponent(typeof(NumberUI))]
public class TweenNumberUI : UITweener
{
	

	public int from;

	public int to = 100;

	NumberUI mNumber;

	public NumberUI cachedNumber
	{
		get
		{
			if (mNumber == null)
			{
				mNumber = GetComponent<NumberUI>();
			}
			return mNumber;
		}
	}
	
	public int value
	{
		get
		{
			return cachedNumber.Value;
		}
		set
		{
			cachedNumber.Value = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) 
	{ 
		// Example: from 0, to 3, factor 0.5 gives 1.5, which rounds up to 2.
		value = Mathf.CeilToInt(from * (1f - factor) + to * factor);
    }
	
	/// <summary>
	/// Starts a tween on the given component's GameObject, using its current value as the start; a
	/// duration of zero or less applies the end value at once and disables the tween.
	/// </summary>
	static public TweenNumberUI Begin (TweenNumberUI tweentext, float duration, int val)
	{
		TweenNumberUI comp = UITweener.Begin<TweenNumberUI >(tweentext.gameObject, duration);
		comp.from = tweentext.value;
		comp.to = val;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu ("Assume value of 'From'")]
	void SetCurrentValueToStart ()
	{
		value = from;
	}
	
	[ContextMenu ("Assume value of 'To'")]
	void SetCurrentValueToEnd ()
	{
		value = to; 
	}
}
