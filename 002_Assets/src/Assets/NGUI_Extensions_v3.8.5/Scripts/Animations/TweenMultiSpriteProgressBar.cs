/*
 * UITweener that animates the Value of the MultiSpriteProgressBar on the same GameObject from the
 * from value to the to value. Each update interpolates linearly and rounds to an int. Begin starts
 * the tween from the bar's current value.
 */
using UnityEngine;

public class TweenMultiSpriteProgressBar : UITweener
{
	
	public int from;

	public int to = 1;

	MultiSpriteProgressBar mBar;

	public MultiSpriteProgressBar cachedBar
	{
		get
		{
			if (mBar == null)
			{
				mBar = GetComponent<MultiSpriteProgressBar>();
			}
			return mBar;
		}
	}
	
	public int value
	{
		get
		{
			return cachedBar.Value;
		}
		set
		{
			cachedBar.Value = value;
		}
	}
	
	protected override void OnUpdate(float factor, bool isFinished) 
	{ 
		// Example: from 0, to 10, factor 0.25 gives 2.5, which Mathf.RoundToInt turns into 2
		// because halves round to even.
		value = Mathf.RoundToInt (from * (1f - factor) + to * factor); 
	}
	
	static public TweenMultiSpriteProgressBar Begin (MultiSpriteProgressBar bar, float duration, float val)
	{
		TweenMultiSpriteProgressBar comp = UITweener.Begin <TweenMultiSpriteProgressBar >(bar.gameObject, duration);
		comp.from = bar.Value;
		comp.to = Mathf.RoundToInt(val);
		
		// A zero or negative duration jumps straight to the end value and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	[ContextMenu ("Set 'From' to current value")]
	public override void SetStartToCurrentValue () 
	{
		from = value; 
	}
	
	[ContextMenu ("Set 'To' to current value")]
	public override void SetEndToCurrentValue ()
	{ 
		to = value;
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
