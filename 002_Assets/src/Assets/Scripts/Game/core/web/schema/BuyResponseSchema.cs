using System;

namespace SpeedRunning.Schema.Json
{
  /// <summary>
  /// Keys read from the "buy" response. Several type values repeat those in BuyRequestSchema.
  /// </summary>
  public class BuyResponseSchema : DefaultResponseJsonSchema
  {
    /// <summary>
    /// 通訊 Function token
    /// 參考值 BuyResponseSchema.FunctionToken
    /// </summary>
    public const String FunctionToken = "buy";

    /// <summary>
    /// 購買的類型
    /// coin / ap  / character / skateboard
    /// 參考值
    /// BuyCoinType
    /// BuyHeartType 
    /// BuyCharacterType
    /// BuySkateboardType
    /// </summary>
    public const String TypeToken = "type";

    /// <summary>
    /// 角色 
    /// </summary>
    public const String CharacterToken = "Characters";

    /// <summary>
    /// 滑板
    /// </summary>
    public const String SkateboardToken = "SkateBoards";

    /// <summary>
    /// 鑽石
    /// </summary>
    public const String JewelToken = "Jewel";

    /// <summary>
    /// 金幣
    /// </summary>
    public const String GoldCoinToken = "GoldCoin";

    /// <summary>
    /// 禮物點數
    /// </summary>
    public const String GiftPointToken = "GiftPoint";

    /// <summary>
    /// 寶箱
    /// </summary>
    public const String TreasureToken = "Treasures";

    public const String BuySkateboardResultToken = "egg";

    /// <summary>
    /// Key "Ap" is capitalised, unlike the type value "ap".
    /// </summary>
    public const String ApToken = "Ap";
    public const String ApFullTimeToken = "ApFullTime";
    public const String NewResultToken = "new";
    public const String StoreIdToken = "store";

    /// <summary>
    /// 購買金幣
    /// </summary>
    public const String BuyCoinType = "coin";

    /// <summary>
    /// Values for TypeToken, not keys; there is no treasure or gift value here.
    /// </summary>
    public const String BuyHeartType = "ap";
    public const String BuyCharacterType = "character";
    public const String BuySkateboardType = "skateboard";

    /// <summary>
    /// These are values, not keys. "char" and "goldcoin" differ from the "character" and "GoldCoin"
    /// spellings used elsewhere.
    /// </summary>
    public const String BuySkateboardResultApType = "ap";          // 心
    public const String BuySkateboardResultGoldCoinType = "goldcoin"; // 金幣
    public const String BuySkateboardResultJewelType = "jewel";      // 鑽石
    public const String BuySkateboardResultCharacterType = "char";      // 角色
    public const String BuySkateboardResultTreasureType = "treasure";  // 寶箱
    public const String BuySkateboardResultSkateboardType = "skateboard"; // 滑板
  }
}
