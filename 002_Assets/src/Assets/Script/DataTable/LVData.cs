using UnityEngine;

/// <summary>
/// One row per player level. lv is the key, and the other values apply at that level.
/// </summary>
public class LVData
{
    public ushort lv; //玩家Lv
    public uint PlayerExp; //玩家exp
    public float PlayerLvHp; //一般寵物活動力ex:30(0.5h)10分鐘活動一格
    public uint PlayerLvMoney; //升等錢錢
    public uint PlayerLvPerformance; //玩家Lv對活動力影響
    public uint PlayerLvValue; //玩家Lv對戰鬥力影響
    public string Playericon; //玩家現在等級的icon
    public uint DiamondBonus; //升級獎勵鑽石
    public uint GoldBonus; //升級獎勵金幣
}
