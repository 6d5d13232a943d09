/*
 * Keys read from the "depositreward" response: the reward fields and the currency and item
 * collections returned with it. The currency and collection keys use the same capitalized strings
 * as the buy and update responses.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class DepositRewardResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "depositreward";
    public const String RewardIDToken = "rewardID";
	public const String RewardIsGot = "rewardIsGot";
	public const String RewardType = "rewardType";

    /// <summary>
    /// 金幣
    /// </summary>
    public const String GoldCoinToken = "GoldCoin";

    /// <summary>
    /// 鑽石
    /// </summary>
    public const String JewelToken = "Jewel";

    /// <summary>
    /// 角色 
    /// </summary>
    public const String CharacterToken = "Characters";

    /// <summary>
    /// 滑板
    /// </summary>
    public const String SkateboardToken = "SkateBoards";

    /// <summary>
    /// 寶箱
    /// </summary>
    public const String TreasureToken = "Treasures";
  }
}
