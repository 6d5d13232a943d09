/*
 * Tracks a runner's combined stats from the equipped character, skateboard and treasures, plus a
 * list of active buffs that change those stats. Buffs enter through AddBuff and leave through
 * RemoveBuff(IList); both then call ReflashValue for the buff's type, which rebuilds the derived
 * fields by summing the functional buffs of that type. Callers drive time with UpdateBuff and
 * charge skills with UpdateSkillCharge, and a Time update first runs the per-tick effects and
 * reports them through the buff-triggered callback. Skills fire by adding their self-targeted
 * buffs, and registered listeners hear of each buff added or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAttribute
{
	/// <summary>
	/// Builds an empty attribute set with a blank character and skateboard and no treasures. The
	/// effect arrays and petSkills get three null slots, charaSkill stays null, and no ReflashValue
	/// runs, so HP, Def and the bonuses keep their defaults.
	/// </summary>
	public PlayerAttribute()
	{
		this.buffs = new List<BuffEffect>();
		this.skills = new List<Skill>();
		this.triggerBuffs = new List<TriggerBuff>();
		this.currentCharacter = new Character();
		this.currentSkateboard = new Skateboard();
		// A zero-length array rather than null, so the treasure loop in AddBuff simply runs zero
		// times.
		this.currentTreasure = new Treasure[0];
		this.PetCastEffect = new string[3];
		this.PetAttackEffect = new string[3];
		this.PetHitEffect = new string[3];
		this.petSkills = new Skill[3];
		this.Speed = 0f;
	}

	/// <summary>
	/// Sets up a full attribute set. The order matters: collect skills, fire the passive ones, then
	/// rebuild the derived values, so that buffs added by passive skills are already counted when
	/// HP, attack and element bonuses are summed.
	/// </summary>
	public PlayerAttribute(Character character, Skateboard skateboard, Treasure[] treasures)
	{
		this.buffs = new List<BuffEffect>();
		this.skills = new List<Skill>();
		this.triggerBuffs = new List<TriggerBuff>();
		this.currentCharacter = character;
		this.currentSkateboard = skateboard;
		this.currentTreasure = treasures;
		// Speed starts at the character's run speed. Buffs are only applied to it once a
		// speed-related buff is added or removed, which calls ReflashValue for that type.
		this.Speed = this.currentCharacter.RunSpeed;
		// Slot 0, 1 and 2 of every effect array come from the Wind, Water and fire properties, in
		// that order. Code that indexes these arrays relies on that order.
		this.PetCastEffect = new string[]
		{
			skateboard.SkateboardWindeffects,
			skateboard.SkateboardWatereffects,
			skateboard.Skateboardfireeffects
		};
		this.PetAttackEffect = new string[]
		{
			skateboard.SkateboardWindFlyeffects,
			skateboard.SkateboardWaterFlyeffects,
			skateboard.SkateboardfireFlyeffects
		};
		this.PetHitEffect = new string[]
		{
			skateboard.SkateboardWindHiteffects,
			skateboard.SkateboardWaterHiteffects,
			skateboard.SkateboardfireHiteffects
		};
		this.CharaCastEffect = new string[]
		{
			character.HumanWindeffects,
			character.HumanWatereffects,
			character.Humanfireeffects
		};
		this.CharaAttackEffect = new string[]
		{
			character.HumanWindFlyeffects,
			character.HumanWaterFlyeffects,
			character.HumanfireFlyeffects
		};
		this.CharaHitEffect = new string[]
		{
			character.HumanWindHiteffects,
			character.HumanWaterHiteffects,
			character.HumanfireHiteffects
		};
		this.charaSkill = new Skill(character.SkillID);
		// Pet skills are built from the Red, Green and Blue skill IDs in that order. They are
		// stored here but never charged or triggered by this class.
		this.petSkills = new Skill[]
		{
			new Skill(skateboard.SkillID_Red),
			new Skill(skateboard.SkillID_Green),
			new Skill(skateboard.SkillID_Blue)
		};
		if (treasures != null)
		{
			foreach (Treasure treasure in treasures)
			{
				// A treasure with SkillID 0 adds no skill. A Skill whose ID does not come back
				// equal to the requested ID is dropped, so only lookups that resolve become
				// charged skills.
				if (!(treasure == null) && treasure.SkillID != 0)
				{
					Skill skill = new Skill(treasure.SkillID);
					if (skill.ID == treasure.SkillID)
					{
						this.skills.Add(skill);
					}
				}
			}
		}
		// The combo skill exists only when the character's paired skateboard ID equals the
		// equipped board's ID. It is added only if its ID is non-zero and resolves to the
		// requested ID.
		if (character.HumanSkateboardID == skateboard.ID)
		{
			this.comboSkill = new Skill(character.HumanSkateboardSkillID);
			if (this.comboSkill.ID != 0 && this.comboSkill.ID == character.HumanSkateboardSkillID)
			{
				this.skills.Add(this.comboSkill);
			}
		}
		// Skills with SkillSwitch 0 are passives: they fire once here to apply their buffs. The
		// RemoveAll below then drops them so UpdateSkillCharge never charges them. Removing them
		// first would lose their buffs.
		foreach (Skill skill2 in this.skills)
		{
			if (skill2.SkillSwitch == 0)
			{
				this.SkillTriggered(skill2);
			}
		}
		this.skills.RemoveAll((Skill s) => s.SkillSwitch == 0);
		// AttributeBonus sets _hp, atkBonus and Def from the character plus buffs; until it runs,
		// HP reads 0. The CharaEleBonus refresh fills the three element slots from any buffs the
		// passives added.
		this.ReflashValue(BuffEffectTypes.AttributeBonus);
		this.ReflashValue(BuffEffectTypes.CharaEleBonus);
		this.ReflashValue(BuffEffectTypes.Shield);
	}

	public Skill charaSkill { get; protected set; }

	public ushort testCharacterID
	{
		get
		{
			return (this.currentCharacter == null) ? (ushort)0 : this.currentCharacter.ID;
		}
	}

	public Character CurrentCharacter
	{
		get
		{
			return this.currentCharacter;
		}
	}

	public int CharacterSkillChargeRequireCoins
	{
		get
		{
			return (this.currentCharacter == null) ? 0 : this.currentCharacter.CoinChargeRequirement;
		}
	}

	public ushort PetSkillChargeRequireOrbs
	{
		get
		{
			return (this.currentSkateboard == null) ? (ushort)0 : this.currentSkateboard.SkillRequireOrbs;
		}
	}

	public void InitControl(PlayerControl control)
	{
		this.mainControl = control;
	}

	public int CharaLV
	{
		get
		{
			return (this.currentCharacter == null) ? 0 : this.currentCharacter.Level;
		}
	}

	public int PetLV
	{
		get
		{
			return (this.currentSkateboard == null) ? 0 : this.currentSkateboard.Level;
		}
	}

	/// <summary>
	/// Base HP scaled by the increase rate, for example _hp 100 and HPIncreaseRate 0.2 give 120.
	/// </summary>
	public float HP
	{
		get
		{
			return this._hp * (1f + this.HPIncreaseRate);
		}
	}

	public float HPIncreaseRate { get; protected set; }

	public float MaxShield { get; protected set; }

	/// <summary>
	/// Lowering the shield to or below checkShieldValue runs CheckShieldEffect, which removes the
	/// shield buffs that have been used up and moves the threshold down to the next buff's limit.
	/// </summary>
	public float CurrentShield
	{
		get
		{
			return this._currentShield;
		}
		set
		{
			this._currentShield = value;
			if (this._currentShield <= this.checkShieldValue)
			{
				this.CheckShieldEffect();
			}
		}
	}

	public int MaxStatusShield { get; protected set; }

	/// <summary>
	/// Counts how many negative buffs can still be blocked. AddBuff takes 1 off per blocked buff,
	/// and reaching checkStatusShieldValue removes the status-shield buffs that are used up.
	/// </summary>
	public float CurrentStatusShield
	{
		get
		{
			return this._currentStatusShield;
		}
		set
		{
			this._currentStatusShield = value;
			if (this._currentStatusShield <= this.checkStatusShieldValue)
			{
				this.CheckStatusShieldEffect();
			}
		}
	}

	/// <summary>
	/// CharaAtk and PetAtk both add the same atkBonus, which comes from AttributeBonus buffs with
	/// EffectValue1 2.
	/// </summary>
	public int CharaAtk
	{
		get
		{
			return (this.currentCharacter == null) ? this.atkBonus : (this.currentCharacter.Atk + this.atkBonus);
		}
	}

	public int PetAtk
	{
		get
		{
			return (this.currentSkateboard == null) ? this.atkBonus : (this.currentSkateboard.Atk + this.atkBonus);
		}
	}

	/// <summary>
	/// Both getters return the live three-slot arrays, so callers see later ReflashValue updates
	/// and any write through the reference changes the stored values.
	/// </summary>
	public float[] CharaEleBonus
	{
		get
		{
			return this._charaEleBonus;
		}
	}

	public float[] PetEleBonus
	{
		get
		{
			return this._petEleBonus;
		}
	}

	public int Def { get; protected set; }

	public float Speed
	{
		get
		{
			return this.m_speed;
		}
		protected set
		{
			this.m_speed = value;
		}
	}

	public float StrengthenItemTimeBonus { get; protected set; }

	public float StrengthenItemTimeRateBonus { get; protected set; }

	public float SizeChangeValue { get; protected set; }

	public float EnlargeItemTimeBonus { get; protected set; }

	public float EnlargeItemTimeRateBonus { get; protected set; }

	public float SprintItemTimeBonus { get; protected set; }

	public float SprintItemTimeRateBonus { get; protected set; }

	public float MagnetItemTimeBonus { get; protected set; }

	public float MagnetItemTimeRateBonus { get; protected set; }

	public float TransformTimeBonus { get; protected set; }

	public float TransformTimeRateBonus { get; protected set; }

	/// <summary>
	/// Sum of EffectValue1 over the functional Magnet buffs, rebuilt each time a Magnet buff is
	/// added or removed.
	/// </summary>
	public float CurrentMegnetRange
	{
		get
		{
			return this._currentMegnetRange;
		}
	}

	public float ReviveTimes
	{
		get
		{
			return this._reviveTimes;
		}
	}

	public float ReviveHP
	{
		get
		{
			return this._reviveHP;
		}
	}

	/// <summary>
	/// Starts at 0.5 from the field initializer. When a ReviveHP refresh finds neither a flat nor a
	/// rate bonus, it is reset to GameSetting.RelayEnergyRate.
	/// </summary>
	public float ReviveHPRate
	{
		get
		{
			return this._reviveHPRate;
		}
	}

	public float DamageReduce
	{
		get
		{
			return this._damageReduce;
		}
	}

	public float DamageReduceRate
	{
		get
		{
			return this._damageReduceRate;
		}
	}

	public float DamageEvadeRate
	{
		get
		{
			return this._damageEvadeRate;
		}
	}

	public float DestroyObstacle
	{
		get
		{
			return this._destroyObstacle;
		}
	}

	public float HPCostReduce
	{
		get
		{
			return this._hpCostReduce;
		}
	}

	public float HPCostReduceRate
	{
		get
		{
			return this._hpCostReduceRate;
		}
	}

	public int ScoreBonus
	{
		get
		{
			return this._scoreBonus;
		}
	}

	public float ScoreBonusRate
	{
		get
		{
			return this._scoreBonusRate;
		}
	}

	public float CoinBonus
	{
		get
		{
			return this._coinBonus;
		}
	}

	public float CoinBonusRate
	{
		get
		{
			return this._coinBonusRate;
		}
	}

	public float EXPBonus
	{
		get
		{
			return this._expBonus;
		}
	}

	public float EXPBonusRate
	{
		get
		{
			return this._expBonusRate;
		}
	}

	public float HPRestoreBonus
	{
		get
		{
			return this._hpRestoreBonus;
		}
	}

	public float HPRestoreBonusRate
	{
		get
		{
			return this._hpRestoreBonusRate;
		}
	}

	public string BigCharaObject
	{
		get
		{
			return (this.currentCharacter == null) ? string.Empty : this.currentCharacter.HumanBigmove;
		}
	}

	public string SkillSoundEffectName
	{
		get
		{
			return (this.currentCharacter == null) ? string.Empty : ("Sound/" + this.currentCharacter.HumanSkillSound);
		}
	}

	public string[] CharaCastEffect { get; protected set; }

	public string[] CharaAttackEffect { get; protected set; }

	public string[] CharaHitEffect { get; protected set; }

	public string[] PetCastEffect { get; protected set; }

	public string[] PetAttackEffect { get; protected set; }

	public string[] PetHitEffect { get; protected set; }

	public ushort EffectBackgroundID { get; protected set; }

	public bool ControlConfusion { get; protected set; }

	public bool Confusion { get; protected set; }

	public bool Dizzy { get; protected set; }

	public bool Paralysis { get; protected set; }

	/// <summary>
	/// Any of the three disabling states forces Speed to 0 whenever speed is recomputed.
	/// ControlConfusion is not part of this check.
	/// </summary>
	public bool IsDisable
	{
		get
		{
			return this.Confusion || this.Dizzy || this.Paralysis;
		}
	}

	/// <summary>
	/// Unlike HasBuff, this counts a TimeBomb buff whether or not it is functional.
	/// </summary>
	public bool TimeBomb
	{
		get
		{
			return this.buffs.Find((BuffEffect buff) => buff.EffectType == BuffEffectTypes.TimeBomb) != null;
		}
	}

	/// <summary>
	/// Swaps the active character while keeping the board and treasures. Buffs from the old
	/// character are matched against currentCharacter, so they must be removed before the field is
	/// reassigned; Forever buffs from that source are kept.
	/// </summary>
	public void ChangeCharacter(Character character)
	{
		List<BuffEffect> buffs = new List<BuffEffect>();
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect bf) => bf.Source == this.currentCharacter);
		foreach (BuffEffect item in list)
		{
			if (item.LastType != LastingTypes.Forever)
			{
				buffs.Add(item);
				// RemoveBuff also takes trigger buffs out of triggerBuffs, so this extra removal
				// leaves the result unchanged.
				if (item is TriggerBuff)
				{
					this.triggerBuffs.Remove(item as TriggerBuff);
				}
			}
		}
		this.RemoveBuff(buffs);
		// Every CharacterLife buff expires here whatever its source, and the relay triggers then
		// receive one count each.
		this.UpdateBuff(LastingTypes.CharacterLife, 1f);
		this.UpdateBuffTrigger(BuffTriggerTypes.TriggerRelay, 1f);
		this.UpdateBuffTrigger(BuffTriggerTypes.Relay, 1f);
		this.currentCharacter = character;
		this.CharaCastEffect = new string[]
		{
			character.HumanWindeffects,
			character.HumanWatereffects,
			character.Humanfireeffects
		};
		this.CharaAttackEffect = new string[]
		{
			character.HumanWindFlyeffects,
			character.HumanWaterFlyeffects,
			character.HumanfireFlyeffects
		};
		this.CharaHitEffect = new string[]
		{
			character.HumanWindHiteffects,
			character.HumanWaterHiteffects,
			character.HumanfireHiteffects
		};
		this.charaSkill = new Skill(character.SkillID);
		this.Speed = this.currentCharacter.RunSpeed;
		// The old combo skill, its buffs and its place in skills are removed before the new
		// pairing is checked. A passive combo (SkillSwitch 0) fires once instead of being added to
		// the charged list.
		if (this.comboSkill != null)
		{
			this.RemoveBuffFromSource(this.comboSkill);
			this.skills.Remove(this.comboSkill);
			this.comboSkill = null;
		}
		if (character.HumanSkateboardID == this.currentSkateboard.ID)
		{
			this.comboSkill = new Skill(character.HumanSkateboardSkillID);
			if (this.comboSkill.ID == character.HumanSkateboardSkillID)
			{
				if (this.comboSkill.SkillSwitch == 0)
				{
					this.SkillTriggered(this.comboSkill);
				}
				else
				{
					this.skills.Add(this.comboSkill);
				}
			}
		}
		// Rebuilds HP, atkBonus and Def from the new character. Speed was already reset to the new
		// RunSpeed directly above.
		this.ReflashValue(BuffEffectTypes.AttributeBonus);
		this.ReflashValue(BuffEffectTypes.Shield);
	}

	/// <summary>
	/// Unsubscribing first means that registering the same delegate twice still leaves a single
	/// subscription, so it is not invoked twice per change.
	/// </summary>
	public void RegeisterEffectChange(PlayerAttribute.EffectChangeDel callBack)
	{
		this.effectChangeCallBack -= callBack;
		this.effectChangeCallBack += callBack;
	}

	public void UnregeisterEffectChange(PlayerAttribute.EffectChangeDel callBack)
	{
		this.effectChangeCallBack -= callBack;
	}

	public void RegeisterBuffEffectTriggered(PlayerAttribute.BuffEffectTriggeredDel callBack)
	{
		this.buffEffectTriggeredCallBack -= callBack;
		this.buffEffectTriggeredCallBack += callBack;
	}

	public void UnregeisterBuffEffectTriggered(PlayerAttribute.BuffEffectTriggeredDel callBack)
	{
		this.buffEffectTriggeredCallBack -= callBack;
	}

	private void EffectOccures_Call(BuffEffectTypes type, float value)
	{
		if (this.buffEffectTriggeredCallBack != null)
		{
			this.buffEffectTriggeredCallBack(type, value);
		}
	}

	/// <summary>
	/// Ticks buffs whose LastType equals type. A Time update first runs the per-tick effects with
	/// deltaValue, then expires every Instance buff, so each Instance buff acts exactly once.
	/// Matching CharacterLife and Instance buffs are always removed; other kinds lose deltaValue
	/// from Duration and are removed once IsAvailable turns false.
	/// </summary>
	public void UpdateBuff(LastingTypes type, float deltaValue)
	{
		if (type == LastingTypes.Time)
		{
			this.RunBuffEffect(deltaValue);
			this.UpdateBuff(LastingTypes.Instance, 1f);
		}
		// Expired buffs are collected first and removed after the loop, because removing from a
		// List while a foreach is walking it throws InvalidOperationException.
		List<BuffEffect> list = null;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.LastType == type)
			{
				if (type == LastingTypes.CharacterLife || type == LastingTypes.Instance)
				{
					if (list == null)
					{
						list = new List<BuffEffect>();
					}
					list.Add(buffEffect);
				}
				else
				{
					buffEffect.Duration -= deltaValue;
					if (!buffEffect.IsAvailable)
					{
						if (list == null)
						{
							list = new List<BuffEffect>();
						}
						list.Add(buffEffect);
					}
				}
			}
		}
		if (list != null)
		{
			foreach (BuffEffect buffEffect2 in list)
			{
				// An expiring TimeBomb leaves behind an Instance TimeBombExplosion with the same
				// values. That explosion fires through RunBuffEffect on the next Time update and
				// is removed in the same update.
				if (buffEffect2.EffectType == BuffEffectTypes.TimeBomb)
				{
					this.AddBuff(new BuffEffect(buffEffect2.Source, BuffEffectTypes.TimeBombExplosion, buffEffect2.Override, buffEffect2.EffectValue1, buffEffect2.EffectValue2, LastingTypes.Instance, 0f));
				}
			}
			this.RemoveBuff(list);
		}
	}

	/// <summary>
	/// Adds charge to the character skill and to each charged skill of this type. The character
	/// skill only accumulates; it fires through TriggerCharaSkill. The others fire as soon as they
	/// are ready and are reset, and a skill whose SkillChargeValue is about zero is removed after
	/// firing. The index loop leaves i unchanged after RemoveAt, so the next skill is not skipped.
	/// </summary>
	public void UpdateSkillCharge(SkillChargeTypes type, float deltaValue)
	{
		if (this.charaSkill != null && this.charaSkill.ChargeType == type)
		{
			this.charaSkill.CurrentChargeValue += deltaValue;
		}
		int i = 0;
		while (i < this.skills.Count)
		{
			if (this.skills[i].ChargeType == type)
			{
				this.skills[i].CurrentChargeValue += deltaValue;
				if (this.skills[i].IsReady)
				{
					this.SkillTriggered(this.skills[i]);
					this.skills[i].ResetCharge();
					if (Mathf.Approximately(this.skills[i].SkillChargeValue, 0f))
					{
						this.skills.RemoveAt(i);
						continue;
					}
				}
			}
			i++;
		}
	}

	public void UpdateBuffTrigger(BuffTriggerTypes type, bool triggered)
	{
		// true sends +1 and false sends -1 to the float overload.
		this.UpdateBuffTrigger(type, (float)((!triggered) ? -1 : 1));
	}

	public void UpdateBuffTrigger(BuffTriggerTypes type, float deltaValue)
	{
		// Walks a snapshot because UpdateTrigger can call TriggerBuffTriggered, which adds buffs
		// and can add to triggerBuffs. Trigger buffs added during this pass are not updated until
		// the next call.
		foreach (TriggerBuff triggerBuff in this.triggerBuffs.ToArray())
		{
			triggerBuff.UpdateTrigger(type, deltaValue);
		}
	}

	/// <summary>
	/// Only Time-lasting buffs from the given source are extended; Stage, Instance and other kinds
	/// keep their duration.
	/// </summary>
	public void ExtendBuffDuration(object bufferSource, float duration)
	{
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect b) => b.Source == bufferSource && b.LastType == LastingTypes.Time);
		foreach (BuffEffect buffEffect in list)
		{
			buffEffect.Duration += duration;
		}
	}

	/// <summary>
	/// Applies the per-tick part of each functional buff, using a snapshot because the Gain methods
	/// and CastSkill add buffs while it runs. Instance buffs use a factor of 1 instead of
	/// deltaTime, so their full value lands once.
	/// </summary>
	private void RunBuffEffect(float deltaTime)
	{
		foreach (BuffEffect buffEffect in this.buffs.ToArray())
		{
			if (buffEffect.IsFunctional)
			{
				float num = deltaTime;
				if (buffEffect.LastType == LastingTypes.Instance)
				{
					num = 1f;
				}
				switch (buffEffect.EffectType)
				{
				case BuffEffectTypes.ExtraExp:
					this.EffectOccures_Call(buffEffect.EffectType, (float)Convert.ToUInt32(Mathf.Ceil(buffEffect.EffectValue2 * num)));
					break;
				case BuffEffectTypes.RegenHP:
					if (Mathf.Approximately(buffEffect.EffectValue1, 1f))
					{
						this.EffectOccures_Call(buffEffect.EffectType, buffEffect.EffectValue2 * num);
					}
					else
					{
						this.EffectOccures_Call(buffEffect.EffectType, buffEffect.EffectValue2 * num);
					}
					break;
				// Rounding up means any positive per-tick amount gives at least 1. For example, 10
				// coins per second at deltaTime 0.02 gives Ceil(0.2) = 1 per tick, which is 50 per
				// second rather than 10.
				case BuffEffectTypes.ExtraCoin:
					this.EffectOccures_Call(buffEffect.EffectType, Mathf.Ceil(buffEffect.EffectValue2 * num));
					break;
				case BuffEffectTypes.ExtraScore:
					this.EffectOccures_Call(buffEffect.EffectType, Mathf.Ceil(buffEffect.EffectValue2 * num));
					break;
				// These triggers call the matching Gain method on every tick while the buff is
				// functional. Because the gained buffs override, each call replaces the previous
				// one and restarts its duration.
				case BuffEffectTypes.TriggerHighSprint:
					this.GainHighSprint();
					break;
				case BuffEffectTypes.TriggerEnlarge:
					break;
				case BuffEffectTypes.TriggerTransform:
					this.GainTrasform();
					break;
				case BuffEffectTypes.TriggerSprint:
					this.GainSprint();
					break;
				case BuffEffectTypes.TriggerMagnet:
					this.GainMagnet();
					break;
				case BuffEffectTypes.Explosion:
				case BuffEffectTypes.TimeBombExplosion:
					this.EffectOccures_Call(buffEffect.EffectType, buffEffect.EffectValue1 * num);
					break;
				// The drain is a share of HP per second minus a flat reduction, then scaled by the
				// reduction rate. For example, rate 0.01, HP 200, reduction 1, reduction rate 0.5
				// and deltaTime 1 give (2 - 1) * 0.5 = 0.5. Nothing here stops the result going
				// negative.
				case BuffEffectTypes.CommonHPCost:
				{
					float hpCost = num * (GameSetting.HPCostPercentagePerSecond * this.HP - this.HPCostReduce) * (1f - this.HPCostReduceRate);
					this.EffectOccures_Call(buffEffect.EffectType, hpCost);
					break;
				}
				// EffectValue1 holds the skill ID to cast, with CurrentPlayerControl as the
				// caster. The buff is then disabled for EffectValue2, but at least 0.1, so a zero
				// or negative value still passes a positive time to TemporarilyDisabled.
				case BuffEffectTypes.CastSkill:
				{
					Skill skill = new Skill((ushort)buffEffect.EffectValue1);
					skill.Caster = this.CurrentPlayerControl;
					this.TriggerSkill(skill);
					buffEffect.TemporarilyDisabled(Mathf.Max(0.1f, buffEffect.EffectValue2));
					break;
				}
				}
			}
		}
	}

	public void AddBuff(BuffEffect[] buffs)
	{
		if (buffs == null)
		{
			return;
		}
		foreach (BuffEffect buff in buffs)
		{
			this.AddBuff(buff);
		}
	}

	/// <summary>
	/// A negative buff that arrives while the status shield is above 0 costs one shield point and
	/// is not added at all. Otherwise Sprint, Magnet and Transform buffs first notify trigger
	/// buffs, an overriding buff replaces the existing non-trigger buffs of its type, and the
	/// object returned by Clone is what gets stored.
	/// </summary>
	public void AddBuff(BuffEffect buff)
	{
		if (buff == null)
		{
			return;
		}
		if (!buff.IsPositive && this.CurrentStatusShield > 0f)
		{
			this.CurrentStatusShield -= 1f;
		}
		else
		{
			if (!(buff is TriggerBuff))
			{
				BuffEffectTypes effectType = buff.EffectType;
				switch (effectType)
				{
				// The TriggerX counter gets +1 and the Sprint state goes on before the buff is
				// stored. Trigger buffs waiting on a sprint therefore react to this very addition.
				case BuffEffectTypes.Sprint:
					this.UpdateBuffTrigger(BuffTriggerTypes.TriggerSprint, 1f);
					this.UpdateBuffTrigger(BuffTriggerTypes.Sprint, true);
					break;
				case BuffEffectTypes.Enlarge:
					break;
				default:
					if (effectType != BuffEffectTypes.Magnet)
					{
						if (effectType == BuffEffectTypes.Transform)
						{
							this.UpdateBuffTrigger(BuffTriggerTypes.TriggerTransform, 1f);
							this.UpdateBuffTrigger(BuffTriggerTypes.Transform, true);
						}
					}
					else
					{
						this.UpdateBuffTrigger(BuffTriggerTypes.TriggerMegnet, 1f);
						this.UpdateBuffTrigger(BuffTriggerTypes.Megnet, true);
					}
					break;
				}
			}
			// With Override, a new Sprint, for example, replaces the one already running, so the
			// duration restarts instead of stacking. Trigger buffs of the same effect type are
			// left in place.
			if (buff.Override)
			{
				this.RemoveBuff(this.buffs.FindAll((BuffEffect eff) => eff.EffectType == buff.EffectType && !(eff is TriggerBuff)));
			}
			BuffEffect buffEffect = buff.Clone();
			this.buffs.Add(buffEffect);
			if (buffEffect is TriggerBuff)
			{
				TriggerBuff triggerBuff = buffEffect as TriggerBuff;
				this.triggerBuffs.Add(buffEffect as TriggerBuff);
				// Each trigger buff reports back through TriggerBuffTriggered. Skateboard and
				// treasure triggers are given the current board ID and each non-null treasure ID
				// straight away, so equipment already in use counts at once.
				triggerBuff.RegeisterEffectTriggeredCallBack(new Action<TriggerBuff>(this.TriggerBuffTriggered));
				switch (triggerBuff.TriggerType)
				{
				case BuffTriggerTypes.UsingSkateBoard:
					triggerBuff.UpdateTrigger(BuffTriggerTypes.UsingSkateBoard, (float)this.currentSkateboard.ID);
					break;
				case BuffTriggerTypes.UsingTreasure:
					if (this.currentTreasure != null)
					{
						foreach (Treasure treasure in this.currentTreasure)
						{
							if (!(treasure == null))
							{
								triggerBuff.UpdateTrigger(BuffTriggerTypes.UsingTreasure, (float)treasure.ID);
							}
						}
					}
					break;
				}
			}
			else if (buffEffect.EffectType == BuffEffectTypes.Shield && buffEffect.IsFunctional)
			{
				switch ((int)buffEffect.EffectValue1)
				{
				case 1:
					this.MaxShield += buffEffect.EffectValue2;
					this.CurrentShield += buffEffect.EffectValue2;
					break;
				case 2:
					this.MaxStatusShield += (int)buffEffect.EffectValue2;
					this.CurrentStatusShield += (int)buffEffect.EffectValue2;
					break;
				}
			}
			this.ReflashValue(buffEffect.EffectType);
			// Listeners get (buff, true, true) for ordinary buffs only. A trigger buff reports
			// later, through TriggerBuffTriggered, when it actually fires.
			if (this.effectChangeCallBack != null && !(buffEffect is TriggerBuff))
			{
				this.effectChangeCallBack(buffEffect, true, true);
			}
		}
	}

	/// <summary>
	/// With removeAll, every buff of the type goes, trigger buffs included. Otherwise only the
	/// first match goes, and trigger buffs count as matches only while functional.
	/// </summary>
	public void RemoveBuff(BuffEffectTypes buffType, bool removeAll)
	{
		List<BuffEffect> buffList;
		if (removeAll)
		{
			buffList = this.buffs.FindAll((BuffEffect eff) => eff.EffectType == buffType);
		}
		else
		{
			buffList = new List<BuffEffect>();
			BuffEffect buffEffect = this.buffs.Find((BuffEffect eff) => eff.EffectType == buffType && (!(eff is TriggerBuff) || (eff as TriggerBuff).IsFunctional));
			if (buffEffect != null)
			{
				buffList.Add(buffEffect);
			}
		}
		this.RemoveBuff(buffList);
	}

	public void RemoveBuffFromSource(object source)
	{
		List<BuffEffect> buffList = this.buffs.FindAll((BuffEffect eff) => eff.Source == source);
		this.RemoveBuff(buffList);
	}

	/// <summary>
	/// Takes each buff out of both lists, gives back shield capacity, then handles each affected
	/// type once: clears the Sprint, Magnet or Transform trigger state if no functional buff of
	/// that type is left, and refreshes its derived values. Listeners are told last, with a flag
	/// saying whether the effect type is still present.
	/// </summary>
	public void RemoveBuff(IList<BuffEffect> buffList)
	{
		if (buffList != null)
		{
			List<BuffEffectTypes> list = new List<BuffEffectTypes>();
			foreach (BuffEffect buffEffect in buffList)
			{
				this.buffs.Remove(buffEffect);
				if (buffEffect is TriggerBuff)
				{
					this.triggerBuffs.Remove(buffEffect as TriggerBuff);
				}
				if (!list.Contains(buffEffect.EffectType))
				{
					list.Add(buffEffect.EffectType);
				}
				if (buffEffect.EffectType == BuffEffectTypes.Shield)
				{
					// For example, MaxShield 50 and current 35, then removing a 30 shield gives
					// MaxShield 20, current 20 and threshold 20. The field is written directly, so
					// the CurrentShield setter does not start another shield check in the middle
					// of a removal.
					switch ((int)buffEffect.EffectValue1)
					{
					case 1:
						this.MaxShield -= buffEffect.EffectValue2;
						this.MaxShield = Mathf.Max(0f, this.MaxShield);
						this._currentShield = Mathf.Clamp(this.CurrentShield, 0f, this.MaxShield);
						this.checkShieldValue = this._currentShield;
						break;
					case 2:
						this.MaxStatusShield -= (int)buffEffect.EffectValue2;
						this.MaxStatusShield = Mathf.Max(0, this.MaxStatusShield);
						// This goes through the property, so a clamp that drops the value to the
						// threshold runs CheckStatusShieldEffect, which may call RemoveBuff again.
						this.CurrentStatusShield = Mathf.Clamp(this.CurrentStatusShield, 0f, (float)this.MaxStatusShield);
						break;
					}
				}
			}
			foreach (BuffEffectTypes effectType in list)
			{
				if (!this.HasBuff(effectType))
				{
					switch (effectType)
					{
					case BuffEffectTypes.Sprint:
						this.UpdateBuffTrigger(BuffTriggerTypes.Sprint, false);
						break;
					case BuffEffectTypes.Enlarge:
						break;
					default:
						if (effectType != BuffEffectTypes.Magnet)
						{
							if (effectType == BuffEffectTypes.Transform)
							{
								this.UpdateBuffTrigger(BuffTriggerTypes.Transform, false);
							}
						}
						else
						{
							this.UpdateBuffTrigger(BuffTriggerTypes.Megnet, false);
						}
						break;
					}
				}
				this.ReflashValue(effectType);
			}
			foreach (BuffEffect buffEffect2 in buffList)
			{
				if (this.effectChangeCallBack != null)
				{
					this.effectChangeCallBack(buffEffect2, false, this.HasBuff(buffEffect2.EffectType));
				}
			}
		}
	}

	/// <summary>
	/// Only functional buffs count, so a disabled or not-yet-triggered buff reads as absent.
	/// </summary>
	public bool HasBuff(BuffEffectTypes type)
	{
		return this.buffs.Find((BuffEffect eff) => eff.EffectType == type && eff.IsFunctional) != null;
	}

	public List<BuffEffect> GetBuffFromSource(object source)
	{
		return this.buffs.FindAll((BuffEffect eff) => eff.Source == source);
	}

	/// <summary>
	/// Rebuilds the fields that depend on one effect type from the current buff list, resetting
	/// each total before summing so repeated refreshes give the same result. AddBuff, RemoveBuff
	/// and TriggerBuffTriggered call it after every change to buffs.
	/// </summary>
	private void ReflashValue(BuffEffectTypes effectType)
	{
		switch (effectType)
		{
		case BuffEffectTypes.Sprint:
		case BuffEffectTypes.HighSprint:
		case BuffEffectTypes.Slow:
		case BuffEffectTypes.SpeedBonus:
			if (this.IsDisable)
			{
				this.Speed = 0f;
			}
			else
			{
				// Speed is RunSpeed plus flat changes, times a multiplier that starts at 1, with a
				// floor of 10% of RunSpeed (0.1 with no character). For example, RunSpeed 10, a
				// Sprint with EffectValue1 2, a flat Slow of 3 and a SpeedBonus rate of 0.5 give
				// (10 + 2 - 3) * 1.5 = 13.5.
				List<BuffEffect> list = this.buffs.FindAll((BuffEffect bf) => (bf.EffectType == BuffEffectTypes.Sprint || bf.EffectType == BuffEffectTypes.HighSprint || bf.EffectType == BuffEffectTypes.SpeedBonus || bf.EffectType == BuffEffectTypes.Slow) && bf.IsFunctional);
				float num = 0.1f;
				if (this.currentCharacter != null)
				{
					this.Speed = this.currentCharacter.RunSpeed;
					num = this.currentCharacter.RunSpeed * 0.1f;
				}
				else
				{
					this.Speed = 0f;
				}
				float num2 = 1f;
				foreach (BuffEffect buffEffect in list)
				{
					if (buffEffect.EffectType == BuffEffectTypes.Sprint)
					{
						this.Speed += buffEffect.EffectValue1;
					}
					else if (buffEffect.EffectType == BuffEffectTypes.Slow)
					{
						if ((int)buffEffect.EffectValue1 == 1)
						{
							this.Speed -= buffEffect.EffectValue2;
						}
						else
						{
							num2 -= buffEffect.EffectValue2;
						}
					}
					else if ((int)buffEffect.EffectValue1 == 1)
					{
						this.Speed += buffEffect.EffectValue2;
					}
					else
					{
						num2 += buffEffect.EffectValue2;
					}
				}
				this.Speed *= num2;
				this.Speed = Mathf.Max(this.Speed, num);
			}
			break;
		// EffectValue1 1 adds a flat time, 2 adds a rate. The Gain methods add these to every item
		// duration.
		case BuffEffectTypes.ItemTimeBonus:
			this.StrengthenItemTimeBonus = 0f;
			this.StrengthenItemTimeRateBonus = 0f;
			foreach (BuffEffect itemTimeBuff in this.buffs)
			{
				if (itemTimeBuff.EffectType == BuffEffectTypes.ItemTimeBonus && itemTimeBuff.IsFunctional)
				{
					if (Mathf.Approximately(itemTimeBuff.EffectValue1, 1f))
					{
						this.StrengthenItemTimeBonus += itemTimeBuff.EffectValue2;
					}
					else if (Mathf.Approximately(itemTimeBuff.EffectValue1, 2f))
					{
						this.StrengthenItemTimeRateBonus += itemTimeBuff.EffectValue2;
					}
				}
			}
			break;
		case BuffEffectTypes.Enlarge:
			break;
		case BuffEffectTypes.ReviveHP:
			this.ReflashBonus(ref this._reviveHP, ref this._reviveHPRate, effectType);
			if (Mathf.Approximately(this._reviveHP, 0f) && Mathf.Approximately(this._reviveHPRate, 0f))
			{
				this._reviveHPRate = GameSetting.RelayEnergyRate;
			}
			break;
		case BuffEffectTypes.ReviveTimes:
			this.ReflashValue_Value1(ref this._reviveTimes, effectType);
			break;
		case BuffEffectTypes.DamageReduce:
			this.ReflashBonus(ref this._damageReduce, ref this._damageReduceRate, effectType);
			break;
		case BuffEffectTypes.DamageDodge:
			this.ReflashValue_Value1(ref this._damageEvadeRate, effectType);
			break;
		case BuffEffectTypes.DestroyObstacle:
			this.ReflashValue_Value1(ref this._destroyObstacle, effectType);
			break;
		case BuffEffectTypes.ReduceHPCost:
			this.ReflashBonus(ref this._hpCostReduce, ref this._hpCostReduceRate, effectType);
			break;
		case BuffEffectTypes.ScoreBonus:
			this.ReflashBonus(ref this._scoreBonus, ref this._scoreBonusRate, effectType);
			break;
		case BuffEffectTypes.CoinBonus:
			this.ReflashBonus(ref this._coinBonus, ref this._coinBonusRate, effectType);
			break;
		// The character's Exp value is added on top of the buff rate after the rate is summed.
		case BuffEffectTypes.EXPBonus:
			this.ReflashBonus(ref this._expBonus, ref this._expBonusRate, effectType);
			if (this.currentCharacter != null)
			{
				this._expBonusRate += (float)this.currentCharacter.Exp;
			}
			break;
		case BuffEffectTypes.RegenBonus:
			this.ReflashBonus(ref this._hpRestoreBonus, ref this._hpRestoreBonusRate, effectType);
			break;
		case BuffEffectTypes.SpecificSkillChargeBonus:
			foreach (BuffEffect buffEffect2 in this.buffs)
			{
				if (buffEffect2.EffectType == effectType && buffEffect2.IsFunctional)
				{
					if (Mathf.Approximately(buffEffect2.EffectValue1, 1f))
					{
						this.CharaSkillChargeBonus += buffEffect2.EffectValue2;
					}
					else if (Mathf.Approximately(buffEffect2.EffectValue1, 2f))
					{
						this.PetSkillChargeBonus += buffEffect2.EffectValue2;
					}
				}
			}
			break;
		case BuffEffectTypes.SpecificSkillEffctTimeBonus:
			foreach (BuffEffect buffEffect3 in this.buffs)
			{
				if (buffEffect3.EffectType == effectType && buffEffect3.IsFunctional)
				{
					if (Mathf.Approximately(buffEffect3.EffectValue1, 1f))
					{
						this.CharaSkillTimeBonus += buffEffect3.EffectValue2;
					}
					else if (Mathf.Approximately(buffEffect3.EffectValue1, 2f))
					{
						this.PetSkillTimeBonus += buffEffect3.EffectValue2;
					}
				}
			}
			break;
		// Reads currentCharacter without a null check, so a character must be set. EffectValue1
		// picks the stat: 1 adds to HP, 2 to attack and 3 to Def, with attack and Def rounded to
		// whole numbers.
		case BuffEffectTypes.AttributeBonus:
			this._hp = (float)this.currentCharacter.Energy;
			this.atkBonus = 0;
			this.Def = this.currentCharacter.Def;
			foreach (BuffEffect buffEffect4 in this.buffs)
			{
				if (buffEffect4.EffectType == BuffEffectTypes.AttributeBonus && buffEffect4.IsFunctional)
				{
					if (Mathf.Approximately(buffEffect4.EffectValue1, 1f))
					{
						this._hp += buffEffect4.EffectValue2;
					}
					else if (Mathf.Approximately(buffEffect4.EffectValue1, 2f))
					{
						this.atkBonus += Mathf.RoundToInt(buffEffect4.EffectValue2);
					}
					else if (Mathf.Approximately(buffEffect4.EffectValue1, 3f))
					{
						this.Def += Mathf.RoundToInt(buffEffect4.EffectValue2);
					}
				}
			}
			break;
		// EffectValue1 1 to 3 maps to slots 0 to 2. The index goes through
		// HelpTools.ArrayBoundCheck before each write.
		case BuffEffectTypes.CharaEleBonus:
			this._charaEleBonus[0] = (this._charaEleBonus[1] = (this._charaEleBonus[2] = 0f));
			foreach (BuffEffect buffEffect5 in this.buffs)
			{
				if (buffEffect5.EffectType == effectType && buffEffect5.IsFunctional)
				{
					int num3 = (int)buffEffect5.EffectValue1 - 1;
					if (HelpTools.ArrayBoundCheck(this._charaEleBonus, num3))
					{
						this._charaEleBonus[num3] += buffEffect5.EffectValue2;
					}
				}
			}
			break;
		case BuffEffectTypes.PetEleBonus:
			this._petEleBonus[0] = (this._petEleBonus[1] = (this._petEleBonus[2] = 0f));
			foreach (BuffEffect buffEffect6 in this.buffs)
			{
				if (buffEffect6.EffectType == effectType && buffEffect6.IsFunctional)
				{
					int num4 = (int)buffEffect6.EffectValue1 - 1;
					if (HelpTools.ArrayBoundCheck(this._petEleBonus, num4))
					{
						this._petEleBonus[num4] += buffEffect6.EffectValue2;
					}
				}
			}
			break;
		case BuffEffectTypes.Magnet:
			this.ReflashValue_Value1(ref this._currentMegnetRange, BuffEffectTypes.Magnet);
			break;
		case BuffEffectTypes.SpecileBackground:
			foreach (BuffEffect buffEffect7 in this.buffs)
			{
				if (buffEffect7.EffectType == BuffEffectTypes.SpecileBackground && buffEffect7.IsFunctional)
				{
					this.EffectBackgroundID = (ushort)buffEffect7.EffectValue1;
					break;
				}
			}
			break;
		// These flags count any buff of the type, functional or not. The three disabling ones then
		// set Speed to 0 or recompute it through the SpeedBonus case.
		case BuffEffectTypes.ControlConfusion:
			this.ControlConfusion = (this.buffs.Find((BuffEffect buff) => buff.EffectType == BuffEffectTypes.ControlConfusion) != null);
			break;
		case BuffEffectTypes.Confusion:
			this.Confusion = (this.buffs.Find((BuffEffect buff) => buff.EffectType == BuffEffectTypes.Confusion) != null);
			if (this.IsDisable)
			{
				this.Speed = 0f;
			}
			else
			{
				this.ReflashValue(BuffEffectTypes.SpeedBonus);
			}
			break;
		case BuffEffectTypes.Dizzy:
			this.Dizzy = (this.buffs.Find((BuffEffect buff) => buff.EffectType == BuffEffectTypes.Dizzy) != null);
			if (this.IsDisable)
			{
				this.Speed = 0f;
			}
			else
			{
				this.ReflashValue(BuffEffectTypes.SpeedBonus);
			}
			break;
		case BuffEffectTypes.Paralysis:
			this.Paralysis = (this.buffs.Find((BuffEffect buff) => buff.EffectType == BuffEffectTypes.Paralysis) != null);
			if (this.IsDisable)
			{
				this.Speed = 0f;
			}
			else
			{
				this.ReflashValue(BuffEffectTypes.SpeedBonus);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// EffectValue1 1 adds a rounded flat amount, 2 adds to the rate. For example, buffs (1, 2.6)
	/// and (2, 0.1) give a bonus of 3 and a rate of 0.1.
	/// </summary>
	private void ReflashBonus(ref int bonus, ref float bonusRate, BuffEffectTypes effectType)
	{
		bonus = 0;
		bonusRate = 0f;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.EffectType == effectType && buffEffect.IsFunctional)
			{
				if (Mathf.Approximately(buffEffect.EffectValue1, 1f))
				{
					bonus += Mathf.RoundToInt(buffEffect.EffectValue2);
				}
				else if (Mathf.Approximately(buffEffect.EffectValue1, 2f))
				{
					bonusRate += buffEffect.EffectValue2;
				}
			}
		}
	}

	private void ReflashBonus(ref float bonus, ref float bonusRate, BuffEffectTypes effectType)
	{
		bonus = 0f;
		bonusRate = 0f;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.EffectType == effectType && buffEffect.IsFunctional)
			{
				if (Mathf.Approximately(buffEffect.EffectValue1, 1f))
				{
					bonus += buffEffect.EffectValue2;
				}
				else if (Mathf.Approximately(buffEffect.EffectValue1, 2f))
				{
					bonusRate += buffEffect.EffectValue2;
				}
			}
		}
	}

	private void ReflashValue(ref int bonus, BuffEffectTypes effectType)
	{
		bonus = 0;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.EffectType == effectType && buffEffect.IsFunctional && Mathf.Approximately(buffEffect.EffectValue1, 1f))
			{
				bonus += Mathf.RoundToInt(buffEffect.EffectValue2);
			}
		}
	}

	private void ReflashValue_Value1(ref int bonus, BuffEffectTypes effectType)
	{
		bonus = 0;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.EffectType == effectType && buffEffect.IsFunctional)
			{
				bonus += Mathf.RoundToInt(buffEffect.EffectValue1);
			}
		}
	}

	/// <summary>
	/// Sums EffectValue1 rather than EffectValue2. For example, a single GainMagnet buff gives
	/// range 5, and the HighSprint magnet gives 20.
	/// </summary>
	private void ReflashValue_Value1(ref float bonus, BuffEffectTypes effectType)
	{
		bonus = 0f;
		foreach (BuffEffect buffEffect in this.buffs)
		{
			if (buffEffect.EffectType == effectType && buffEffect.IsFunctional)
			{
				bonus += buffEffect.EffectValue1;
			}
		}
	}

	/// <summary>
	/// The listed triggers behave like events: each firing adds a new concrete buff with the
	/// trigger's lasting type and duration. For other trigger types the trigger buff is itself the
	/// effect, so its type is refreshed and listeners get IsTriggered as both the added and the
	/// exists flag.
	/// </summary>
	private void TriggerBuffTriggered(TriggerBuff buff)
	{
		BuffTriggerTypes triggerType = buff.TriggerType;
		switch (triggerType)
		{
		case BuffTriggerTypes.TriggerSprint:
		case BuffTriggerTypes.TriggerEnlarge:
		case BuffTriggerTypes.TriggerDoubleJump:
		case BuffTriggerTypes.TriggerTransform:
		case BuffTriggerTypes.TriggerMegnet:
		case BuffTriggerTypes.TriggerJump:
		case BuffTriggerTypes.TriggerSlide:
		case BuffTriggerTypes.TriggerRelay:
		case BuffTriggerTypes.TriggerAny:
		case BuffTriggerTypes.Relay:
		case BuffTriggerTypes.HitObstacle:
			this.AddBuff(new BuffEffect(buff.Source, buff.EffectType, buff.EffectGameObject, buff.Override, buff.EffectValue1, buff.EffectValue2, buff.TriggeredEffectLastingType, buff.TriggerEffectDuration));
			break;
		default:
			this.ReflashValue(buff.EffectType);
			if (this.effectChangeCallBack != null)
			{
				this.effectChangeCallBack(buff, buff.IsTriggered, buff.IsTriggered);
			}
			break;
		}
	}

	/// <summary>
	/// Fires and resets without checking IsReady, so callers check IsCharaSkillReady first.
	/// ResetCharge is called on charaSkill directly, so this needs the constructor that sets a
	/// character skill.
	/// </summary>
	public void TriggerCharaSkill()
	{
		this.SkillTriggered(this.charaSkill);
		this.charaSkill.ResetCharge();
	}

	public void TriggerSkill(Skill skill)
	{
		this.SkillTriggered(skill);
	}

	/// <summary>
	/// After the skill's buffs are added, its Time buffs are lengthened by the offset. Buffs are
	/// matched by Source == skill, so this relies on the skill setting itself as their source.
	/// </summary>
	public void TriggerSkill(Skill skill, float buffTimeOffset)
	{
		this.TriggerSkill(skill);
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect eff) => eff.Source == skill);
		foreach (BuffEffect buffEffect in list)
		{
			if (buffEffect.LastType == LastingTypes.Time)
			{
				buffEffect.Duration += buffTimeOffset;
			}
		}
	}

	public bool IsCharaSkillReady()
	{
		return this.charaSkill != null && this.charaSkill.IsReady;
	}

	/// <summary>
	/// A null skill is ignored. Otherwise its self-targeted buffs go through AddBuff, with shield
	/// and override rules, before SkillTriggerCallback runs.
	/// </summary>
	private void SkillTriggered(Skill skill)
	{
		if (skill != null)
		{
			this.AddBuff(skill.GetBuffEffect(EffectTargetTypes.Self));
			if (this.SkillTriggerCallback != null)
			{
				this.SkillTriggerCallback(skill);
			}
		}
	}

	/// <summary>
	/// Duration = (base + sprint bonus + strengthen bonus) * (1 + both rates). For example, base 5,
	/// bonuses 1 and 2 and rates 0.1 and 0.2 give 8 * 1.3 = 10.4. EffectValue1 2 is the flat speed
	/// added in ReflashValue. The null source means ChangeCharacter never removes it.
	/// </summary>
	public void GainSprint()
	{
		this.AddBuff(new BuffEffect(null, BuffEffectTypes.Sprint, "SprintFire", true, 2f, 1f, LastingTypes.Time, (GameSetting.SprintBaseTimeDuration + this.SprintItemTimeBonus + this.StrengthenItemTimeBonus) * (1f + this.SprintItemTimeRateBonus + this.StrengthenItemTimeRateBonus)));
	}

	/// <summary>
	/// High sprint lasts a number of stages rather than seconds and comes with a range-20 magnet.
	/// Both override, replacing any running sprint or magnet.
	/// </summary>
	public void GainHighSprint()
	{
		this.AddBuff(new BuffEffect(null, BuffEffectTypes.HighSprint, "HighSprintFire", true, GameSetting.HighSprintSpeedBonus, 2f, LastingTypes.Stage, GameSetting.HighSprintBaseStageDuration));
		this.AddBuff(new BuffEffect(null, BuffEffectTypes.Magnet, "eff_magnet", true, 20f, 1f, LastingTypes.Stage, GameSetting.HighSprintBaseStageDuration));
	}

	public void GainMagnet()
	{
		this.AddBuff(new BuffEffect(null, BuffEffectTypes.Magnet, "eff_magnet", true, 5f, 1f, LastingTypes.Time, (GameSetting.MagnetBaseTimeDuration + this.MagnetItemTimeBonus + this.StrengthenItemTimeBonus) * (1f + this.MagnetItemTimeRateBonus + this.StrengthenItemTimeRateBonus)));
	}

	public void GainEnlarge()
	{
	}

	/// <summary>
	/// Sourced from the current character, so ChangeCharacter removes it along with the character's
	/// other timed buffs.
	/// </summary>
	public void GainTrasform()
	{
		this.AddBuff(new BuffEffect(this.currentCharacter, BuffEffectTypes.Transform, true, 0f, 0f, LastingTypes.Time, (GameSetting.TransformBaseTimeDuration + this.TransformTimeBonus + this.StrengthenItemTimeBonus) * (1f + this.TransformTimeRateBonus + this.StrengthenItemTimeRateBonus)));
	}

	/// <summary>
	/// Checks run in a fixed order: an active sprint destroys the obstacle, enlarge bumps it away,
	/// then random rolls for evasion and for destruction. Otherwise the damage is reduced; for
	/// example, 50 with a flat reduction of 10 and a rate of 0.2 becomes (50 - 10) * 0.8 = 32.
	/// </summary>
	public BumpedResultType Bumped(ref float damage)
	{
		if (this.buffs.Find((BuffEffect b) => this.IsSprint(b)) != null)
		{
			damage = 0f;
			return BumpedResultType.Destroy;
		}
		if (this.buffs.Find((BuffEffect b) => this.IsEnlarge(b)) != null)
		{
			damage = 0f;
			return BumpedResultType.BumpAway;
		}
		if (this.DamageEvadeRate > UnityEngine.Random.value)
		{
			damage = 0f;
			return BumpedResultType.Ignore;
		}
		if (this.DestroyObstacle > UnityEngine.Random.value)
		{
			damage = 0f;
			return BumpedResultType.Destroy;
		}
		damage = (damage - this.DamageReduce) * (1f - this.DamageReduceRate);
		return BumpedResultType.Damage;
	}

	private bool IsSprint(BuffEffect buff)
	{
		return buff.IsFunctional && (buff.EffectType == BuffEffectTypes.Sprint || buff.EffectType == BuffEffectTypes.HighSprint);
	}

	private bool IsEnlarge(BuffEffect buff)
	{
		return buff.IsFunctional && buff.EffectType == BuffEffectTypes.Enlarge;
	}

	/// <summary>
	/// If buffs from this aura's skill are already present, their durations are reset to
	/// BaseDuration instead of adding copies. Otherwise every buff the skill yields for all targets
	/// is added.
	/// </summary>
	public void AddAuraEffect(Aura aura)
	{
		if (aura.EffectSkill == null)
		{
			return;
		}
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect bf) => bf.Source == aura.EffectSkill);
		if (list.Count > 0)
		{
			foreach (BuffEffect buffEffect in list)
			{
				buffEffect.Duration = buffEffect.BaseDuration;
			}
		}
		else
		{
			foreach (BuffEffect buff in aura.EffectSkill.GetBuffEffect(EffectTargetTypes.All))
			{
				this.AddBuff(buff);
			}
		}
	}

	public void RemoveAuraEffect(Aura aura)
	{
		if (aura.EffectSkill == null)
		{
			return;
		}
		this.RemoveBuffFromSource(aura.EffectSkill);
	}

	/// <summary>
	/// Works out which HP-shield buffs the damage has used up, taking the longest-lasting first.
	/// For example, shields A 30 and B 20 with current 15 mean 35 lost: A is removed, and the
	/// threshold becomes 15 + 5 - 20 = 0, the point where B runs out. The value written here
	/// replaces the one RemoveBuff set.
	/// </summary>
	private void CheckShieldEffect()
	{
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect buff) => buff.IsFunctional && buff.EffectType == BuffEffectTypes.Shield && (int)buff.EffectValue1 == 1);
		list.Sort((BuffEffect b1, BuffEffect b2) => -b1.Duration.CompareTo(b2.Duration));
		List<BuffEffect> list2 = new List<BuffEffect>();
		float num = this.MaxShield - this.CurrentShield;
		float num2 = this.CurrentShield;
		for (int i = 0; i < list.Count; i++)
		{
			if (num >= list[i].EffectValue2)
			{
				num -= list[i].EffectValue2;
				list2.Add(list[i]);
			}
			else
			{
				num2 = this.CurrentShield + num - list[i].EffectValue2;
				break;
			}
		}
		if (list2.Count > 0)
		{
			this.RemoveBuff(list2);
		}
		this.checkShieldValue = num2;
	}

	/// <summary>
	/// Uses the same consumption order and threshold logic as CheckShieldEffect, applied to
	/// status-shield buffs, where EffectValue1 is 2.
	/// </summary>
	private void CheckStatusShieldEffect()
	{
		List<BuffEffect> list = this.buffs.FindAll((BuffEffect buff) => buff.IsFunctional && buff.EffectType == BuffEffectTypes.Shield && (int)buff.EffectValue1 == 2);
		list.Sort((BuffEffect b1, BuffEffect b2) => -b1.Duration.CompareTo(b2.Duration));
		List<BuffEffect> list2 = new List<BuffEffect>();
		float num = (float)this.MaxStatusShield - this.CurrentStatusShield;
		float num2 = this.CurrentStatusShield;
		for (int i = 0; i < list.Count; i++)
		{
			if (num >= list[i].EffectValue2)
			{
				num -= list[i].EffectValue2;
				list2.Add(list[i]);
			}
			else
			{
				num2 = this.CurrentStatusShield + num - list[i].EffectValue2;
				break;
			}
		}
		if (list2.Count > 0)
		{
			this.RemoveBuff(list2);
		}
		this.checkStatusShieldValue = num2;
	}

	/// <summary>
	/// On death every Time-lasting buff is cleared except CreateFollowSkillObject, while Stage,
	/// Forever and similar buffs stay.
	/// </summary>
	public void RemoveBuff_DeadEvent()
	{
		this.RemoveBuff(this.buffs.FindAll((BuffEffect buff) => buff.LastType == LastingTypes.Time && buff.EffectType != BuffEffectTypes.CreateFollowSkillObject));
	}

	/// <summary>
	/// Every active buff, including trigger buffs. TriggerBuff entries here must also be in
	/// triggerBuffs, and AddBuff and RemoveBuff keep the two lists in step.
	/// </summary>
	private List<BuffEffect> buffs;

	private List<TriggerBuff> triggerBuffs;

	/// <summary>
	/// Charged skills from treasures and the combo pairing. Passive skills are removed after firing
	/// once.
	/// </summary>
	private List<Skill> skills;

	public Skill[] petSkills;

	public Action<Skill> SkillTriggerCallback;

	private Skill comboSkill;

	private PlayerAttribute.EffectChangeDel effectChangeCallBack;

	private PlayerAttribute.BuffEffectTriggeredDel buffEffectTriggeredCallBack;

	private Character currentCharacter;

	private Skateboard currentSkateboard;

	public Treasure[] currentTreasure;

	/// <summary>
	/// Used as the caster of skills created by CastSkill buffs.
	/// </summary>
	public PlayerControl CurrentPlayerControl;

	private PlayerControl mainControl;

	private float _hp;

	/// <summary>
	/// The CurrentShield level at or below which the next shield buff counts as used up.
	/// CheckShieldEffect and RemoveBuff keep it up to date.
	/// </summary>
	private float checkShieldValue;

	private float _currentShield;

	private float checkStatusShieldValue;

	private float _currentStatusShield;

	private int atkBonus;

	private float m_speed;

	private float[] _charaEleBonus = new float[3];

	private float[] _petEleBonus = new float[3];

	private float _currentMegnetRange;

	private float _reviveTimes;

	private float _reviveHP;

	private float _reviveHPRate = 0.5f;

	private float _damageReduce;

	private float _damageReduceRate;

	private float _damageEvadeRate;

	private float _destroyObstacle;

	private float _hpCostReduce;

	private float _hpCostReduceRate;

	private int _scoreBonus;

	private float _scoreBonusRate;

	private float _coinBonus;

	private float _coinBonusRate;

	private float _expBonus;

	private float _expBonusRate;

	private float _hpRestoreBonus;

	private float _hpRestoreBonusRate;

	private float CharaSkillChargeBonus;

	private float CharaSkillTimeBonus;

	private float PetSkillChargeBonus;

	private float PetSkillTimeBonus;

	public delegate void BuffEffectTriggeredDel(BuffEffectTypes effectType, float value);

	/// <summary>
	/// buffIsAdd tells whether eff was added or removed, and effectExist whether an effect of eff's
	/// type is still present afterwards.
	/// </summary>
	public delegate void EffectChangeDel(BuffEffect eff, bool buffIsAdd, bool effectExist);
}
