/*
 * Wraps one treasure table row with a level, resolving the current and next skill and the next
 * upgrade cost from the data tables. The constructors load the row and build a level-indexed skill
 * list; RefreshData reloads both from the stored ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class Treasure {

    public enum UpgradeType{ CoinUpgrade, DiamondUpgrade};
    
    List<ushort> _skillIdList;
    ushort dataID;
    TreasureData data;

    /// <summary>
    /// Upgrade level; it selects both the skill slot and the strengthen row.
    /// </summary>
    public int Level;
    public ushort UsedCount;

    /// <summary>
    /// Uses an empty row, so every skill ID is 0 and dataID stays 0.
    /// </summary>
    public Treasure()
    {
        data = new TreasureData();
        InitLevelBasedLists();
    }

    public Treasure(ushort id,int lv)
    {
        dataID = id;
        data = DataTableManager.GetData(EnumDataTables.Treasure,id) as TreasureData;
        Level = lv;
        InitLevelBasedLists();
    }

    void InitSkillIdList()
    {
        // Index 0 holds 0 so Level maps straight to a slot: Level 1 reads SkillInfo01, Level 30
        // reads SkillInfo30.
        _skillIdList = new List<ushort>(new ushort[]{
            0,
            data.SkillInfo01,
            data.SkillInfo02,
            data.SkillInfo03,
            data.SkillInfo04,
            data.SkillInfo05,
            data.SkillInfo06,
            data.SkillInfo07,
            data.SkillInfo08,
            data.SkillInfo09,
            data.SkillInfo10,
            data.SkillInfo11,
            data.SkillInfo12,
            data.SkillInfo13,
            data.SkillInfo14,
            data.SkillInfo15,
            data.SkillInfo16,
            data.SkillInfo17,
            data.SkillInfo18,
            data.SkillInfo19,
            data.SkillInfo20,
            data.SkillInfo21,
            data.SkillInfo22,
            data.SkillInfo23,
            data.SkillInfo24,
            data.SkillInfo25,
            data.SkillInfo26,
            data.SkillInfo27,
            data.SkillInfo28,
            data.SkillInfo29,
            data.SkillInfo30,
        });
    }

    void InitLevelBasedLists()
    {
        InitSkillIdList();
    }

    public ushort ID { get { return data.ID; } }
    public ushort TreasureNAME { get { return data.TreasureNAME; } }
    public ushort TreasureInfo { get { return data.TreasureInfo;  } }
    public string Icon { get { return data.Icon; } }

    public ushort SkillID {
        get {
            // Level is clamped to the last index 30, so Level 35 reads SkillInfo30; it is expected
            // to be 0 or more since nothing bounds it from below.
            int num = Mathf.Min(_skillIdList.Count-1,Level);
            return _skillIdList[num];   
        }
    }
    
    public SkillData Skill {
        get {
            int num = Mathf.Min(_skillIdList.Count-1,Level);
            return DataTableManager.GetData(EnumDataTables.Skill,_skillIdList[num]) as SkillData;
        }
    }

    public SkillData NextSkill {
        get {
            // At Level 30 or above this returns the same skill as Skill.
            int num = Mathf.Min(_skillIdList.Count-1,Level+1);
            return DataTableManager.GetData(EnumDataTables.Skill,_skillIdList[num]) as SkillData;
        }
    }

    public int Rare { get { return data.TreasureRare; }  }
    
    public uint NextGoldCost { 
        get { 
            var strengthenDataList = DataTableManager.GetAllDataOfOneType(EnumDataTables.Strengthen);
            // Clamps Level to the range 0 through the number of strengthen rows and uses it as the
            // row key; with 10 rows, Level 12 reads row 10.
            int lv = (int)System.Math.Max(0, System.Math.Min(Level, strengthenDataList.Count));
            StrengthenData strengthenData = DataTableManager.GetData(EnumDataTables.Strengthen,lv) as StrengthenData;
            
            uint lvUpCostCoin = 0;
            // Rarity 1 to 4 selects the C, B, A or S column; any other rarity costs 0.
            switch(data.TreasureRare){
                case 1:
                    lvUpCostCoin = strengthenData.CGoldCost;
                    break;
                case 2:
                    lvUpCostCoin = strengthenData.BGoldCost;
                    break;
                case 3:
                    lvUpCostCoin = strengthenData.AGoldCost;
                    break;
                case 4:
                    lvUpCostCoin = strengthenData.SGoldCost;
                    break;
            }
            return lvUpCostCoin; 
        } 
    }
    
    public uint NextDiamondCost { 
        get { 
            var strengthenDataList = DataTableManager.GetAllDataOfOneType(EnumDataTables.Strengthen);
            int lv = (int)System.Math.Max(0, System.Math.Min(Level, strengthenDataList.Count));
            StrengthenData strengthenData = DataTableManager.GetData(EnumDataTables.Strengthen,lv) as StrengthenData;
            
            // Same lookup as NextGoldCost, reading the diamond columns; the ushort value widens to
            // the uint result.
            ushort lvUpCostDiamond = 0;
            switch(data.TreasureRare){
                case 1:
                    lvUpCostDiamond = strengthenData.CDiamondCost; 
                    break;
                case 2:
                    lvUpCostDiamond = strengthenData.BDiamondCost; 
                    break;
                case 3:
                    lvUpCostDiamond = strengthenData.ADiamondCost; 
                    break;
                case 4:
                    lvUpCostDiamond = strengthenData.SDiamondCost; 
                    break;
            }
            return lvUpCostDiamond; 
        } 
    }

    public void RefreshData()
    {
        // Rebuilds the skill list too, since it holds IDs copied out of the previous row.
        data = DataTableManager.GetData(EnumDataTables.Treasure,dataID) as TreasureData;
        InitLevelBasedLists();        
    }

}
