/*
 * Builds a runtime skill from a SkillData row. The id constructor copies four effect slots into
 * parallel arrays, where index i of each array describes slot i. GetBuffEffect turns those slots
 * into BuffEffect or TriggerBuff objects, optionally filtered by target, and adds follow-object
 * and encounter buffs. IsReady compares CurrentChargeValue with SkillChargeValue, and ResetCharge
 * restarts it. The default constructor uses empty arrays, so GetBuffEffect's slot loop adds
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Skill
{
	private SkillData data;
	private byte[] skillTriggerTypes;
	private byte[] skillTargetType;
	private Int16[] skillTriggerValues;
	public byte[] effectTypes;
	private float[] effectValue01;
	private float[] effectValue02;
	public float[] effectDuration;
	public string[] effectObject;
	public SkillChargeTypes ChargeType;
	public float CurrentChargeValue;
	public float SkillChargeBonus;
	public float SkillTimeBonus;
	public bool ChargeDelay = true;
	public Skill()
	{
		data = new SkillData();
		skillTriggerTypes = new byte[0]; 
		skillTargetType = new byte[0]; 
		skillTriggerValues = new Int16[0];
		effectTypes = new byte[0]; 
		effectValue01 = new float[0]; 
		effectValue02 = new float[0]; 
		effectDuration = new float[0]; 
		effectObject = new string[0]; 
	}
	public Skill(UInt16 id)
	{
		// The id must name a Skill row, because the lines below read data without a null check.
		data = DataTableManager.GetData(EnumDataTables.Skill, id) as SkillData;
		// Only this constructor sets ChargeType; the default constructor leaves the enum's default
		// value.
		ChargeType = SkillChargeTypes.Time;

		skillTargetType = new byte[] { data.Skilltarget01, data.Skilltarget02, data.Skilltarget03, data.Skilltarget04 };
		skillTriggerTypes = new byte[] { data.SkillFunction01, data.SkillFunction02, data.SkillFunction03, data.SkillFunction04 };
		skillTriggerValues = new Int16[] { data.SkillFunctionvalue01, data.SkillFunctionvalue02, data.SkillFunctionvalue03, data.SkillFunctionvalue04 };
		effectTypes = new byte[] { data.SkillType01, data.SkillType02, data.SkillType03, data.SkillType04 };
		effectValue01 = new float[] { data.SkillValue01_1, data.SkillValue02_1, data.SkillValue03_1, data.SkillValue04_1 };
		effectValue02 = new float[] { data.SkillValue01_2, data.SkillValue02_2, data.SkillValue03_2, data.SkillValue04_2 };
		effectDuration = new float[] { data.Skillcontinuetime1, data.Skillcontinuetime2, data.Skillcontinuetime3, data.Skillcontinuetime4 };
		effectObject = new string[] { data.SkillStatusEffect01, data.SkillStatusEffect02, data.SkillStatusEffect03, data.SkillStatusEffect04 };
	}
	#region Properties
	public ushort ID => data.ID;
	public ushort SkillName => data.SkillName;
	public ushort SkillInfo => data.SkillInfo;
	public string SkillIcon => data.SkillIcon;
	public byte SkillMoveType => data.SkillMove;
	public byte EffectFollow => data.SkillFollow;
	public bool IsFollowEffect => data.SkillFollow == 1;
	public bool DestroyObstacle => data.Destroy == 1;
	public float SkillMoveTypevalue01 => data.SkillMoveTypevalue01;
	public float SkillMoveTypevalue02 => data.SkillMoveTypevalue02;
	public string SkillGameObject => data.SkillGameObject;
	/// <summary>
	/// The cooldown minus the bonus; for example, CoolDownTime 10 with SkillChargeBonus 2 gives 8.
	/// </summary>
	public float SkillChargeValue => data.CoolDownTime - SkillChargeBonus;
	/// <summary>
	/// Zero unless SkillSwitch is 1; otherwise the base duration plus SkillTimeBonus.
	/// </summary>
	public float SkillDuration => data.SkillSwitch == 1? data.Skillcontinuetime0 + SkillTimeBonus : 0;
	public BuffEffectTypes EffectType => (BuffEffectTypes)data.SkillType01;
	public float SkillValue01_1 => data.SkillValue01_1;
	public byte SkillSwitch => data.SkillSwitch;
	public string SkillHitEffect => data.SkillHitEffect;
    public string SkillLoopEffect => data.SkillLoopEffect;
    public object Caster { get; set; }
	public bool IsReady
	{
		get { return CurrentChargeValue >= SkillChargeValue; }
	}
	#endregion
	public BuffEffect[] GetBuffEffect(EffectTargetTypes targetType = EffectTargetTypes.All)
	{
		List<BuffEffect> buffs = new List<BuffEffect>();
		bool isOverride = false;
		// A SkillSwitch of 0 makes every buff from this call last for the character's life instead
		// of for a time.
		LastingTypes lt = LastingTypes.Time;
		if(SkillSwitch == 0)
			lt = LastingTypes.CharacterLife;
		// The follow object comes first in the array, and it is skipped for move types 5 and 7.
		if (IsFollowEffect && SkillMoveType != 5 && SkillMoveType != 7 && !string.IsNullOrEmpty(SkillGameObject))
        {
            var effect = new BuffEffect(this, BuffEffectTypes.CreateFollowSkillObject, SkillGameObject, isOverride, SkillMoveTypevalue01, SkillMoveTypevalue02, lt, SkillDuration);
            effect.DestroyObstacle = DestroyObstacle;
			buffs.Add(effect);
		}
		for (int i = 0; i < effectTypes.Length; ++i)
		{
			// All accepts every slot; any other target must equal the slot's target byte.
			if (targetType != EffectTargetTypes.All && (byte)targetType != skillTargetType[i])
				continue;
			// Skips empty slots (type 0) and values that BuffEffectTypes does not define.
			if (effectTypes[i] != 0 && Enum.IsDefined(typeof(BuffEffectTypes), effectTypes[i]))
			{
				BuffTriggerTypes triggerType = BuffTriggerTypes.Instance;
				// An undefined trigger byte falls back to Instance, so the slot becomes a plain
				// buff.
				if(Enum.IsDefined(typeof(BuffTriggerTypes), skillTriggerTypes[i]))
					triggerType = (BuffTriggerTypes)skillTriggerTypes[i];
				
				if (triggerType != BuffTriggerTypes.Instance)
				{
					// The trigger buff lives for the whole skill, using lt and SkillDuration, and
					// carries the slot's own duration for the effect it fires.
					buffs.Add(new TriggerBuff(this, triggerType, skillTriggerValues[i], lt, SkillDuration, (BuffEffectTypes)effectTypes[i], effectObject[i], isOverride, effectValue01[i], effectValue02[i], effectDuration[i]));
				}
				else
				{
					// A slot duration of 0 on a time-based skill becomes Instance; under
					// CharacterLife it stays CharacterLife.
					buffs.Add(new BuffEffect(this, (BuffEffectTypes)effectTypes[i], effectObject[i], isOverride, effectValue01[i], effectValue02[i], effectDuration[i] == 0 && lt != LastingTypes.CharacterLife ? LastingTypes.Instance : lt , effectDuration[i] ));
				}
			}
		}
		// Added only in the unfiltered call, so target-filtered passes never add the encounter
		// buff.
		if (targetType == EffectTargetTypes.All)
		{
			switch (EffectFollow)
			{
				case 2:
				case 3:
					// EffectFollow 2 gives EncounterShiftBuff and 3 gives EncounterCloneBuff.
					buffs.Add(new BuffEffect(this, EffectFollow == 2 ? BuffEffectTypes.EncounterShiftBuff : BuffEffectTypes.EncounterCloneBuff,  string.Empty, false, 0, 0, lt, SkillDuration));
					break;
			}
		}

		return buffs.ToArray();
	}

	public BuffEffect GetSkillObjectEffect()
	{
		bool isOverride = false;
		LastingTypes lt = LastingTypes.Time;
		if(SkillSwitch == 0)
			lt = LastingTypes.CharacterLife;
		// Unlike GetBuffEffect, move types 5 and 7 are not excluded; returns null when there is no
		// follow object.
		if (IsFollowEffect && !string.IsNullOrEmpty(SkillGameObject))
		{
			return new BuffEffect(this, BuffEffectTypes.CreateFollowSkillObject, SkillGameObject, isOverride, SkillMoveTypevalue01, SkillMoveTypevalue02, lt, SkillDuration)
			{
				DestroyObstacle = DestroyObstacle
			};
		}
		return null;
	}

	public void ResetCharge()
	{
		// With ChargeDelay, the charge starts at minus SkillChargeValue. For example, a value of 8
		// starts at -8, so 16 charge is needed before IsReady.
		CurrentChargeValue = 0;
		if(ChargeDelay)
			CurrentChargeValue -= SkillChargeValue;
	}

	public float GetExplodeRange()
	{
		// Only EffectFollow 4 has a range: the second value of the first AreaDamageRange slot,
		// otherwise 0.
		if(EffectFollow == 4)
		{
			for(int i = 0;i < effectTypes.Length;++i)
			{
				if(effectTypes[i] == (byte)BuffEffectTypes.AreaDamageRange)
				{
					return effectValue02[i];
				}
			}
		}
		return 0;
	}
}
