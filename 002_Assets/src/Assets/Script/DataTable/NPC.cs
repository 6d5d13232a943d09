/*
 * Wraps a mob table row as a live enemy. Read-only properties pass the row's fields through,
 * current HP is tracked on top of the row, and up to four AI slots become condition objects. The
 * constructor looks up the row by ID, fills HP to the maximum, then builds a behavior for each
 * slot whose action byte is nonzero. Each behavior pairs a trigger kind with a comparison picked
 * by a byte code, and reports whether a given value meets its threshold.
 */
using UnityEngine;
using System.Collections.Generic;
public class NPC {

	/// <summary>
	/// Row loaded by the constructor; every pass-through property below reads it.
	/// </summary>
	private MobData data;

	public ushort MobID{ get { return data.MobID;}}

	public ushort MobLV {get { return data.MobLV; }}

	public ushort MobName {get { return data.MobName; }}

	public byte MobElement {get { return data.MobProperty; }}

	public string MobModel {get { return data.MobModel; }}

	public string Mobeffect {get { return data.Mobeffect; }}

	public byte MobAI_1 {get { return data.MobAI_1; }}
	public byte MobAItype_1 {get { return data.MobAItype_1; }}
	public float MobAITrigger_1 {get { return data.MobAITrigger_1; }}
	public byte MobAction_1 {get { return data.MobAction_1; }}

	public byte MobAI_2 {get { return data.MobAI_2; }}
	public byte MobAItype_2 {get { return data.MobAItype_2; }}
	public float MobAITrigger_2 {get { return data.MobAITrigger_2; }}
	public byte MobAction_2 {get { return data.MobAction_2; }}

	public byte MobAI_3 {get { return data.MobAI_3; }}
	public byte MobAItype_3 {get { return data.MobAItype_3; }}
	public float MobAITrigger_3 {get { return data.MobAITrigger_3; }}
	public byte MobAction_3 {get { return data.MobAction_3; }}

	public byte MobAI_4 {get { return data.MobAI_4; }}
	public byte MobAItype_4 {get { return data.MobAItype_4; }}
	public float MobAITrigger_4 {get { return data.MobAITrigger_4; }}
	public byte MobAction_4 {get { return data.MobAction_4; }}

	public int MaxHP { get { return (int)data.MobHp; } }
	private int _curHP;
	/// <summary>
	/// The setter caps values at MaxHP; values below it, including negatives, are stored unchanged.
	/// </summary>
	public int CurrentHP {
		get
		{
			return _curHP;
		}
		set
		{
			_curHP = Mathf.Min(MaxHP,value);
		}
	}

	public ushort Atk { get { return data.MobAtk; } }

	public uint Def { get { return data.MobDef; } }

	public enum BehaviorTypes : byte
	{
		None = 0,
		HP,
		TimePass,
	}
	public List<NPCBehavior> Behaviors = new List<NPCBehavior>();

	public class NPCBehavior
	{
		public byte ActionID { get; protected set; }
		public BehaviorTypes Type { get;  protected set; }

		private float compareValue;
		
		public delegate bool compFunc(float value, float compareValue);
		private compFunc compareFunction;

		public NPCBehavior(byte type, byte comparand, float compValue, byte actionID)
		{
			// Unknown trigger bytes become None rather than an undefined enum value.
			if (System.Enum.IsDefined(typeof(BehaviorTypes), type))
			{
				Type = (BehaviorTypes)type;
			}
			else
			{
				Type = BehaviorTypes.None;
			}
			compareValue = compValue;
			ActionID = actionID;
			// Codes 1, 2 and 3 select >=, <= and approximate equality; any other code leaves no
			// comparer.
			switch (comparand)
			{
				case (byte)1: compareFunction = GEqualComapre;
					break;
				case (byte)2: compareFunction = LEqualComapre;
					break;
				case (byte)3: compareFunction = EqualComapre;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns false when no comparer was set. For example, comparand 2 with threshold 0.5
		/// gives true for 0.4 and false for 0.6.
		/// </summary>
		public bool ValueCheck(float value)
		{
			if (compareFunction != null)
			{
				return compareFunction(value, compareValue);
			}
			return false;
		}

		private bool GEqualComapre(float value, float compareValue)
		{
			return value >= compareValue;
		}
		private bool LEqualComapre(float value, float compareValue)
		{
			return value <= compareValue;
		}
		private bool EqualComapre(float value, float compareValue)
		{
			return Mathf.Approximately(value, compareValue);
		}
	}

	public NPC(ushort id)
	{
		data = DataTableManager.GetData(EnumDataTables.Mob, id) as MobData;
		// Runs only after data is loaded, because the setter reads MaxHP from it; this starts the
		// mob at full HP.
		CurrentHP = MaxHP;

		// A zero action byte marks an unused AI slot, so that slot adds no behavior.
		if (data.MobAction_1 != 0)
		{
			Behaviors.Add(new NPCBehavior(data.MobAI_1, data.MobAItype_1, data.MobAITrigger_1, data.MobAction_1));
		}
		if (data.MobAction_2 != 0)
		{
			Behaviors.Add(new NPCBehavior(data.MobAI_2, data.MobAItype_2, data.MobAITrigger_2, data.MobAction_2));
		}
		if (data.MobAction_3 != 0)
		{
			Behaviors.Add(new NPCBehavior(data.MobAI_3, data.MobAItype_3, data.MobAITrigger_3, data.MobAction_3));
		}
		if (data.MobAction_4 != 0)
		{
			Behaviors.Add(new NPCBehavior(data.MobAI_4, data.MobAItype_4, data.MobAITrigger_4, data.MobAction_4));
		}
	}
	
}
