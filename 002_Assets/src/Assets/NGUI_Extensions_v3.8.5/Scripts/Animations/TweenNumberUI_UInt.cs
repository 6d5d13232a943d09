/*
 * UITweener that animates the unsigned Value of the NumberUI_UInt on this GameObject between the
 * from and to values. The interpolation is done in double and rounded to uint.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(NumberUI_UInt))]
public class TweenNumberUI_UInt : UITweener
{
	
	
	public uint from = 0;
	
	public uint to = 100;
	
	NumberUI_UInt mNumber;
	
	public NumberUI_UInt cachedNumber
	{
		get
		{
			if (mNumber == null)
			{
				mNumber = GetComponent<NumberUI_UInt>();
			}
			return mNumber;
		}
	}
	
	public uint value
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
		// Example: from 0, to 5, factor 0.5 gives 2.5, which Math.Round turns into 2 because
		// halves round to even.
		value = (uint)Math.Round(from * (1.0 - factor) + (float)to * factor);
	}
	
	/// <summary>
	/// Takes the start from the component's current value; a duration of zero or less samples the
	/// end immediately and disables the tween.
	/// </summary>
	static public TweenNumberUI_UInt Begin (TweenNumberUI_UInt tweentext, float duration, uint val)
	{
		TweenNumberUI_UInt comp = UITweener.Begin<TweenNumberUI_UInt >(tweentext.gameObject, duration);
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
