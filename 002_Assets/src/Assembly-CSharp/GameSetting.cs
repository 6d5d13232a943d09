/// <summary>
/// Tuning values for a run. The const members are copied into calling code at compile time, so
/// changing one means rebuilding every assembly that uses it. The static fields can be changed at
/// runtime.
/// </summary>
public static class GameSetting
{
	/// <summary>
	/// 關卡長度
	/// </summary>
	public const float LEVEL_LENGTH = 46f;

	/// <summary>
	/// 移動範圍 X 軸限制
	/// </summary>
	public const float X_LIMIT = 9000.0f * 10f;

	/// <summary>
	/// 第一關
	/// </summary>
	public const string StartLevelName = "level_taipei_1_start";
	/// <summary>
	/// 所有物品加成值
	/// </summary>
	public static float HPBonusItemValue = 40f;
	public static float TimeBonusItemValue = 0.4f;
	public static float EXPBonusItemValue = 1f;

	public static float HighSprintSpeedBonus = 2f;
	public static float HighSprintBaseStageDuration = 1f;

	public static float SprintSpeedBonus = 1f;
	public static float SprintBaseTimeDuration = 5f;

    public static float MagnetBaseTimeDuration = 5f;

    public static float EnlargeBaseTimeDuration = 5f;
	public static float TransformBaseTimeDuration = 5f;

	public static float RelayEnergyRate = 0.5f;

	/// <summary>
	/// 碰到一般障礙被扣的血量
	/// </summary>
	public static float ObstacleDamage = 10f;

	/// <summary>
	/// 每秒扣除血量百分比
	/// </summary>
	public static float HPCostPercentagePerSecond = 0.0033f;

	public static float EnemyGroup = 5f;

	public static float DistanceScore = 29f;

	public static uint BuyGiftCost = 100u;

    //背景位移速度比例
    public static float BackGroundMoveSpeedRate = 0.2f;

    /// <summary>
    /// 單局遊戲能獲得的最大 Coin 額度（得到此額度時，就算再吃到 Coing 也不能獲得了）
    /// ＊這個額度不會改變，故無法由外部系統變更。若有需求，和遊戲企劃溝通使是否要改版本。
    /// </summary>
    public static uint GainedCoinLimitPerGame = 27720;

    // StoreData.moneyType
    public enum EnumMoneyType { Jewel = 1, Coin = 2 }
    // 商店的購買群組 (送給伺服器的 group id)
    public enum EnumSkateboardGroup { Skateboard = 1, Longboard = 2, RandomSkateboard = 3 }
    /// <summary>
    /// Treasure group ids start at 4, after the skateboard ids 1–3, so the two groups never share a
    /// value.
    /// </summary>
    public enum EnumTreasureGroup { Small = 4, Medium = 5, Large = 6 }
}
