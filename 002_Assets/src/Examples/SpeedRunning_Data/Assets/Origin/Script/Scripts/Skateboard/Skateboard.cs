/*
 * Wraps one SkateboardData row together with a level and derives level-dependent values from it.
 * The constructors and RefreshData load the row from DataTableManager, using an empty row when
 * none is found, and then rebuild the per-level cost, skill, attack and reward lists. Every level
 * getter reads those lists, so they must be rebuilt whenever data is replaced. The cost, skill and
 * attack lists start with a zero entry at index 0, so index n holds level n, and Level is clamped
 * to the last index. The reward getters walk GameConfig.CharacterRewardLevels side by side with
 * the three reward IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skateboard
{
	/// <summary>
	/// Kept so RefreshData can reload the same row; the parameterless constructor leaves it 0.
	/// </summary>
	private ushort dataID;
	private SkateboardData data;
	private List<uint> _costList;
	private List<ushort[]> _skillIdList;
	private List<ushort> _atkList;
	private List<ushort> _rewardIDList;
	public Skateboard()
	{
		// An empty row still lets the lists be built, so the getters work at level 1.
		data = new SkateboardData();
		Level = 1;
        InitLevelBasedLists();
	}
	public Skateboard(ushort id, int lv)
	{
		dataID = id;
		Level = lv;
		// The "as" cast gives null for a missing row, which is replaced so the list builders never
		// read a null row.
		data = DataTableManager.GetData(EnumDataTables.Skateboard, id) as SkateboardData;
		if(data == null)
			data = new SkateboardData();
        InitLevelBasedLists();
	}
	/// <summary>
	/// Maps rarity 1 to 4 onto sprite names, and any other value to "rank_c", the same mapping as
	/// SkateboardRareSpriteName.
	/// </summary>
	string GetRareIconSprite()
	{
		switch(data.SkateboardRare)
		{
		case 1: return "rank_c";
		case 2: return "rank_b";
		case 3: return "rank_a";
		case 4: return "rank_s";
		default: return "rank_c";
		}
	}
    void InitCostLists()
    {
        // Six entries: a placeholder 0 at index 0, then levels 1 to 5, so _costList[Level] is that
        // level's cost.
        _costList = new List<uint>()
		{0,data.SkateboardLevel01Cost,data.SkateboardLevel02Cost,data.SkateboardLevel03Cost,data.SkateboardLevel04Cost,data.SkateboardLevel05Cost,};
    }
    void InitSkillIdList()
    {
        // One red, green, blue triple per level, with a zero triple at index 0; the getters below
        // read slot 0, 1 or 2.
        _skillIdList = new List<ushort[]>()
		{
			new ushort[]{0,0,0},
			new ushort[]{data.SkateboardLevel01Skill_red,data.SkateboardLevel01Skill_green,data.SkateboardLevel01Skill_blue},
			new ushort[]{data.SkateboardLevel02Skill_red,data.SkateboardLevel02Skill_green,data.SkateboardLevel02Skill_blue},
			new ushort[]{data.SkateboardLevel03Skill_red,data.SkateboardLevel03Skill_green,data.SkateboardLevel03Skill_blue},
			new ushort[]{data.SkateboardLevel04Skill_red,data.SkateboardLevel04Skill_green,data.SkateboardLevel04Skill_blue},
			new ushort[]{data.SkateboardLevel05Skill_red,data.SkateboardLevel05Skill_green,data.SkateboardLevel05Skill_blue}
		};
    }
    void InitAtkList()
    {
        _atkList = new List<ushort>()
		{0,data.SkateboardLevel01Atk,data.SkateboardLevel02Atk,data.SkateboardLevel03Atk,data.SkateboardLevel04Atk,data.SkateboardLevel05Atk};
    }
    void InitRewardIdList()
    {
        // Only three entries and no placeholder: index i pairs with CharacterRewardLevels[i], not
        // with a level.
        _rewardIDList = new List<ushort>()
		{data.SkateboardSkill010Reward,data.SkateboardSkill020Reward,data.SkateboardSkill030Reward};
    }
    /// <summary>
    /// Must run after data is assigned, because each builder copies values out of the current row.
    /// </summary>
    void InitLevelBasedLists()
    {
        InitCostLists();
        InitSkillIdList();
        InitAtkList();
        InitRewardIdList();
    }
	#region Properties
	public ushort ID => data.ID;

	public string SkateboardWindeffects => data.SkateboardWindeffects;
	public string SkateboardWindFlyeffects => data.SkateboardWindFlyeffects;
	public string SkateboardWindHiteffects => data.SkateboardWindHiteffects;
	public string SkateboardWatereffects => data.SkateboardWatereffects;
	public string SkateboardWaterFlyeffects => data.SkateboardWaterFlyeffects;
	public string SkateboardWaterHiteffects => data.SkateboardWaterHiteffects;
	public string Skateboardfireeffects => data.Skateboardfireeffects;
	public string SkateboardfireFlyeffects => data.SkateboardfireFlyeffects;
	public string SkateboardfireHiteffects => data.SkateboardfireHiteffects;

	public ushort EventType => 0;

	/// <summary>
	/// The name is a numeric key turned into text by DataTableManager.GetString.
	/// </summary>
	public string SkateboardNAME => DataTableManager.GetString(data.SkateboardNAME);
	public string SkateboardTextureName => data.SkateboardTextureName;

	public byte SkateboardRare => data.SkateboardRare;

	public string SkateboardRareSpriteName
	{
		get
		{
			switch (data.SkateboardRare)
			{
				case 4:
					return "rank_s";
				case 3:
					return "rank_a";
				case 2:
					return "rank_b";
				default:
					return "rank_c";
			}
		}
	}

	public uint Cost
	{
		get
		{
			// Level is capped at the last index; for example, Level 7 gives index 5 and the level
			// 5 cost, and Level 0 gives the placeholder 0. There is no lower clamp, so Level must
			// not be negative.
			int targetIndex = Mathf.Min(_costList.Count - 1, (int)Level);
			return _costList[targetIndex];
		}
	}

	public uint NextCost
	{
		get
		{
			// Looks one level ahead; at Level 5 or above it returns the same value as Cost.
			int targetIndex = Mathf.Min(_costList.Count - 1, (int)Level + 1);
			return _costList[targetIndex];
		}
	}

	public ushort SkillRequireOrbs => data.Skillball_Threshold;

	public ushort SkillID_Red
	{
		get
		{
			// Uses the same clamp as Cost and returns slot 0 of the level's triple.
			int targetIndex = Mathf.Min(_skillIdList.Count - 1, Level);
			return _skillIdList[targetIndex][0];
		}
	}
	public ushort SkillID_Green
	{
		get
		{
			int targetIndex = Mathf.Min(_skillIdList.Count - 1, Level);
			return _skillIdList[targetIndex][1];
		}
	}
	public ushort SkillID_Blue
	{
		get
		{
			int targetIndex = Mathf.Min(_skillIdList.Count - 1, Level);
			return _skillIdList[targetIndex][2];
		}
	}
	public SkillData Skill
	{
		get
		{
			int targetIndex = Mathf.Min(_skillIdList.Count - 1, Level);
			// Looks up the red slot's ID in the Skill table; the cast yields null if no SkillData
			// row is found.
			return DataTableManager.GetData(EnumDataTables.Skill, _skillIdList[targetIndex][0]) as SkillData;
		}
	}
	public SkillData NextSkill
	{
		get
		{
			// Same as Skill, but for Level + 1, capped at level 5.
			int targetIndex = Mathf.Min(_skillIdList.Count - 1, Level + 1);
			return DataTableManager.GetData(EnumDataTables.Skill, _skillIdList[targetIndex][0]) as SkillData;
		}
	}

	public TreasureData NextLevelReward
	{
		get
		{
			// Returns the reward of the first threshold still above Level whose reward ID is
			// non-zero. For example, with thresholds 10, 20 and 30 and Level 12, index 1 is chosen
			// and SkateboardSkill020Reward is returned.
			for (int i = 0; i < SpeedRunning.Config.GameConfig.CharacterRewardLevels.Length; ++i)
			{
				if (Level < SpeedRunning.Config.GameConfig.CharacterRewardLevels[i] &&
					i < _rewardIDList.Count &&
					_rewardIDList[i] != 0)
				{
					return DataTableManager.GetData(EnumDataTables.Treasure, _rewardIDList[i]) as TreasureData;
				}
			}
			// When no threshold qualifies, the last reward ID is used.
			return DataTableManager.GetData(EnumDataTables.Treasure, _rewardIDList[_rewardIDList.Count - 1]) as TreasureData;
		}
	}

	public int NextRewardLevel
	{
		get
		{
			// Runs the same test as NextLevelReward, but returns the threshold itself, or
			// MaxCharacterLevel when none qualifies.
			for (int i = 0; i < SpeedRunning.Config.GameConfig.CharacterRewardLevels.Length; ++i)
			{
				if (Level < SpeedRunning.Config.GameConfig.CharacterRewardLevels[i] &&
					i < _rewardIDList.Count &&
					_rewardIDList[i] != 0)
				{
					return SpeedRunning.Config.GameConfig.CharacterRewardLevels[i];
				}
			}
			return SpeedRunning.Config.GameConfig.MaxCharacterLevel;
		}
	}

	public string SkateboardInfo => DataTableManager.GetString(data.SkateboardInfo);

	/// <summary>
	/// Set only by the constructors; RefreshData keeps the current level.
	/// </summary>
	public int Level { get; private set; }

	public ushort UsedCount;

	public string RareSprite
	{
		get
		{
			return GetRareIconSprite();
		}
	}

	public int Atk
	{
		get
		{
			// Clamped on both sides, so a negative Level reads the placeholder 0 and a high Level
			// reads level 5.
			int targetIndex = Mathf.Max(0, Mathf.Min(Level, _atkList.Count - 1));
			return _atkList[targetIndex];
		}
	}

	public uint NextAtk
	{
		get
		{
			// Looks one level ahead, with no lower clamp, and widens the ushort value to uint.
			int targetIndex = Mathf.Min(_atkList.Count - 1, Level + 1);
			return _atkList[targetIndex];
		}
	}
	#endregion

	public void RefreshData()
	{
		// Reloads the row by dataID and rebuilds every list, so the getters reflect the reloaded
		// row.
		data = DataTableManager.GetData(EnumDataTables.Skateboard, dataID) as SkateboardData;
		if(data == null)
			data = new SkateboardData();
        InitLevelBasedLists();
	}

}
