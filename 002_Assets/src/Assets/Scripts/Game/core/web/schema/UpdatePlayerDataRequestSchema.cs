/*
 * Keys for the "updateplayerdata" request. TypeToken selects the kind of update, and the other
 * keys carry scores, currencies, the equipment in use and boost or relay use. Currency keys are
 * lowercase here, while the response uses "GoldCoin" and "Jewel".
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UpdatePlayerDataRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "updateplayerdata";
    public const String TypeToken = "type";
    public const String ScoreToken = "score";
    public const String GoldCoinToken = "goldcoin";
    public const String JewelToken = "jewel";
    public const String ExpToken = "exp";
    public const String RankToken = "rank";

    /// <summary>
    /// 使用角色 ID
    /// </summary>
    public const String CharacterIdToken = "charid";

    /// <summary>
    /// 使用滑板 ID
    /// </summary>
    public const String SkateboardIdToken = "skateid";

    /// <summary>
    /// 使用寶箱 ID
    /// </summary>
    public const String TreasureIdToken = "treasureid";

    /// <summary>
    /// 使用炸彈道具 
    /// </summary>
    public const String UseBoost = "useboost";

    /// <summary>
    /// 使用接力道具
    /// </summary>
    public const String UseRelay = "userelay";

    /// <summary>
    /// Values for TypeToken. UpdatePlayerDataResponseSchema repeats each of them with the same
    /// string, except TreasureUpgradeType.
    /// </summary>
    public const String LevelCompleteType = "levelcompleteupdate";

    public const String LevelUpCharacterType = "levelupchar";

    public const String LevelUpSkateboardType = "levelupskateboard";

    public const String LevelUpTreasureType = "leveluptreasure";

    /// <summary>
    /// The response schema has no matching type value; it has an UpgradeTreasureIdToken key
    /// instead.
    /// </summary>
    public const String TreasureUpgradeType = "treasureupgradetype";

    public const String ExpandTreasureBoxType = "expandtreasurebox";

    public const String SellTreasureType = "selltreasure";
  }
}
