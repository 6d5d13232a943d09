/*
 * String constants for building a "buy" request: the parameter keys for the purchase type and each
 * kind of target id, plus the values allowed in the type field. They add to the keys inherited
 * from the request base class.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class BuyRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "buy";
    public const String TypeToken = "type";
    /// <summary>
    /// 購入對象 Characters ID
    /// </summary>
    public const String CharacterIdToken = "character";
    /// <summary>
    /// 購入對象 SkateBoard ID
    /// </summary>
    public const String SkateboardGroupIdToken = "group";
    /// <summary>
    /// 購入對象 商店道具 ID
    /// </summary>
    public const String StoreDataIdToken = "storeid";

    /// <summary>
    /// Values sent under TypeToken. Four of them match the type values in BuyResponseSchema.
    /// </summary>
    public const String BuyCharacterType = "character";
    public const String BuySkateboardType = "skateboard";
    public const String BuyTreasureType = "treasure";
    public const String BuyCoinType = "coin";
    public const String BuyHeartType = "ap";
    public const String BuyGiftType = "gift";
  }
}
