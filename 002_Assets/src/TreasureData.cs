/*
 * Holds one row of the treasure table as public fields filled from outside; Treasure reads it to
 * expose names, icon, rarity and skills.
 */
using UnityEngine;

public class TreasureData {
    public ushort ID;
    public ushort TreasureNAME;
    public ushort TreasureInfo;
    public string Icon;
    /// <summary>
    /// Rarity code; Treasure maps 1 to 4 onto the C, B, A and S cost columns.
    /// </summary>
    public byte TreasureRare;
    public ushort Treasuresend;
    /// <summary>
    /// SkillInfo01 to SkillInfo30 are the skill IDs Treasure uses for levels 1 to 30, in order.
    /// </summary>
    public ushort SkillInfo01;
    public ushort SkillInfo02;
    public ushort SkillInfo03;
    public ushort SkillInfo04;
    public ushort SkillInfo05;
    public ushort SkillInfo06;
    public ushort SkillInfo07;
    public ushort SkillInfo08;
    public ushort SkillInfo09;
    public ushort SkillInfo10;
    public ushort SkillInfo11;
    public ushort SkillInfo12;
    public ushort SkillInfo13;
    public ushort SkillInfo14;
    public ushort SkillInfo15;
    public ushort SkillInfo16;
    public ushort SkillInfo17;
    public ushort SkillInfo18;
    public ushort SkillInfo19;
    public ushort SkillInfo20;
    public ushort SkillInfo21;
    public ushort SkillInfo22;
    public ushort SkillInfo23;
    public ushort SkillInfo24;
    public ushort SkillInfo25;
    public ushort SkillInfo26;
    public ushort SkillInfo27;
    public ushort SkillInfo28;
    public ushort SkillInfo29;
    public ushort SkillInfo30;

    public TreasureData()
    {
    }
}
