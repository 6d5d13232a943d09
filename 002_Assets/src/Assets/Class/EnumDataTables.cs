/*
 * Each table kind is listed with an EnumClassValue attribute that pairs a data type with a
 * table-name string. Members after Null take implicit values that count up from zero, so inserting
 * a member in the middle shifts the number of every later member.
 */
using UnityEngine;

/// <summary>
/// 資料表類型
/// </summary>
public enum EnumDataTables {
    /// <summary>
    /// Null pairs no type with the string "null" and holds zero, so a default field value lands
    /// here.
    /// </summary>
    [EnumClassValue(null, "null")]
    Null = 0,

    [EnumClassValue(typeof(StringData), "String_C")]
    String,

    [EnumClassValue(typeof(CharacterData), "Human_C")]
    Character,

    [EnumClassValue(typeof(FormulaData), "Formula_C")]
    Formula,

    [EnumClassValue(typeof(AbilityData), "AbilityLv_C")]
    Ability,

    [EnumClassValue(typeof(LVData), "LV_C")]
    LV,

    [EnumClassValue(typeof(SkateboardData), "Skateboard_C")]
    Skateboard,

    [EnumClassValue(typeof(SkillData), "Skill_C")]
    Skill,

    [EnumClassValue(typeof(StrengthenData), "Strong_C")]
    Strengthen,

    [EnumClassValue(typeof(TreasureData), "Treasure_C")]
    Treasure,

    [EnumClassValue(typeof(StoreData), "Store_C")]
    Store,

    [EnumClassValue(typeof(FriendGiftData), "FriendGift_C")]
    FriendGift,

    [EnumClassValue(typeof(MobData), "Mob_C")]
    Mob,

    [EnumClassValue(typeof(MobDebut), "MobDebut_C")]
    MobDebut,

    [EnumClassValue(typeof(UnlockData), "Unlock_C")]
    Unlock,

    [EnumClassValue(typeof(SceneDebutData), "SceneDebut_C")]
    SceneDebut,

    [EnumClassValue(typeof(ObstacleDebutData), "ObstacleDebut_C")]
    ObstacleDebut,

    /// <summary>
    /// The member name LinkUrl differs from both its type, LinkData, and its table string, Link_C.
    /// </summary>
    [EnumClassValue(typeof(LinkData), "Link_C")]
    LinkUrl,

    [EnumClassValue(typeof(RandomBoxData), "Random_Box_C")]
    RandomBox,

    [EnumClassValue(typeof(ConstantData), "Constant_C")]
    Constant,

    /// <summary>
    /// The member name AISettingData differs from its type, AIData.
    /// </summary>
    [EnumClassValue(typeof(AIData), "AI_C")]
    AISettingData,

    [EnumClassValue(typeof(RewardData), "reward_C")]
    RewardData,
}
