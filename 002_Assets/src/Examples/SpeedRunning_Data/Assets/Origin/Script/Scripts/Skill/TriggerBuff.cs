/*
 * A BuffEffect that reacts to game events. Callers report events through UpdateTrigger. Depending
 * on TriggerType, the buff counts up to TriggerRequireValue, tracks an on/off state, or fires at
 * once. Firing passes this buff to the registered callbacks. Counter and event-type triggers never
 * report IsFunctional themselves and act only through the callback. State types are functional
 * only while triggered and available.
 */
using UnityEngine;
using System;

public class TriggerBuff : BuffEffect
{
	public TriggerBuff()
	{
		TriggerType = BuffTriggerTypes.Instance;
	}
	public TriggerBuff(object source, BuffTriggerTypes tType, float triggerValue, LastingTypes lType, float duration, BuffEffectTypes type, string effectGO, bool Override, float value1, float value2, float effectDuration)
		: base(source, type, effectGO, Override, value1, value2, lType, duration)
	{
		TriggerType = tType;
		TriggerRequireValue = triggerValue;
		TriggerEffectDuration = effectDuration;
		// The fired effect is Instance when its duration is about 0, otherwise Time; CastSkill is
		// always Instance.
		if(Mathf.Approximately(TriggerEffectDuration,0))
		{
			TriggeredEffectLastingType = LastingTypes.Instance;
		}
		else
		{
			TriggeredEffectLastingType = LastingTypes.Time;
		}
		if(type == BuffEffectTypes.CastSkill)
		{
			TriggeredEffectLastingType= LastingTypes.Instance;
		}
	}
	public float TriggerEffectDuration { get; protected set; }
	public LastingTypes TriggeredEffectLastingType { get; protected set; }
	public BuffTriggerTypes TriggerType { get; protected set; }
	public bool IsTriggered { get; protected set; }
	/// <summary>
	/// For counter types this is the count to reach; for UsingSkateBoard and UsingTreasure it is
	/// the exact value that must be matched.
	/// </summary>
	protected float TriggerRequireValue;
	protected float TriggerCurrentValue;
	public override bool IsFunctional
	{
		get
		{
			// A temporary disable overrides every trigger type.
			if (IsTemporarilyDisabled)
			{
				return false;
			}
			switch (TriggerType)
			{
				case BuffTriggerTypes.TriggerSprint:
				case BuffTriggerTypes.TriggerEnlarge:
				case BuffTriggerTypes.TriggerDoubleJump:
				case BuffTriggerTypes.TriggerTransform:
				case BuffTriggerTypes.TriggerMegnet:
				case BuffTriggerTypes.TriggerJump:
				case BuffTriggerTypes.TriggerSlide:
				case BuffTriggerTypes.TriggerRelay:
      // TriggerAny joins the counter types here: it is never functional itself.
      case BuffTriggerTypes.TriggerAny:
				case BuffTriggerTypes.Relay:
				case BuffTriggerTypes.HitObstacle:
					return false;
				case BuffTriggerTypes.Sprint:
				case BuffTriggerTypes.Enlarge:
				case BuffTriggerTypes.DoubleJump:
				case BuffTriggerTypes.Transform:
				case BuffTriggerTypes.Megnet:
				case BuffTriggerTypes.Slide:
				case BuffTriggerTypes.UsingSkateBoard:
				case BuffTriggerTypes.UsingTreasure:
					return IsTriggered && IsAvailable;
				case BuffTriggerTypes.Instance:
				default:
					return IsAvailable;
			}
		}
	}
	public override string EffectGameObject
	{
		get
		{
			return base.EffectGameObject;
		}
		protected set
		{
			base.EffectGameObject = value;
		}
	}
	public void UpdateTrigger(BuffTriggerTypes type, float value)
	{
		if (type == TriggerType)
		{
			switch (TriggerType)
			{
				case BuffTriggerTypes.TriggerSprint:
				case BuffTriggerTypes.TriggerEnlarge:
				case BuffTriggerTypes.TriggerDoubleJump:
				case BuffTriggerTypes.TriggerTransform:
				case BuffTriggerTypes.TriggerMegnet:
				case BuffTriggerTypes.TriggerJump:
				case BuffTriggerTypes.TriggerSlide:
				case BuffTriggerTypes.TriggerRelay:
					// The excess is dropped on reset. For example, with a requirement of 3, values
					// of 2 and 2 reach 4, fire once, and restart at 0, not 1.
					TriggerCurrentValue += value;
					if (TriggerCurrentValue >= TriggerRequireValue)
					{
						SendTrigger();
						TriggerCurrentValue = 0;
					}
					break;
				case BuffTriggerTypes.Sprint:
				case BuffTriggerTypes.Enlarge:
				case BuffTriggerTypes.DoubleJump:
				case BuffTriggerTypes.Transform:
				case BuffTriggerTypes.Megnet:
				case BuffTriggerTypes.Slide:
					// A value above 0 means on. The buff fires on each change, both on and off,
					// and not when the state is repeated.
					if(IsTriggered != value > 0)
					{
						IsTriggered = value > 0;
						SendTrigger();
					}
					else
					{
						IsTriggered = value > 0;
					}
					break;
				case BuffTriggerTypes.Relay:
				case BuffTriggerTypes.HitObstacle:
					SendTrigger();
					break;
				case BuffTriggerTypes.UsingSkateBoard:
				case BuffTriggerTypes.UsingTreasure:
					// Compares exactly with the required value and fires whenever the match state
					// changes.
					if(IsTriggered != (TriggerRequireValue == value))
					{
						IsTriggered = TriggerRequireValue == value;
						SendTrigger();
					}
					else
					{
						IsTriggered = TriggerRequireValue == value;
					}
					break;
			}
		}
		else
		{
			// TriggerAny counts each listed event as 1 whatever its value; TriggerSlide and the
			// state types are not counted.
			if (TriggerType == BuffTriggerTypes.TriggerAny)
			{
				switch (type)
				{
					case BuffTriggerTypes.TriggerSprint:
					case BuffTriggerTypes.TriggerEnlarge:
					case BuffTriggerTypes.TriggerDoubleJump:
					case BuffTriggerTypes.TriggerTransform:
					case BuffTriggerTypes.TriggerMegnet:
					case BuffTriggerTypes.TriggerJump:
					case BuffTriggerTypes.TriggerRelay:
						TriggerCurrentValue += 1;
						if (TriggerCurrentValue >= TriggerRequireValue)
						{
							SendTrigger();
							TriggerCurrentValue = 0;
						}
						break;
				}
			}
		}
	}
	Action<TriggerBuff> triggerCallback;
	void SendTrigger()
	{
		// With no callback, firing does nothing, but the counters still reset.
		if (triggerCallback != null)
		{
			triggerCallback(this);
		}
	}
	public void RegeisterEffectTriggeredCallBack(Action<TriggerBuff> callBack)
	{
		// Removing first means the same delegate registered twice is still called only once.
		triggerCallback -= callBack;
		triggerCallback += callBack;
	}
	public void UnregeisterEffectTriggeredCallBack(Action<TriggerBuff> callBack)
	{
		triggerCallback -= callBack;
	}
}
