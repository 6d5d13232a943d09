/*
 * String constants are kept in one place so that sprite names and keys are written once and
 * shared. Each class groups one kind of string: sprite names, keys for play results, and a key for
 * invited friends.
 */
using UnityEngine;


/// <summary>
/// Each value is the name of a sprite, used as written; icon, rank and gift-reward sprites are
/// grouped here.
/// </summary>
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

/// <summary>
/// Each value is a hyphenated key, and all but SpentSeconds start with "player-". Renaming one
/// changes the key text that callers use.
/// </summary>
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

/// <summary>
/// Holds a single key, for the names of invited friends.
/// </summary>
public static class InviteFriendConst {
    public const string InvitedFriendNames = "invited-names";
}
