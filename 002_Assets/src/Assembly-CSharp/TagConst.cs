/*
 * Collects string keys for shop groups and shop items, plus three object tags. It also gathers
 * each family of keys into lists in suffix order, so a caller can turn a list position into a key.
 */
using System.Collections.Generic;

public static class TagConst
{
    /// <summary>
    /// Each skateboard group key ends in its group number, from 1 to 3.
    /// </summary>
    public const string SkateboardShopGroup1    = "group1";
    public const string SkateboardShopGroup2    = "group2";
    public const string SkateboardShopGroup3    = "group3";

    public const string JewelShopItem1          = "jewelitem1";
    public const string JewelShopItem2          = "jewelitem2";
    public const string JewelShopItem3          = "jewelitem3";
    public const string JewelShopItem4          = "jewelitem4";
    public const string JewelShopItem5          = "jewelitem5";


    public const string CoinShopItem1           = "coinitem1";
    public const string CoinShopItem2           = "coinitem2";
    public const string CoinShopItem3           = "coinitem3";
    public const string CoinShopItem4           = "coinitem4";
    public const string CoinShopItem5           = "coinitem5";


    public const string HeartShopItem1          = "apitem1";
    public const string HeartShopItem2          = "apitem2";
    public const string HeartShopItem3          = "apitem3";
    public const string HeartShopItem4          = "apitem4";
    public const string HeartShopItem5          = "apitem5";

	/// <summary>
	/// These hold the same strings as SkateboardShopGroup1–3, so a raw group string alone cannot
	/// tell the two shops apart.
	/// </summary>
	public const string TreasureShopGroup1		= "group1";
	public const string TreasureShopGroup2		= "group2";
	public const string TreasureShopGroup3		= "group3";

    /// <summary>
    /// Tag values must match tag names defined in the Unity project, or tag checks against them
    /// will not match any object.
    /// </summary>
    public const string Obstacle = "Obstacle";
    public const string BlockObstacle = "BlockObstacle";

    public const string Collectable = "Collectable";

    /// <summary>
    /// Position 0 holds "group1", so position n maps to group n+1. readonly fixes only the
    /// reference, and the list contents can still be changed at runtime.
    /// </summary>
    public static readonly List<string> SkateboardShopGroups = new List<string>() {
        SkateboardShopGroup1,
        SkateboardShopGroup2,
        SkateboardShopGroup3
    };

    /// <summary>
    /// Each item list holds five keys in ascending suffix order, so index 0 through 4 maps to item
    /// 1 through 5.
    /// </summary>
    public static readonly List<string> JewelShopItems = new List<string>() {
        JewelShopItem1,
        JewelShopItem2,
        JewelShopItem3,
        JewelShopItem4,
        JewelShopItem5
    };

    public static readonly List<string> CoinShopItems = new List<string>() {
        CoinShopItem1,
        CoinShopItem2,
        CoinShopItem3,
        CoinShopItem4,
        CoinShopItem5
    };

    public static readonly List<string> HeartShopItems = new List<string>() {
        HeartShopItem1,
        HeartShopItem2,
        HeartShopItem3,
        HeartShopItem4,
        HeartShopItem5
    };

	public static readonly List<string> TreasureShopGroups = new List<string>() {
		TreasureShopGroup1,
		TreasureShopGroup2,
		TreasureShopGroup3
	};
}
