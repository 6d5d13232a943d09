/*
 * Row read by Skateboard: name and info keys, texture, rarity, orb threshold, nine effect names,
 * five levels of cost, attack and three skill IDs, and three reward IDs.
 */
using UnityEngine;
using System;

public class SkateboardData
{
    public ushort ID;
    /// <summary>
    /// A numeric key that Skateboard resolves to text with DataTableManager.GetString, as it does
    /// SkateboardInfo.
    /// </summary>
    public ushort SkateboardNAME;
    public string SkateboardTextureName;
    public byte SkateboardRare;
    public ushort Skillball_Threshold;
    public string SkateboardWindeffects;
    public string SkateboardWindFlyeffects;
    public string SkateboardWindHiteffects;
    public string SkateboardWatereffects;
    public string SkateboardWaterFlyeffects;
    public string SkateboardWaterHiteffects;
    public string Skateboardfireeffects;
    public string SkateboardfireFlyeffects;
    public string SkateboardfireHiteffects;
    /// <summary>
    /// The level 1 cost is a ushort and tops out at 65535, unlike the UInt32 used for levels 2 to
    /// 5; Skateboard widens it into its uint list.
    /// </summary>
    public ushort SkateboardLevel01Cost;
    public ushort SkateboardLevel01Atk;
    public ushort SkateboardLevel01Skill_red;
    /// <summary>
    /// Declared in red, blue, green order, but Skateboard reads these fields by name into red,
    /// green, blue triples.
    /// </summary>
    public ushort SkateboardLevel01Skill_blue;
    public ushort SkateboardLevel01Skill_green;
    public UInt32 SkateboardLevel02Cost;
    public ushort SkateboardLevel02Atk;
    public ushort SkateboardLevel02Skill_red;
    public ushort SkateboardLevel02Skill_blue;
    public ushort SkateboardLevel02Skill_green;
    public UInt32 SkateboardLevel03Cost;
    public ushort SkateboardLevel03Atk;
    public ushort SkateboardLevel03Skill_red;
    public ushort SkateboardLevel03Skill_blue;
    public ushort SkateboardLevel03Skill_green;
    public UInt32 SkateboardLevel04Cost;
    public ushort SkateboardLevel04Atk;
    public ushort SkateboardLevel04Skill_red;
    public ushort SkateboardLevel04Skill_blue;
    public ushort SkateboardLevel04Skill_green;
    public UInt32 SkateboardLevel05Cost;
    public ushort SkateboardLevel05Atk;
    public ushort SkateboardLevel05Skill_red;
    public ushort SkateboardLevel05Skill_blue;
    public ushort SkateboardLevel05Skill_green;
    /// <summary>
    /// Matched by position to GameConfig.CharacterRewardLevels in Skateboard, where a zero ID skips
    /// that threshold.
    /// </summary>
    public ushort SkateboardSkill010Reward;
    public ushort SkateboardSkill020Reward;
    public ushort SkateboardSkill030Reward;
    public ushort SkateboardInfo;
}
