/*
 * Keys read from the "updateplayerdata" response: updated collections and currencies, score,
 * experience, level, rank counts, treasure box capacity and ids of levelled items. The update-type
 * values are repeated so a reply can be matched to the request type that produced it.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UpdatePlayerDataResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "updateplayerdata";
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
    /// 寶箱
    /// </summary>
    public const String TreasureToken = "Treasures";
    public const String Items = "Items";
    public const String ScoreToken = "score";
    public const String ExpToken = "exp";
    public const String LevelToken = "level";

    /// <summary>
    /// Four counts, one key for each rank from first to fourth.
    /// </summary>
    public const String FirstrankCount = "firstrank";

    public const String SecondrankCount = "secondrank";

    public const String ThirdrankCount = "thirdrank";

    public const String FourthrankCount = "fourthrank";


    public const String TreasureBoxCapacityToken = "TreasureBoxCapacity";

    /// <summary>
    /// The same strings as the type values in UpdatePlayerDataRequestSchema.
    /// </summary>
    public const String LevelCompleteType = "levelcompleteupdate";

    public const String LevelUpCharacterType = "levelupchar";

    public const String LevelUpSkateboardType = "levelupskateboard";

    public const String LevelUpTreasureType = "leveluptreasure";

    /// <summary>
    /// This is a key for the upgraded treasure's id, not a type value.
    /// </summary>
    public const String UpgradeTreasureIdToken = "upgradetreasureid";

    public const String ExpandTreasureBoxType = "expandtreasurebox";

    public const String SellTreasureType = "selltreasure";

    /// <summary>
    /// These keys name the character and the skateboard that were levelled up.
    /// </summary>
    public const String LevelUpCharacterID = "levelupcharid";

    public const String LevelUpSkateboardID = "levelupskateboardid";
  }
}
