using System;
using UnityEngine;

public static class GLOBALCONST
{
	/// <summary>
	/// 測試帳號 GUID
	/// </summary>
	public const string TestAccountGuid							   = "TEST_ACCOUNT_GUID_PLACEHOLDER";

	/// <summary>
	/// Starts false and is a plain settable static; nothing in this class derives it from
	/// TestAccountGuid.
	/// </summary>
	public static bool IsTestAccount = false;
    /// <summary>
	/// 國家版本號
	/// </summary>
	public const Int32 COUNTRY_VERSION = 4;

	/// <summary>
	/// 大版本號
	/// </summary>
	public const Int32 APPMAIN_VERSION = 33;

	/// <summary>
	/// 小版本號
	/// </summary>
	public const Int32 FIXED_VERSION = 0;

	/// <summary>
	/// 最小修正版號
	/// </summary>
	public const Int32 MODIFIED_VERSION = 0;

	/// <summary>
	/// APP Version
	/// x.xx.xx.xx 國家. 大. 小. 細修版號
	/// </summary>
	public static string APP_VERSION = string.Format("{0}.{1}.{2}.{3}", GLOBALCONST.COUNTRY_VERSION, GLOBALCONST.APPMAIN_VERSION, GLOBALCONST.FIXED_VERSION, GLOBALCONST.MODIFIED_VERSION);

    /// <summary>
    /// Base names of the data tables; most end in "_C", and REWARDDATA keeps a lowercase first
    /// letter. Any code that compares or looks up these names must use them exactly as written
    /// here.
    /// </summary>
    public static class DataTableFileName
	{
            public const string ABILITYDATA = "AbilityLv_C";
			public const string FORMULADATA = "Formula_C";
			public const string CHARACTERDATA = "Human_C";
			public const string LVDATA = "LV_C";
			public const string SKATEBOARDDATA = "Skateboard_C";
            public const string SKILLDATA = "Skill_C";
            public const string STRINGDATA = "String_C";
            public const string STRENGTHENDATA = "Strong_C";
            public const string TREASUREDATA = "Treasure_C";
            public const string STOREDATA = "Store_C";
            public const string FRIENDGIFTDATA = "FriendGift_C";
            public const string NPCDATA = "Mob_C";
            public const string MOBDEBUTDATA = "MobDebut_C";
	        public const string UNLOCKDATA = "Unlock_C";
                        public const string SCENEDEBUTDATA = "SceneDebut_C";
            public const string OBSTACLEDEBUTDATA = "ObstacleDebut_C";
            public const string LINKDATA = "Link_C";
            public const string RANDOMBOXDATA = "Random_Box_C";
            public const string CONSTANTDATA = "Constant_C";
            public const string AIDATA = "AI_C";
            public const string REWARDDATA = "reward_C";
        }
}
