using System;
using UnityEngine;
using System.Collections.Generic;

using SpeedRunning.Config;

/// <summary>
/// The character.
/// </summary>
public class Character
{
    #region Fields

    /// <summary>
    /// Per-level tables filled from data. All but _rewardIDList start with a 0, so Level N reads
    /// the HumanLevel0N value directly; levels 1–5 are the filled slots.
    /// </summary>
    private List<UInt16> _skillIdList;
    private List<UInt32> _costList;
    private List<Int32> _energyList;
    private List<float> _expList;
    private List<Int32> _atkList;
    private List<Int32> _defList;
    private List<UInt16> _rewardIDList;

    private CharacterData data;

    public UInt16 UsedCount;

    /// <summary>
    /// Only the (id, level) constructor sets this. RefreshData reloads from it, so a default-built
    /// Character reloads id 0.
    /// </summary>
    private UInt16 dataID;

    #endregion

    #region Constructor

    /// <summary>
    /// Builds from a new CharacterData with Level left at 0.
    /// </summary>
    public Character()
    {
        data = new CharacterData();
        InitLevelReletiveLists();
    }

    public Character(UInt16 id, Int32 level)
    {
        dataID = id;
        // data must be set before InitLevelReletiveLists, which reads it to fill every table.
        data = DataTableManager.GetCharacterData(id);
        Level = level;
        InitLevelReletiveLists();
    }

	#endregion

    #region Util

    void InitSkillIdList()
    {
    	  _skillIdList = new List<UInt16>() { 0,
            data.HumanLevel01Skill,
            data.HumanLevel02Skill,
            data.HumanLevel03Skill,
            data.HumanLevel04Skill,
            data.HumanLevel05Skill };
    }

    void InitCostList()
    {
        _costList = new List<UInt32>() { 0,
            data.HumanLevel01Cost,
            data.HumanLevel02Cost,
            data.HumanLevel03Cost,
            data.HumanLevel04Cost,
            data.HumanLevel05Cost };
    }

    void InitEnergyList()
    {
        _energyList = new List<Int32>() { 0,
            data.HumanLevel01Energy,
            data.HumanLevel02Energy,
            data.HumanLevel03Energy,
            data.HumanLevel04Energy,
            data.HumanLevel05Energy };
    }

    void InitExpList()
    {
        _expList = new List<float>() { 0f,
            data.HumanLevel01EXP,
            data.HumanLevel02EXP,
            data.HumanLevel03EXP,
            data.HumanLevel04EXP,
            data.HumanLevel05EXP };
    }

    /// <summary>
    /// Rebuilds every level table from the current data. Call it again whenever data is replaced,
    /// as RefreshData does.
    /// </summary>
    void InitLevelReletiveLists()
    {
		InitCostList();
        InitSkillIdList();
        InitEnergyList();
        InitExpList();
        InitAtkList();
        InitDefList();
        InitRewardIdList();
    }

    void InitAtkList()
    {
        _atkList = new List<Int32> {
            0,
            data.HumanLevel01Atk,
            data.HumanLevel02Atk,
            data.HumanLevel03Atk,
            data.HumanLevel04Atk,
            data.HumanLevel05Atk
        };
    }

    void InitDefList()
    {
        _defList = new List<Int32> {
            0,
            data.HumanLevel01Def,
            data.HumanLevel02Def,
            data.HumanLevel03Def,
            data.HumanLevel04Def,
            data.HumanLevel05Def
        };
    }

    void InitRewardIdList()
    {
        // No leading 0 here. Index i pairs with GameConfig.CharacterRewardLevels[i], not with
        // Level.
        _rewardIDList = new List<UInt16>{
            data.HumanLevel010Reward,
            data.HumanLevel020Reward,
            data.HumanLevel030Reward
        };
    }

    string GetRareIconSprite()
    {
        // Rarity 1–4 maps to rank_c, rank_b, rank_a and rank_s. Any other value falls back to
        // rank_c.
        switch (data.HumanRare)
        {
            case (1):
                return "rank_c";
            case (2):
                return "rank_b";
            case (3):
                return "rank_a";
            case (4):
                return "rank_s";
            default:
                return "rank_c";
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Level of certain character
    /// </summary>
    public Int32 Level { get; private set; }

    /// <summary>
    /// Reads the loaded data, not dataID, so it changes only on construction or RefreshData.
    /// </summary>
    public UInt16 ID { get { return data.ID; } }

    /// <summary>
    /// The name of the hube.
    /// </summary>
    public String HumanNAME { get { return DataTableManager.GetString(data.HumanNAME); } }
    public string HumanTextureName { get { return data.HumanTextureName; } }

    /// <summary>
    /// The info.
    /// </summary>
    public String HumanInfo { get { return DataTableManager.GetString(data.HumanInfo); } }

    /// <summary>
    /// The rare.
    /// </summary>
    public Byte HumanRare { get { return data.HumanRare; } }

    /// <summary>
    /// The skill sound.
    /// </summary>
    public string HumanSkillSound { get { return data.HumanSkillSound; } }

    /// <summary>
    /// The big move.
    /// </summary>
    public string HumanBigmove { get { return data.HumanBigmove; } }

    /// <summary>
    /// The windeffects. 此為技能名稱
    /// </summary>
    public string HumanWindeffects { get { return data.HumanWindeffects; } }
    public string HumanWindFlyeffects { get { return data.HumanWindFlyeffects; } }
    public string HumanWindHiteffects { get { return data.HumanWindHiteffects; } }

    /// <summary>
    /// The watereffects.
    /// </summary>
    public string HumanWatereffects { get { return data.HumanWatereffects; } }
    public string HumanWaterFlyeffects { get { return data.HumanWaterFlyeffects; } }
    public string HumanWaterHiteffects { get { return data.HumanWaterHiteffects; } }

    /// <summary>
    /// The fireeffects.
    /// </summary>
    public string Humanfireeffects { get { return data.Humanfireeffects; } }
    public string HumanfireFlyeffects { get { return data.HumanfireFlyeffects; } }
    public string HumanfireHiteffects { get { return data.HumanfireHiteffects; } }

    /// <summary>
    /// The conditions value.
    /// 這邊展示角色解鎖條件
    /// </summary>
    public UInt32 HumanConditionsValue { get { return data.HumanConditionsValue; } }

    /// <summary>
    /// The diamond.
    /// </summary>
    public UInt32 HumanDiamond { get { return data.HumanDiamond; } }

    /// <summary>
    /// The gold.
    /// </summary>
    public UInt32 HumanGold { get { return data.HumanGold; } }

    /// <summary>
    /// The run speed.
    /// </summary>
    public float RunSpeed { get { return data.RunSpeed; } }

    /// <summary>
    /// The super height.
    /// 一段跳高度
    /// </summary>
    public Byte JumpHeight { get { return data.JumpHeight; } }
    
 

    /// <summary>
    /// The human lines01.
    /// </summary>
    public UInt16 HumanLines01 { get { return data.HumanLines01; } }

    /// <summary>
    /// The human lines02.
    /// </summary>
    public UInt16 HumanLines02 { get { return data.HumanLines02; } }

    /// <summary>
    /// The human lines03.
    /// </summary>
    public UInt16 HumanLines03 { get { return data.HumanLines03; } }

    /// <summary>
    /// The human lines04.
    /// </summary>
    public UInt16 HumanLines04 { get { return data.HumanLines04; } }

    /// <summary>
    /// The human lines05.
    /// </summary>
    public UInt16 HumanLines05 { get { return data.HumanLines05; } }

    /// <summary>
    /// The name of the rare sprite.
    /// </summary>
    public string RareSpriteName { get { return GetRareIconSprite(); } }

    /// <summary>
    /// The human conditions.
    /// </summary>
    public UInt16 HumanConditions { get { return data.HumanConditions; } }

    /// <summary>
    /// The human conditions word.
    /// </summary>
    public String HumanConditionsWord
    {
        get
        {
            // For every type but None the text is a format string, and HumanConditionsValue fills
            // its {0}.
            return (HumanCondition == HumanConditionType.None) ?
                DataTableManager.GetString(data.HumanConditionsWord) :
                string.Format(DataTableManager.GetString(data.HumanConditionsWord), data.HumanConditionsValue);
        }
    }
    public HumanConditionType HumanCondition
    {
        get
        {
            // Values not defined in HumanConditionType become Default, not None.
            var condType = Enum.IsDefined(typeof(HumanConditionType), HumanConditions) ? (int)HumanConditions : (int)HumanConditionType.Default;
            return (HumanConditionType)condType;
        }
    }

	//------------------------------------------------
	/// <summary>
	/// The super super height.
	/// 二段跳高度
	/// </summary>
	public Byte Two_Step_JumpHeight { get { return data.step_umpHeight; } }

	/// <summary>
	/// The human skateboard I.
	/// 人物綁定滑板 ID Skateboard_C.ID
	/// </summary>
	public UInt16 HumanSkateboardID { get { return data.HumanSkateboard; } }
	/// <summary>
	/// Looked up on every access. The as-cast gives null if the result is not a SkateboardData.
	/// </summary>
	public SkateboardData HumanSkateboard { get { return DataTableManager.GetData(EnumDataTables.Skateboard, data.HumanSkateboard) as SkateboardData; } }

	/// <summary>
	/// The human skateboard skill I.
	/// 人物綁定技能 ID Skill_C.ID
	/// </summary>
	public UInt16 HumanSkateboardSkillID { get { return data.HumanSkateboardSkillInfo; } }
	/// <summary>
	/// The human skateboard skill info.
	/// 人物綁定技能 Info
	/// </summary>
	public String HumanSkateboardSkillInfo { get { return DataTableManager.GetString(new Skill(data.HumanSkateboardSkillInfo).SkillInfo); } }
	//------------------------------------------------

	/// <summary>
	/// Gets the consume to next level.
	/// </summary>
	/// <value>The consume to next level.</value>
	public UInt32 Cost
	{
		get
		{
			// Clamped to the table. With six entries, Level 7 reads index 5 and Level -1 reads
			// index 0. Every level getter below uses the same clamp.
			var index = Mathf.Max(0, Mathf.Min(Level, _costList.Count - 1));
			return _costList[index];
		}
	}
    /// <summary>
    /// Gets the next level's conditions.
    /// </summary>
    /// <value>The next level's conditions.</value>
    public UInt32 NextCost
    {
        get
        {
            // At the top level Level + 1 clamps back to the last slot, so the next value equals
            // the current one. For example, Level 5 gives NextCost == Cost.
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _costList.Count - 1));
            return _costList[index];
        }
    }

	/// <summary>
	/// Gets the character's energy provided.
	/// </summary>
	/// <value>The character's energy provided.</value>
	public Int32 Energy
	{
		get
		{
			var index = Mathf.Max(0, Mathf.Min(Level, _energyList.Count - 1));
			return _energyList[index];
		}
	}

	/// <summary>
	/// Gets the character's energy provided.
	/// </summary>
	/// <value>The character's energy provided.</value>
	public Int32 NextEnergy
	{
		get
		{
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _energyList.Count - 1));
			return _energyList[index];
		}
	}

    /// <summary>
    /// Gets the skill.
    /// </summary>
    /// <value>The skill.</value>
    public SkillData Skill
    {
		get
		{
            var index = Mathf.Max(0, Mathf.Min(Level, _skillIdList.Count - 1));
			return DataTableManager.GetData(EnumDataTables.Skill, (object)_skillIdList[index]) as SkillData;
		}
    }

	/// <summary>
	/// 取得用的 id
	/// </summary>
	public UInt16 SkillID
	{
		get
		{
			// Level 0 or below reads the padding id 0.
			var index = Mathf.Max(0, Mathf.Min(Level, _skillIdList.Count - 1));
			return _skillIdList[index];
		}
	}

	public SkillData NextSkill
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _skillIdList.Count - 1));
			return DataTableManager.GetData(EnumDataTables.Skill, (object)_skillIdList[index]) as SkillData;
        }
    }

	/// <summary>
	/// 取得用的 id
	/// </summary>
	public UInt16 NextSkillID
	{
		get
		{
			var index = Mathf.Max(0, Mathf.Min(Level + 1, _skillIdList.Count - 1));
			return _skillIdList[index];
		}
	}

    /// <summary>
    /// Gets the experience required to reach current level.
    /// </summary>
    /// <value>The experience required to reach current level.</value>
    public float Exp
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level, _expList.Count - 1));
            return _expList[index];
        }
    }

    /// <summary>
    /// Gets the experience required to reach next level.
    /// 升下一等要多少經驗
    /// </summary>
    /// <value>The experience required to reach next level.</value>
    public float NextExp
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _expList.Count - 1));
            return _expList[index];
        }
    }

    /// <summary>
    /// Gets the reward of next  level .
    /// </summary>
    /// <value>The reward on next reward level.</value>
    public TreasureData NextLevelReward
    {
        get
        {
            // Takes the first reward level still above Level whose slot exists and holds a
            // non-zero id. Zero ids are skipped. Reward levels beyond the three ids are ignored.
            for (var i = 0; i < GameConfig.CharacterRewardLevels.Length; i++)
            {
                if (Level < GameConfig.CharacterRewardLevels[i] && i < _rewardIDList.Count && _rewardIDList[i] != 0)
                {
                    return DataTableManager.GetData(EnumDataTables.Treasure, _rewardIDList[i]) as TreasureData;
                }
            }
            // get max level reward
            return DataTableManager.GetData(EnumDataTables.Treasure, _rewardIDList[_rewardIDList.Count - 1]) as TreasureData;
        }
    }

    /// <summary>
    /// Gets next reward level.
    /// </summary>
    /// <value>The next reward level.</value>
    public Int32 NextRewardLevel
    {
        get
        {
            // Must use the same test as NextLevelReward, so the level shown matches the reward
            // shown.
            for (var i = 0; i < GameConfig.CharacterRewardLevels.Length; i++)
            {
                if (Level < GameConfig.CharacterRewardLevels[i] && i < _rewardIDList.Count && _rewardIDList[i] != 0)
                {
                    return GameConfig.CharacterRewardLevels[i];
                }
            }

            // max level
            return GameConfig.MaxCharacterLevel;
        }
    }

    public Int32 Atk
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level, _atkList.Count - 1));
            return _atkList[index];
        }
    }

    public Int32 NextAtk
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _atkList.Count - 1));
            return _atkList[index];
        }
    }

    public Int32 Def
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level, _defList.Count - 1));
            return _defList[index];
        }
    }

    public Int32 NextDef
    {
        get
        {
            var index = Mathf.Max(0, Mathf.Min(Level + 1, _defList.Count - 1));
            return _defList[index];
        }
    }

	/// <summary>
	/// 連續碰到再開啟加成技能 COIN連續吃到一定金額後提升隨機技能達到30秒 
	/// </summary>
	public int CoinChargeRequirement
	{
		get { return data.HumanSkill_money; }
	}
    #endregion

    /// <summary>
    /// Reloads the row for dataID and rebuilds the level tables. Level is kept as is.
    /// </summary>
    public void RefreshData()
    {
        data = DataTableManager.GetCharacterData(dataID);
        InitLevelReletiveLists();
    }
}
