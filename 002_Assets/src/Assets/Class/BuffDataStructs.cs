using UnityEngine;

/// <summary>
/// Members take implicit sequential values, so inserting or reordering one renumbers every later
/// member. The byte base caps values at 255.
/// </summary>
public enum BuffEffectTypes : byte {
    None,
    //玩家獲得
    ExtraExp, //經驗值 分母參數(公式取得的EXP * 除法。例如30% 0.3)
    RegenHP, //補體力 數值(獲得的體力)
    ExtraCoin, //掉落金幣 比率(100% =1)//魔力
    ExtraScore, //掉落分數 比率(99% =0.99)//魔力
    ItemTimeBonus, //道具強化時間 秒數(秒數3 等於3秒)

    //技能相關
    SpeedBonus, //技能加速 封包內次數分母參數 (1 * 0.7 = 0.7)
    SpecificSkillChargeBonus,
    SpecificSkillEffctTimeBonus,
    SpecificSkillActTimeBonus,
    SpecificSkillRadiusBonus, //技能狀態 比率(100% =1)

    //防禦相關
    DamageReduce, //減低受到傷害 比率(100% =1)
    DamageDodge, //閃避傷害 比率(100% =1)
    ReviveTimes, //重生次數 百分比(50% 0.5)
    ReviveHP, //重生體力 數值

    //道具魔力相關
    CoinBonus, //金幣獲得量 倍率(100% =1)
    ScoreBonus, //分數獲得量 倍率(100% =1)
    RegenBonus, //體力獲得量 倍率(100% =1)

    //特殊效果
    CreateCoinObj, //生成金幣道具
    CreateScoreObj, //生成分數道具
    CreateRegenObj, //生成體力道具
    CreateSpecificObj, //生成特殊道具(暫時沒有)

    ReduceHPCost, //體力消費減低 分母參數(除法。例如30% 0.3)
    EXPBonus, //道具經驗值增幅 倍率(100% =1) [廢棄,所有經驗增幅目前已經是這個數值]

    //主角魔力

    TriggerHighSprint, //觸發型 高速移動  1.兌現距離(秒數) 2.移動速度
    TriggerEnlarge, //觸發型 巨大化  兌現距離
    TriggerTransform, //觸發型 寵物跟隨  兌現距離
    TriggerSprint, //觸發型 加速移動  1.兌現距離(秒數) 2.移動速度
    DestroyObstacle, //衝撞能力

    AttributeBonus, //主要屬性加成
    CharaEleBonus, //人的屬性加成
    PetEleBonus, //寵物屬性加成

    //正面魔力
    Enlarge, //放大
    Magnet, //磁鐵 右邊數來第一個參數 移動距離 第二個 乘數
    Sprint, //加速
    /// <summary>
    /// Pinned at 36 while Sprint is 34, so 35 is unused and Shield onward count from 37. Two new
    /// members added before this line would make the second one 36, and C# accepts duplicate enum
    /// values without error.
    /// </summary>
    SpecileBackground = 36, //特殊背景
    Shield, //護盾
            //負面效果

    //不消除
    Slow, //減速 目前沒有呈現
    ControlConfusion, //操作錯亂
    Dizzy, //暈眩
    Paralysis, //麻痺
    Confusion, //迷惑
    Explosion, //爆炸
    TimeBomb, //時間炸彈
    CastSkill, //減技能冷卻
    ObstacleInvincible, //障礙物無敵

    MaxHPIncreaseRate, //HP最大值增幅率
    RegHPPercentage, //HP恢復率增幅率
    TriggerMagnet, //觸發式磁鐵
    HighSprint, //高速移動
    MinMagnet, //範圍式磁鐵
    Transform, //寵物跟隨
    CreateFollowSkillObject, //生成跟隨大招道具
    EncounterShiftBuff, //遇敵率外掛
    EncounterCloneBuff, //分身率外掛
    CommonHPCost, //HPCostBuff 一般

    TimeBombExplosion, //炸彈障礙物
    AreaDamageRange, //範圍傷害 參數2:爆炸半徑
}

/// <summary>
/// Values are implicit from Instance = 0, so any insertion shifts every later trigger type.
/// </summary>
public enum BuffTriggerTypes : byte
{
    Instance,
    TriggerSprint,//觸發加速
    TriggerEnlarge,//觸發變大

    TriggerDoubleJump,
    TriggerTransform,//效果同magnent
    TriggerMegnet,//觸發強制磁鐵
    TriggerJump,//玩家被浮游獸彈跳時，有BUFF BaseJump不在判斷跳到一半按跳鈕繼續跳
    TriggerSlide,//玩家滑壘
    TriggerRelay,

    TriggerAny,

    Sprint,//正在加速中
    Enlarge,//變大狀態
    DoubleJump,//2段跳狀態
    Transform,//  TransformBuff  寵物跟隨狀態
    Megnet,//正在吸收中(磁鐵狀態)                                                                                                                                                                                                                                                                                                                                                                                                                                                    
    Slide,//滑壘狀態
    Relay,//接力中

    HitObstacle,//撞到障礙物
    //「專用道具」
    // 魔力記錄

    UsingSkateBoard,
    UsingTreasure
}

public enum EffectTargetTypes : byte
{
    /// <summary>
    /// All is 255, the byte maximum, not Self | Other (which is 1). The enum has no [Flags].
    /// </summary>
    All = 0xFF,
    Self = 0x00,
    Other = 0x01
}

/// <summary>
/// Default (0) is separate from None (1), so a zero-initialized condition reads as undefined rather
/// than as "no condition".
/// </summary>
public enum HumanConditionType : ushort {
    Default = 0, // 未定義的條件
    None = 1, // 沒條件
    Score = 2, // 通過分數 1:number
    FriendNum = 3, // 朋友人數 1:number
    Level = 4, // 等級門檻 1:number
    HpLv = 5, // hp 等級門檻 1:number
    BallonLv = 6, // ballony 等級門檻 1:number
    CoinLv = 7, // 金幣數等級門檻 1:number
    CharacterNum = 8, // 人物卡張數 1:number
    SkateboardNum = 9, // 滑板卡張數 1:number
    TreasureNum = 10, // 道具卡張數 1:number
    FullCharacterNum = 11, // 滿組升x星人物卡張數 1:number
    FullSkateboardNum = 12, // 滿組升x星滑板卡張數 1:number
    FullTreasureNum = 13, // 滿組升x星道具卡張數 1:number
}

// 程式內部加的 buff，沿用 BuffEffectTypes 的效果
public enum CustomBuff : uint {
    /// <summary>
    /// These values copy BuffEffectTypes, so EnragedRevive is 13 and RevivePlayer is 14.
    /// Renumbering BuffEffectTypes changes them too.
    /// </summary>
    EnragedRevive = (uint)BuffEffectTypes.ReviveTimes, // 無限重生
    RevivePlayer = (uint)BuffEffectTypes.ReviveHP, // 重生體力
}
