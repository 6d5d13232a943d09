/*
 * Describes one status effect: its type, two values, a lasting type and a remaining duration.
 * IsAvailable depends on the lasting type. Instance, CharacterLife and Forever effects are always
 * available, while the others need a positive Duration, which callers count down through the
 * public setter. IsFunctional also checks a temporary disable window that TemporarilyDisabled sets
 * against Time.time.
 */
using UnityEngine;

public class BuffEffect
{
	/// <summary>
	/// An absolute Time.time value until which the effect is suppressed; the default 0 means it is
	/// not disabled.
	/// </summary>
	private float TemporarilyDisabledTime;
	public object Source;
	public BuffEffect()
	{
		EffectType = BuffEffectTypes.None;
		LastType = LastingTypes.Time;
		Override = false;
		Duration = 0;
	}
	public BuffEffect(object source, BuffEffectTypes type, bool isOverride, float value1, float value2, LastingTypes lType, float duration)
	{
		Source = source;
		EffectType = type;
		EffectValue1 = value1;
		EffectValue2 = value2;
		LastType = lType;
		// BaseDuration keeps the starting value while Duration is counted down.
		BaseDuration = Duration = duration;
		Override = isOverride;
	}
	public BuffEffect(object source, BuffEffectTypes type,string effectGO, bool isOverride, float value1, float value2, LastingTypes lType, float duration)
	{
		Source = source;
		EffectType = type;
		EffectValue1 = value1;
		EffectValue2 = value2;
		LastType = lType;
		BaseDuration = Duration = duration;
		Override = isOverride;
		EffectGameObject = effectGO;
	}
	public LastingTypes LastType { get; protected set; }
	public float BaseDuration { get; protected set; }
	public float Duration 
	{
		get;
		set;
	}

	public BuffEffectTypes EffectType { get; protected set; }
	public float EffectValue1 { get; protected set; }
	public float EffectValue2 { get; protected set; }
	public bool IsAvailable
	{
		get
		{
			switch(LastType)
			{
			case LastingTypes.Instance:
			case LastingTypes.CharacterLife:
			case LastingTypes.Forever:
				return true;
			default:
				// Approximately rejects tiny positive leftovers, such as 1e-7, so the effect ends
				// once Duration is about zero.
				return Duration > 0 && !Mathf.Approximately(Duration, 0f);
			}
		}
	}
	public virtual bool IsFunctional
	{
		get
		{
			return IsAvailable && !IsTemporarilyDisabled;
		}
	}
	public bool Override { get; protected set; }
	public virtual string EffectGameObject
	{
		get;
		protected set;
	}
	public bool IsPositive
	{
		get
		{
			return IsPositiveEffect(EffectType);
		}
	}
	protected bool IsTemporarilyDisabled
	{
		get
		{
			return Time.time < TemporarilyDisabledTime;
		}
	}
	public bool DestroyObstacle;
	public void TemporarilyDisabled(float disableTime)
	{
		// For example, at Time.time 10 with disableTime 2, the effect stays non-functional until
		// 12.
		TemporarilyDisabledTime = Time.time + disableTime;
	}
	public BuffEffect Clone()
	{
		// A shallow copy, so Source and the other reference fields point to the same objects.
		return MemberwiseClone() as BuffEffect;
	}
	public static bool IsPositiveEffect(byte effectType)
	{
		return IsPositiveEffect((BuffEffectTypes)effectType);
	}
	public static bool IsPositiveEffect(BuffEffectTypes effectType)
	{
		// Only these six types count as negative; every other value, including an undefined byte
		// cast, counts as positive.
		switch (effectType)
		{
		case BuffEffectTypes.Slow:
		case BuffEffectTypes.ControlConfusion:
		case BuffEffectTypes.Dizzy:
		case BuffEffectTypes.Paralysis:
		case BuffEffectTypes.Confusion:
		case BuffEffectTypes.TimeBomb:
			return false;
		}
		return true;
	}
}
