/*
 * Holds one row of the unlock table as public fields, with no behavior of its own.
 */
using UnityEngine;

public class UnlockData {
    public ushort ID;
    public ushort UnlockDiamond;
    public byte UnlockConditions;
    public string UnlockWord;
    public ushort Unlockvalue;
    public ushort Unlockcost;
    public byte Unlocktype; 
    public ushort UnlockTreasureID;  
    public ushort UnlockNumber;  
    public ushort UnlockBoxs;  
    public ushort UnlockTreasureBox;  
    
    public UnlockData()
    {
    }  
}

// UnlockData.UnlockConditions
public enum Unlock_Conditions : byte {
    /// <summary>
    /// The byte base type matches UnlockConditions, so that field casts directly to this enum.
    /// </summary>
    User_level = 1,
    Rank_level = 2,
}
