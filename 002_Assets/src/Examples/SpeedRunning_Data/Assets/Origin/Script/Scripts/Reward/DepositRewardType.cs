// RewardData.reward1..5 的物品種類
public enum DepositRewardType : ushort
{
    /// <summary>
    /// Zero is the default, so an unset value of this type reads as EMPTY.
    /// </summary>
    EMPTY = 0,
    COIN = 1,
    JEWEL = 2,
    CHARACTER = 3,
    SKATEBOARD = 4,
    TREASURE = 5,
}
