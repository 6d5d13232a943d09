using UnityEngine;


 public enum GameValueType
 {
    /// <summary>
    /// 空
    /// </summary>
    Empty = 0,
    /// <summary>
    /// 最高分
    /// </summary>
    HighScore = 1,
    /// <summary>
    /// 目前分數
    /// </summary>
    CurrentScore = 2,
    /// <summary>
    /// 金幣總數
    /// </summary>
    CoinValue = 3,
    /// <summary>
    /// 金幣分數
    /// </summary>
    CollectedCoin = 4,
    /// <summary>
    /// 目前體力
    /// </summary>
    CurrentEnergy = 5,
    /// <summary>
    /// 目前使用的角色
    /// </summary>
    CurrentCharacter = 6,
    /// <summary>
    /// 目前角色名稱
    /// </summary>
    CurrentCharacterName = 7,
    /// <summary>
    /// 關卡進度
    /// </summary>
    LevelProgress = 8,
    /// <summary>
    /// 等級
    /// </summary>
    LV = 9,
    /// <summary>
    /// 經驗值
    /// </summary>
    EXP = 10,
    /// <summary>
    /// 寶石
    /// </summary>
    Jewel = 11,
    /// <summary>
    /// 行動力
    /// </summary>
    ActionPoint = 12,
    /// <summary>
    /// 下一次的數值
    /// </summary>
    NextValue = 13

 }

public static class SpriteConst
{
    public const string RareSIconSprite = "rank_s";
    public const string RareAIconSprite = "rank_a";
    public const string RareBIconSprite = "rank_b";
    public const string RareCIconSprite = "rank_c";
    public const string CoinIconSprite = "icon_coin";
    public const string JewelIconSprite = "icon_jewel";
    public const string CheckIconSprite = "icon_check";
    public const string GetGiftGoldCoinSprite = "store_coin_05";
    public const string GetGiftJewelSprite = "store_jewel_07";
    public const string GetGiftApSprite = "store_hp_01-19";
}

public static class PlayingResultConst
{
    public const string HasCachedResult = "player-cachedresult";
    public const string Rank = "player-rank";
    public const string Score = "player-score";
    public const string GainedExp = "player-gainedexp";
    public const string CollectedCoins = "player-collectedcoins";
    public const string SpentSeconds = "spent-seconds";
    public const string UseBoost = "player-useboost";
    public const string UseRelay = "player-userelay";
}

public static class InviteFriendConst {
    public const string InvitedFriendNames = "invited-names";
}
