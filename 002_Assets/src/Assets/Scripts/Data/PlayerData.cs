/*
 * Keeps the player's account state in one private struct and fills it from loosely typed key/value
 * data, where values are plain objects, List<object> or Dictionary<string, object>. Each key is
 * converted into its typed field, and then any listener registered for that key through
 * WatchingValue is called. The current character, relay character, skateboard and three equipped
 * treasure slots are stored in PlayerPrefs rather than in the struct, and are resolved lazily
 * against the owned lists. The constructor must run first, because it creates those lists and the
 * callback table that every SetDataValue call relies on. The class also builds a friend
 * leaderboard ranked by descending score and assembles a profile summary from the same data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LinqExtensions;
using SpeedRunning.Config;

/// <summary>
/// Keys double as the field names in incoming update dictionaries and as the event names passed to
/// WatchingValue; a few (character, relaycharacter, skateboard, treasure1..3) are PlayerPrefs keys
/// instead.
/// </summary>
public class PlayerData
{
    #region define key name
    /// <summary>
    /// 目前遊玩角色
    /// </summary>
    public const string KEY_CURRENTCHARACTER = "character";
    /// <summary>
    /// 接力角色
    /// </summary>
    public const string KEY_RELAYCHARACTER = "relaycharacter";
    /// <summary>
    /// 目前選擇的滑板
    /// </summary>
    public const string KEY_CURRENTSKATEBOARD = "skateboard";
    /// <summary>
    /// 道具(in game)
    /// </summary>
    public const string Key_LOCALITEMUSING = "itemusing";
    /// <summary>
    /// 目前配戴寶物 index 1
    /// </summary>
    public const string KEY_TREASURE1 = "treasure1";
    /// <summary>
    /// 目前配戴寶物 index 2
    /// </summary>
    public const string KEY_TREASURE2 = "treasure2";
    /// <summary>
    /// 目前配戴寶物 index 3
    /// </summary>
    public const string KEY_TREASURE3 = "treasure3";
    /// <summary>
    /// 是否為測試
    /// </summary>
    public const string KEY_ISTEST = "IsTest";
    /// <summary>
    /// guid
    /// </summary>
    public const string KEY_GUID = "Guid";
    /// <summary>
    /// Facebook ID
    /// </summary>
    public const string KEY_FBID = "FbId";
    /// <summary>
    /// Token
    /// </summary>
    public const string KEY_ACCESSTOKEN = "AccessToken";
    /// <summary>
    /// 寶石
    /// </summary>
    public const string KEY_JEWEL = "Jewel";
    /// <summary>
    /// 金幣
    /// </summary>
    public const string KEY_COIN = "GoldCoin";
    /// <summary>
    /// 體力
    /// </summary>
    public const string KEY_AP = "Ap";
    /// <summary>
    /// 體力回復時間
    /// </summary>
    public const string KEY_AP_RECOVER_TIME = "ApFullTime";
    /// <summary>
    /// 經驗值
    /// </summary>
    public const string KEY_EXP = "Exp";
    /// <summary>
    /// 等級
    /// </summary>
    public const string KEY_LV = "Level";
    /// <summary>
    /// 分數
    /// </summary>
    public const string KEY_SCORE = "Score";
    /// <summary>
    /// 更換角色血量加成
    /// </summary>
    public const string KEY_HPBONUSLEVEL = "HpBonusLevel";
    /// <summary>
    /// 更換角色熱氣球加成
    /// </summary>
    public const string KEY_BALOONBONUSLEVEL = "BallonBonusLevel";
    /// <summary>
    /// 更換角色金幣加成
    /// </summary>
    public const string KEY_COINBONUSLEVEL = "CoinBonusLevel";
    /// <summary>
    /// 角色
    /// </summary>
    public const string KEY_CHARACTER = "Characters";
    /// <summary>
    /// 滑板
    /// </summary>
    public const string KEY_SKATEBOARD = "SkateBoards";
    /// <summary>
    /// 道具
    /// </summary>
    public const string KEY_ITEM = "Items";
    /// <summary>
    /// 亂數取得道具
    /// </summary>
    public const string KEY_RANDOMEFFECTITEM = "RandomEffectItems";
    /// <summary>
    /// 寶物
    /// </summary>
    public const string KEY_TREASURE = "Treasures";
    /// <summary>
    /// 每日獎勵領取時間
    /// </summary>
    public const string KEY_DAILYREWARDTIME = "DailyRewardTime";
    /// <summary>
    /// 被邀請的好友名單
    /// </summary>
    public const string KEY_INVITEDFRIENDS = "InvitedFriends";
    /// <summary>
    /// 邀請獎勵
    /// </summary>
    public const string KEY_INVITEREWARD = "InviteReward";
    /// <summary>
    /// 排行榜重置時間
    /// </summary>
    public const string KEY_RANKRESTTIME = "RankRestTime";
    /// <summary>
    /// 好友點數
    /// </summary>
    public const string KEY_GIFTPOINT = "GiftPoint";
    /// <summary>
    /// 郵箱
    /// </summary>
    public const string KEY_MAILBOX = "MailBox";
    /// <summary>
    /// 郵件傳送記錄
    /// </summary>
    public const string KEY_MAILSENDMARK = "MailSendMark";
    /// <summary>
    /// 活動郵件
    /// </summary>
    public const string KEY_ACTIVITYMAIL = "activitymail";
    /// <summary>
    /// 玩家登入時間
    /// </summary>
    public const string KEY_LOGINTIME = "logintime";
    /// <summary>
    /// 可擁有寶物數量上限
    /// </summary>
    public const string KEY_TREASUREBOX_CAPACITY = "TreasureBoxCapacity";
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public const string KEY_TREASUREUSE_SLOT1 = "TreasureUseSlot1";
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public const string KEY_TREASUREUSE_SLOT2 = "TreasureUseSlot2";
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public const string KEY_TREASUREUSE_SLOT3 = "TreasureUseSlot3";
    /// <summary>
    /// 上次使用的角色
    /// </summary>
    public const string KEY_LASTUSECHARACTER = "LastPlayCharacter";
    /// <summary>
    /// 玩家ID
    /// </summary>
    public const string KEY_QUICKID = "QuickId";
    /// <summary>
    /// 第1名次數
    /// </summary>
    public const string KEY_FIRSTRANK = "FirstRank";
    /// <summary>
    /// 第2名次數
    /// </summary>
    public const string KEY_SECONDRANK = "SecondRank";
    /// <summary>
    /// 第3名次數
    /// </summary>
    public const string KEY_THIRDRANK = "ThirdRank";
    /// <summary>
    /// 第4名次數
    /// </summary>
    public const string KEY_FOURTHRANK = "FourthRank";
    /// <summary>
    /// 歷史最高排名
    /// </summary>
    public const string KEY_HISTORYHIGHRANK = "HistoryHighRank";
    /// <summary>
    /// 玩家名稱
    /// </summary>
    public const string KEY_PLAYERNAME = "PlayerName";
    /// <summary>
    /// 看廣告獲得獎勵次數
    /// </summary>
    public const string KEY_ADREWARD = "ADRewardCount";
    /// <summary>
    /// 累積儲值金額
    /// </summary>
    public const string KEY_DEPOSITMONEY = "DepositMoney";
    #endregion

    /// <summary>
    /// Ranks are 1-based; CheckPlayerRank leaves OldRank at 0 when the player has no entry in
    /// RankDataList.
    /// </summary>
    public struct RankCompareStruct
    {
        /// <summary>
        /// 新排名
        /// </summary>
        public uint NewRank;
        /// <summary>
        /// 舊排名
        /// </summary>
        public uint OldRank;
    }

    /// <summary>
    /// Mirror of the account record, one field per KEY_ constant; only SetDataValue and the
    /// constructor write to it, apart from the public ApFullTime setter.
    /// </summary>
    private struct PlayerDataHolder
    {
        public bool IsTest;
        public string Guid;
        public string FbId;
        public string PlayerName;
        public string PlayerAccessToken;
        public uint Jewel;
        public uint GoldCoin;
        public uint GiftPoint;
        public byte Ap;
        public DateTime ApFullTime;
        public uint Exp;
        public byte Level;
        public uint Score;
        public byte HpBonusLevel;
        public byte BallonBonusLevel;
        public byte CoinBonusLevel;
        public byte InviteReward;
        public List<Character> Characters;
        public List<Skateboard> SkateBoards;
        public List<byte> Items;
        public List<Treasure> Treasures;
        public DateTime RankResetTime;
        public List<string> InvitedFriends;
        public Dictionary<string, MailData> MailBox;
        public Dictionary<string, DateTime> MailSendMark;
        public byte TreasureBoxCapacity;
        public byte TreasureUseSlot1;
        public byte TreasureUseSlot2;
        public byte TreasureUseSlot3;
        public ushort LastUseCharacter;
        public string QuickId;
        public uint FirstRank;
        public uint SecondRank;
        public uint ThirdRank;
        public uint FourthRank;
        public uint HistoryHighRank;
        public int ADRewardCount;
        public uint DepositMoney;
    }

    #region 公開服務時 儲存的伺服器資料

    /// <summary>
    /// Held as a struct field rather than a property, so assignments like m_data.Jewel = ... change
    /// the stored copy in place.
    /// </summary>
    private PlayerDataHolder m_data;
    /// <summary>
    /// 官方郵箱
    /// </summary>
    public List<MailData> NewsMail = new List<MailData>();
    /// <summary>
    /// 排行榜顯示的玩家資料
    /// </summary>
    public List<RankData> RankDataList = new List<RankData>();

    /// <summary>
    /// 某一個好友玩家目前本機端是否可傳送禮物 (紀錄是否有送過體力禮物)
    /// </summary>
    public Dictionary<string, bool> GiftSendMark = new Dictionary<string, bool>();

    public string GUID
    {
        get { return m_data.Guid; }
    }

    public string FBID
    {
        get { return m_data.FbId; }
    }

    public string QuickID
    {
        get { return m_data.QuickId; }
    }

    public string PlayerAccessToken
    {
        get { return m_data.PlayerAccessToken; }
    }
    /// <summary>
    /// 寶石
    /// </summary>
    public uint Jewel
    {
        get { return m_data.Jewel; }
    }
    /// <summary>
    /// 金幣
    /// </summary>
    public uint GoldCoin
    {
        get { return m_data.GoldCoin; }
    }
    /// <summary>
    /// 友情點數
    /// </summary>
    public uint GiftPoint
    {
        get { return m_data.GiftPoint; }
    }
    /// <summary>
    /// 體力
    /// </summary>
    public byte Ap
    {
        get { return m_data.Ap; }
    }

    public DateTime RankResetTime
    {
        get { return m_data.RankResetTime; }
    }
    /// <summary>
    /// 經驗值
    /// </summary>
    public uint Exp
    {
        get { return m_data.Exp; }
    }
    /// <summary>
    /// 等級
    /// </summary>
    public byte Level
    {
        get { return m_data.Level; }
    }
    /// <summary>
    /// 分數
    /// </summary>
    public uint Score
    {
        get { return m_data.Score; }
    }
    /// <summary>
    /// 血量加成值（為開創角色額外加強的屬性）
    /// </summary>
    public byte HpBonusLevel
    {
        get { return m_data.HpBonusLevel; }
    }
    /// <summary>
    /// 熱汽球加成值（為開創角色額外加強的屬性）
    /// </summary>
    public byte BallonBonusLevel
    {
        get { return m_data.BallonBonusLevel; }
    }
    /// <summary>
    /// 金幣加成值（為開創角色額外加強的屬性）
    /// </summary>
    public byte CoinBonusLevel
    {
        get { return m_data.CoinBonusLevel; }
    }
    /// <summary>
    /// 可領取獎勵次數
    /// </summary>
    public byte InviteReward
    {
        get { return m_data.InviteReward; }
    }
    /// <summary>
    /// 下次回復的時間
    /// </summary>
    public DateTime APFullTime
    {
        get { return m_data.ApFullTime; }
        // This is the only direct write into m_data from outside; unlike SetDataValue it does not
        // notify watchers of KEY_AP_RECOVER_TIME.
        set { m_data.ApFullTime = value; }
    }
    /// <summary>
    /// 被邀請的好友名單
    /// </summary>
    public List<string> InvitedFriends
    {
        // Returns the live list; it stays null until a KEY_INVITEDFRIENDS update arrives, since
        // the constructor does not create it.
        get { return m_data.InvitedFriends; }
    }
    /// <summary>
    /// 郵箱
    /// </summary>
    public Dictionary<string, MailData> MailBox
    {
        // Returned by reference, so a later KEY_MAILBOX update clears and refills this same
        // dictionary that callers may be holding.
        get { return m_data.MailBox; }
    }

    /// <summary>
    /// 郵件傳送記錄
    /// </summary>
    public Dictionary<string, DateTime> MailSendMark
    {
        get { return m_data.MailSendMark; }
    }

    /// <summary>
    /// 寶物倉庫容量上限
    /// </summary>
    public byte TreasureBoxCapacity
    {
        get { return m_data.TreasureBoxCapacity; }
    }
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public byte TreasureUseSlot1
    {
        get { return m_data.TreasureUseSlot1; }
    }
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public byte TreasureUseSlot2
    {
        get { return m_data.TreasureUseSlot2; }
    }
    /// <summary>
    /// 角色可用寶物欄位
    /// </summary>
    public byte TreasureUseSlot3
    {
        get { return m_data.TreasureUseSlot3; }
    }

    /// <summary>
    /// 上次使用的角色
    /// </summary>
    public ushort LastUseCharacter
    {
        get { return m_data.LastUseCharacter; }
    }
    /// <summary>
    /// 看廣告獲得獎勵次數
    /// </summary>
    public int ADRewardCount
    {
        get { return m_data.ADRewardCount; }
    }
    /// <summary>
    /// 累積儲值金額
    /// </summary>
    public uint DepositMoney
    {
        get { return m_data.DepositMoney; }
    }
    #endregion

    #region 目前玩家角色

    private Character _currentSelectCharacter;

    /// <summary>
    /// 目前遊玩角色
    /// </summary>
    public Character CurrentSelectCharacter
    {
        get
        {
            // An ID of 0 is treated like "nothing selected", so both a null cache and a default-ID
            // object force a lookup again.
            if (_currentSelectCharacter == null || _currentSelectCharacter.ID == 0)
            {
                // If the stored text fails to parse, TryParse leaves uID at 0, which normally
                // misses and falls through to character 1 and then to the first owned character.
                string id = PlayerPrefs.GetString(KEY_CURRENTCHARACTER, "1");
                ushort uID;
                ushort.TryParse(id, out uID);
                // Resolution order: the id saved in PlayerPrefs, then id 1, then the first owned
                // character. The getter returns null only when the player owns no characters.
                _currentSelectCharacter = GetCharacter(uID) ?? GetCharacter(1);
                if (_currentSelectCharacter == null && m_data.Characters.Count > 0)
                {
                    _currentSelectCharacter = m_data.Characters[0];
                }
            }
            return _currentSelectCharacter;
        }
        private set
        {
            _currentSelectCharacter = value;
            if (_currentSelectCharacter != null)
            {
                // A character cannot be both the main and the relay character, so choosing the
                // current relay character as main moves the relay to another owned one.
                if (_currentSelectCharacter == CurrentRelayCharacter)
                {
                    ResetRelayCharacter();
                }
                PlayerPrefs.SetString(KEY_CURRENTCHARACTER, _currentSelectCharacter.ID.ToString());
            }
            // Reads back through the getter, so watchers receive the resolved character even when
            // null was assigned and a fallback was picked.
            SendValueChange(KEY_CURRENTCHARACTER, CurrentSelectCharacter);
        }
    }

    public void SelectCharacter(ushort characterId)
    {
        // Ids the player does not own are ignored, leaving the current selection and PlayerPrefs
        // unchanged.
        var character = GetCharacter(characterId);
        if (character == null)
        {
            return;
        }
        CurrentSelectCharacter = character;
        // SetDataValue has no case for KEY_CURRENTCHARACTER, so this only raises a second
        // notification; watchers of that key get the Character object from the setter first, then
        // the raw ushort id.
        SetDataValue(KEY_CURRENTCHARACTER, characterId);
    }

    #endregion

    #region 目前滑板

    private Skateboard _currentSelectSkateboard;

    /// <summary>
    /// 目前滑板
    /// </summary>
    public Skateboard CurrentSelectSkateboard
    {
        get
        {
            // Same lazy fallback as CurrentSelectCharacter: saved id, then id 1, then the first
            // owned skateboard, or null when none are owned.
            if (_currentSelectSkateboard == null || _currentSelectSkateboard.ID == 0)
            {
                string id = PlayerPrefs.GetString(KEY_CURRENTSKATEBOARD, "1");
                ushort uID;
                ushort.TryParse(id, out uID);
                _currentSelectSkateboard = GetSkateboard(uID) ?? GetSkateboard(1);
                if (_currentSelectSkateboard == null && m_data.SkateBoards.Count > 0)
                {
                    _currentSelectSkateboard = m_data.SkateBoards[0];
                }
            }
            return _currentSelectSkateboard;
        }
        private set
        {
            _currentSelectSkateboard = value;
            if (_currentSelectSkateboard != null)
            {
                PlayerPrefs.SetString(KEY_CURRENTSKATEBOARD, _currentSelectSkateboard.ID.ToString());
            }
            SendValueChange(KEY_CURRENTSKATEBOARD, CurrentSelectSkateboard);
        }
    }

    public void SelectSkateboard(ushort skateboardId)
    {
        // Unowned ids are ignored. As with SelectCharacter, watchers of KEY_CURRENTSKATEBOARD are
        // notified twice: first with the Skateboard, then with the id.
        var skateboard = GetSkateboard(skateboardId);
        if (skateboard == null)
        {
            return;
        }
        CurrentSelectSkateboard = skateboard;
        SetDataValue(KEY_CURRENTSKATEBOARD, skateboardId);
    }

    #endregion

    #region 接力角色

    /// <summary>
    /// 接力角色
    /// </summary>
    private Character _currentRelayCharacter;

    public Character CurrentRelayCharacter
    {
        get
        {
            // Only a null cache triggers the lookup here; unlike the main character, a relay
            // object with ID 0 is kept.
            if (_currentRelayCharacter == null)
            {
                // Defaults to id 2 when nothing is saved. If the saved id is not owned,
                // ResetRelayCharacter picks another character, which may leave it null when the
                // player owns one character or none.
                string relayId = PlayerPrefs.GetString(KEY_RELAYCHARACTER, "2");
                ushort uID;
                ushort.TryParse(relayId, out uID);
                _currentRelayCharacter = GetCharacter(uID);
                if (_currentRelayCharacter == null)
                {
                    ResetRelayCharacter();
                }
            }
            return _currentRelayCharacter;
        }
        private set
        {
            _currentRelayCharacter = value;
            if (_currentRelayCharacter != null)
            {
                PlayerPrefs.SetString(KEY_RELAYCHARACTER, _currentRelayCharacter.ID.ToString());
            }
            SendValueChange(KEY_RELAYCHARACTER, CurrentRelayCharacter);
        }
    }

    public void SelectRelayCharacter(ushort characterId)
    {
        // Refuses to make the main character its own relay; an unowned id makes GetCharacter
        // return null, which clears the relay until the getter recomputes it.
        if (CurrentSelectCharacter == null || CurrentSelectCharacter.ID == characterId)
        {
            return;
        }
        CurrentRelayCharacter = GetCharacter(characterId);
    }

    /// <summary>
    /// Scans from the end of the owned list and takes the first character whose ID differs from the
    /// main one. Example: owned [1, 2, 3] with main 3 gives relay 2. Nothing changes when no main
    /// character is cached or no other character exists.
    /// </summary>
    private void ResetRelayCharacter()
    {
        // Uses the backing field rather than the property, so this never triggers the main
        // character's lazy lookup, which itself can call back into this method.
        if (_currentSelectCharacter != null)
        {
            for (int i = m_data.Characters.Count - 1; i >= 0; i--)
            {
                if (m_data.Characters[i].ID != _currentSelectCharacter.ID)
                {
                    CurrentRelayCharacter = m_data.Characters[i];
                    break;
                }
            }
        }
    }

    #endregion

    #region 配戴寶物
    /// <summary>
    /// 取得該index位置的寶物
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public Treasure GetEquipedTreasure(int slotIndex)
    {
        // Slot indexes are 0..2 and map to PlayerPrefs keys treasure1..3. An unset slot reads as
        // id 0, which returns null unless a treasure with ID 0 is owned; any other index returns
        // null.
        switch (slotIndex)
        {
            case 0:
                return GetTreasure((ushort)PlayerPrefs.GetInt(KEY_TREASURE1, 0));
            case 1:
                return GetTreasure((ushort)PlayerPrefs.GetInt(KEY_TREASURE2, 0));
            case 2:
                return GetTreasure((ushort)PlayerPrefs.GetInt(KEY_TREASURE3, 0));
        }
        return null;
    }
    /// <summary>
    /// 取得該插槽寶物ID
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public ushort GetEquipedTreasureID(int slotIndex)
    {
        // Returns the stored id without checking ownership, so it can report an id that
        // GetEquipedTreasure would resolve to null.
        switch (slotIndex)
        {
            case 0:
                return (ushort)PlayerPrefs.GetInt(KEY_TREASURE1, 0);
            case 1:
                return (ushort)PlayerPrefs.GetInt(KEY_TREASURE2, 0);
            case 2:
                return (ushort)PlayerPrefs.GetInt(KEY_TREASURE3, 0);
        }
        return 0;
    }
    /// <summary>
    /// 設定寶物插槽
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <param name="treasureID"></param>
    public void SetEquipedTreasure(int slotIndex, ushort treasureID)
    {
        // Only owned treasures can be equipped; unowned ids and slot indexes outside 0..2 leave
        // PlayerPrefs untouched, so this method has no way to empty a slot.
        if (GetTreasure(treasureID) == null)
        {
            return;
        }
        switch (slotIndex)
        {
            case 0:
                PlayerPrefs.SetInt(KEY_TREASURE1, treasureID);
                break;
            case 1:
                PlayerPrefs.SetInt(KEY_TREASURE2, treasureID);
                break;
            case 2:
                PlayerPrefs.SetInt(KEY_TREASURE3, treasureID);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Expects a List&lt;object&gt; whose entries are Dictionary&lt;string, object&gt; with "Id"
    /// and "Level" values. It returns null for null input or any other type, and skips entries that
    /// are not dictionaries.
    /// </summary>
    public static List<IdLevelData> GetIdLevelDatas(object idLevelDataObjects)
    {
        if (idLevelDataObjects == null)
        {
            return null;
        }
        List<IdLevelData> idLevelDatas = null;
        List<object> data = idLevelDataObjects as List<object>;
        if (data != null)
        {
            idLevelDatas = new List<IdLevelData>(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                Dictionary<string, object> item = data[i] as Dictionary<string, object>;
                if (item != null)
                {
                    // Convert.ToByte throws OverflowException for values above 255 and fails on
                    // missing keys; nothing in this method catches that.
                    idLevelDatas.Add(new IdLevelData()
                    {
                        Id = Convert.ToByte(item["Id"]),
                        Level = Convert.ToByte(item[KEY_LV])
                    });
                }
            }
        }
        return idLevelDatas;
    }
    #region 更新數值

    /// <summary>
    /// Applies keys in the dictionary's enumeration order, so the result depends on that order
    /// wherever one key reads state another key sets, such as KEY_RANDOMEFFECTITEM needing Items
    /// from KEY_ITEM.
    /// </summary>
    public void UpdateData(Dictionary<string, object> newData)
    {
        foreach (var item in newData)
        {
            SetDataValue(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Converts the object into the typed field for that key. Unknown keys change nothing but are
    /// still broadcast by the SendValueChange call at the end, which passes the original
    /// unconverted value.
    /// </summary>
    public void SetDataValue(string key, object value)
    {
        switch (key)
        {
            case KEY_ISTEST:
                // Direct casts here require the value to already be that exact type; the Convert
                // calls elsewhere accept any convertible numeric or string value.
                m_data.IsTest = (bool)value;
                break;
            case KEY_GUID:
                m_data.Guid = (string)value;
                break;
            case KEY_FBID:
                m_data.FbId = (string)value;
                break;
            case KEY_ACCESSTOKEN:
                m_data.PlayerAccessToken = (string)value;
                break;
            case KEY_QUICKID:
                m_data.QuickId = (string)value;
                break;
            case KEY_JEWEL:
                m_data.Jewel = Convert.ToUInt32(value);
                break;
            case KEY_COIN:
                m_data.GoldCoin = Convert.ToUInt32(value);
                break;
            case KEY_GIFTPOINT:
                m_data.GiftPoint = Convert.ToUInt32(value);
                break;
            case KEY_AP:
                // AP is stored in a byte, so values above 255 make Convert.ToByte throw instead of
                // clamping.
                m_data.Ap = Convert.ToByte(value);
                break;
            case KEY_AP_RECOVER_TIME:
                // Non-string or unparsable values make TryParse write DateTime.MinValue into the
                // field, which overwrites the previous time.
                DateTime.TryParse(value as string, out m_data.ApFullTime);
                break;
            case KEY_EXP:
                m_data.Exp = Convert.ToUInt32(value);
                break;
            case KEY_LV:
                m_data.Level = Convert.ToByte(value);
                break;
            case KEY_SCORE:
                m_data.Score = Convert.ToUInt32(value);
                break;
            case KEY_HPBONUSLEVEL:
                m_data.HpBonusLevel = Convert.ToByte(value);
                break;
            case KEY_BALOONBONUSLEVEL:
                m_data.BallonBonusLevel = Convert.ToByte(value);
                break;
            case KEY_COINBONUSLEVEL:
                m_data.CoinBonusLevel = Convert.ToByte(value);
                break;
            case KEY_INVITEREWARD:
                m_data.InviteReward = Convert.ToByte(value);
                break;
            case KEY_CHARACTER:
                // A non-list value keeps the existing Characters list, but the reselection steps
                // below still run.
                var chLevelList = GetIdLevelDatas(value);
                if (chLevelList != null)
                {
                    m_data.Characters = new List<Character>(chLevelList.Count);
                    foreach (IdLevelData idLevelData in chLevelList)
                    {
                        Character data = new Character(idLevelData.Id, idLevelData.Level);
                        data.UsedCount = idLevelData.UseCount;
                        // A character is kept only if the constructed object reports the same ID
                        // it was built with, so ids that the Character constructor does not accept
                        // are dropped.
                        if (data.ID == idLevelData.Id)
                        {
                            m_data.Characters.Add(data);
                        }
                    }
                }
                // The cached selection still points at an object from the previous list;
                // reselecting by ID rebinds it to the fresh instance. If the id is no longer
                // owned, SelectCharacter ignores it and the old object stays cached.
                if (CurrentSelectCharacter != null)
                {
                    SelectCharacter(CurrentSelectCharacter.ID);
                }
                if (CurrentRelayCharacter != null)
                {
                    // Keeps the relay only when it differs from the main character; otherwise it
                    // is reassigned by the backward scan in ResetRelayCharacter.
                    if (CurrentSelectCharacter.ID != CurrentRelayCharacter.ID)
                    {
                        SelectRelayCharacter(CurrentRelayCharacter.ID);
                    }
                    else
                    {
                        ResetRelayCharacter();
                    }
                }
                break;
            case KEY_SKATEBOARD:
                var skBlevelList = GetIdLevelDatas(value);
                if (skBlevelList != null)
                {
                    m_data.SkateBoards = new List<Skateboard>(skBlevelList.Count);
                    foreach (IdLevelData idLevelData in skBlevelList)
                    {
                        Skateboard data = new Skateboard(idLevelData.Id, idLevelData.Level);
                        data.UsedCount = idLevelData.UseCount;
                        if (data.ID == idLevelData.Id)
                        {
                            m_data.SkateBoards.Add(data);
                        }
                    }
                }
                // Rebinds the selection to the matching object in the rebuilt list, for the same
                // reason as the character case above.
                if (CurrentSelectSkateboard != null)
                {
                    SelectSkateboard(CurrentSelectSkateboard.ID);
                }
                break;
            case KEY_ITEM:
                var iLevelList = GetIdLevelDatas(value);
                if (iLevelList != null)
                {
                    // Items is a fixed table of 6 counts indexed by item id, created zero-filled
                    // on first use. Each entry's Level field carries the amount, and ids 6 and
                    // above are ignored.
                    if (m_data.Items == null)
                    {
                        m_data.Items = new List<byte>(6);
                        m_data.Items.AddRange(new byte[6]);
                    }
                    for (int i = 0; i < iLevelList.Count; i++)
                    {
                        if (iLevelList[i].Id >= 0 && iLevelList[i].Id < m_data.Items.Count)
                        {
                            m_data.Items[iLevelList[i].Id] = iLevelList[i].Level;
                        }
                    }
                }
                break;
            case KEY_RANDOMEFFECTITEM:
                // The randomly obtained item's count lives in slot 5 of the Items table; if
                // KEY_ITEM has not created the table yet, this value is dropped.
                if (m_data.Items != null && m_data.Items.Count >= 6)
                {
                    m_data.Items[5] = Convert.ToByte(value);
                }
                break;
            case KEY_TREASURE:
                var tsLevelList = GetIdLevelDatas(value);
                if (tsLevelList != null)
                {
                    // Unlike characters and skateboards, treasures are added without an ID match
                    // check.
                    m_data.Treasures = new List<Treasure>(tsLevelList.Count);
                    foreach (IdLevelData idLevelData in tsLevelList)
                    {
                        Treasure data = new Treasure(idLevelData.Id, idLevelData.Level);
                        data.UsedCount = idLevelData.UseCount;
                        m_data.Treasures.Add(data);
                    }
                }
                break;
            case KEY_RANKRESTTIME:
                DateTime.TryParse(value as string, out m_data.RankResetTime);
                break;
            case KEY_INVITEDFRIENDS:
                // The new list replaces the old one after clearing it, so any caller still holding
                // the previous list sees it emptied.
                List<object> invitedFriend = value as List<object>;
                List<string> invitedList = new List<string>();
                for (int i = 0; i < invitedFriend.Count; i++)
                {
                    invitedList.Add(invitedFriend[i].ToString());
                }
                if (m_data.InvitedFriends != null)
                {
                    m_data.InvitedFriends.Clear();
                }
                m_data.InvitedFriends = invitedList;
                break;
            case KEY_MAILBOX:
                // The existing dictionary is cleared rather than replaced, so references taken
                // from MailBox stay valid. A non-list value leaves the mailbox empty.
                if (m_data.MailBox != null)
                {
                    m_data.MailBox.Clear();
                }
                else
                {
                    m_data.MailBox = new Dictionary<string, MailData>();
                }
                List<object> mailData = value as List<object>;
                if (mailData == null)
                {
                    break;
                }
                foreach (object item in mailData)
                {
                    if (item is Dictionary<string, object>)
                    {
                        MailData oneMailData = DataUtility.CreateObject<MailData>(item as Dictionary<string, object>);
                        // Mails are keyed by sender_fbid.
                        m_data.MailBox.Add(oneMailData.sender_fbid, oneMailData);
                    }
                }
                break;
            case KEY_MAILSENDMARK:
                // Always starts from a new dictionary, so a null or non-dictionary value leaves
                // MailSendMark empty rather than keeping old marks.
                m_data.MailSendMark = new Dictionary<string, DateTime>();
                Dictionary<string, object> sendMark = value as Dictionary<string, object>;
                if (sendMark == null)
                {
                    break;
                }
                foreach (KeyValuePair<string, object> sendMarkPair in value as Dictionary<string, object>)
                {
                    if (!m_data.MailSendMark.ContainsKey(sendMarkPair.Key))
                    {
                        // Each value is converted with Convert.ChangeType, so it must already be a
                        // DateTime or a string that DateTime parsing accepts.
                        m_data.MailSendMark.Add(sendMarkPair.Key, (DateTime)Convert.ChangeType(sendMarkPair.Value, typeof(DateTime)));
                    }
                }
                break;
            case KEY_TREASUREBOX_CAPACITY:
                m_data.TreasureBoxCapacity = Convert.ToByte(value);
                break;
            case KEY_TREASUREUSE_SLOT1:
                m_data.TreasureUseSlot1 = Convert.ToByte(value);
                break;
            case KEY_TREASUREUSE_SLOT2:
                m_data.TreasureUseSlot2 = Convert.ToByte(value);
                break;
            case KEY_TREASUREUSE_SLOT3:
                m_data.TreasureUseSlot3 = Convert.ToByte(value);
                break;
            case KEY_LASTUSECHARACTER:
                m_data.LastUseCharacter = Convert.ToUInt16(value);
                break;
            case KEY_FIRSTRANK:
                m_data.FirstRank = Convert.ToUInt32(value);
                break;
            case KEY_SECONDRANK:
                m_data.SecondRank = Convert.ToUInt32(value);
                break;
            case KEY_THIRDRANK:
                m_data.ThirdRank = Convert.ToUInt32(value);
                break;
            case KEY_FOURTHRANK:
                m_data.FourthRank = Convert.ToUInt32(value);
                break;
            case KEY_HISTORYHIGHRANK:
                m_data.HistoryHighRank = Convert.ToUInt32(value);
                break;
            case KEY_PLAYERNAME:
                m_data.PlayerName = (string)value;
                break;
            case KEY_ADREWARD:
                m_data.ADRewardCount = Convert.ToInt32(value);
                break;
            case KEY_DEPOSITMONEY:
                m_data.DepositMoney = Convert.ToUInt32(value);
                break;
        }
        SendValueChange(key, value);
    }

    /// <summary>
    /// Looks up the multicast delegate registered for the key and calls it with the value. Any
    /// exception from the lookup or from a listener is caught and logged here, so one failing
    /// listener does not stop SetDataValue.
    /// </summary>
    private void SendValueChange(string key, object value)
    {
        string log = string.Empty;
        try
        {
            Action<object> action = null;
            if (valueChangeCallBack == null)
            {
                log = "valueChangeCallBack is null!!!!!!";
                Debug.LogError(log);
            }
            // Keys with no registered listener, or whose listeners were all removed, are skipped
            // silently.
            if (valueChangeCallBack.TryGetValue(key, out action) && action != null)
            {
                action = HelpTools.GetNonNullAction(action) as Action<object>;
                if (action != null)
                {
                    action(value);
                }
            }
        }
        catch (Exception)
        {
            // The catch does not log the exception itself, only which of key or value was null.
            if (key == null)
            {
                log = "key is null!!!!!!";
                Debug.LogError(log);
            }
            if (value == null)
            {
                log = "value is null!!!!!!";
                Debug.LogError(log);
            }
            UnitySingleton<DebugManager>.Instance.LogError("error: " + log);
        }
    }
    #endregion
    /// <summary>
    /// 取得某項資料
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object GetValue(string key)
    {
        // Keys not listed below, such as names, mail data and rank counters, return null, as do
        // unknown keys. Value fields come back boxed, while the list fields are returned by
        // reference.
        object result = null;
        if (key == KEY_ISTEST)
        {
            result = m_data.IsTest;
        }
        else if (key == KEY_GUID)
        {
            result = m_data.Guid;
        }
        else if (key == KEY_FBID)
        {
            result = m_data.FbId;
        }
        else if (key == KEY_ACCESSTOKEN)
        {
            result = m_data.PlayerAccessToken;
        }
        else if (key == KEY_QUICKID)
        {
            result = m_data.QuickId;
        }
        else if (key == KEY_JEWEL)
        {
            result = m_data.Jewel;
        }
        else if (key == KEY_COIN)
        {
            result = m_data.GoldCoin;
        }
        else if (key == KEY_AP)
        {
            result = m_data.Ap;
        }
        else if (key == KEY_AP_RECOVER_TIME)
        {
            result = m_data.ApFullTime;
        }
        else if (key == KEY_EXP)
        {
            result = m_data.Exp;
        }
        else if (key == KEY_LV)
        {
            result = m_data.Level;
        }
        else if (key == KEY_SCORE)
        {
            result = m_data.Score;
        }
        else if (key == KEY_HPBONUSLEVEL)
        {
            result = m_data.HpBonusLevel;
        }
        else if (key == KEY_BALOONBONUSLEVEL)
        {
            result = m_data.BallonBonusLevel;
        }
        else if (key == KEY_COINBONUSLEVEL)
        {
            result = m_data.CoinBonusLevel;
        }
        else if (key == KEY_INVITEREWARD)
        {
            result = m_data.InviteReward;
        }
        else if (key == KEY_CHARACTER)
        {
            result = m_data.Characters;
        }
        else if (key == KEY_SKATEBOARD)
        {
            result = m_data.SkateBoards;
        }
        else if (key == KEY_ITEM)
        {
            result = m_data.Items;
        }
        else if (key == KEY_TREASURE)
        {
            result = m_data.Treasures;
        }
        else if (key == KEY_RANKRESTTIME)
        {
            result = m_data.RankResetTime;
        }
        else if (key == KEY_GIFTPOINT)
        {
            result = m_data.GiftPoint;
        }
        else if (key == KEY_LASTUSECHARACTER)
        {
            result = m_data.LastUseCharacter;
        }
        else if (key == KEY_DEPOSITMONEY)
        {
            result = m_data.DepositMoney;
        }

        return result;
    }

    /// <summary>
    /// One multicast delegate per key, filled by WatchingValue and fired by SendValueChange. The
    /// constructor creates it, and it must exist before any SetDataValue call.
    /// </summary>
    private Dictionary<string, Action<object>> valueChangeCallBack;

    public void WatchingValue(string key, Action<object> callBack)
    {
        Action<object> action;
        if (valueChangeCallBack.TryGetValue(key, out action))
        {
            // Removing the callback before adding it means registering the same delegate twice
            // still leaves a single subscription.
            action = HelpTools.GetNonNullAction(action) as Action<object>;
            action -= callBack;
            action += callBack;
            valueChangeCallBack[key] = action;
        }
        else
        {
            valueChangeCallBack.Add(key, callBack);
        }
    }

    public void StopWatchingValue(string key, Action<object> callBack)
    {
        if (valueChangeCallBack.ContainsKey(key))
        {
            // Removing the last listener leaves the key mapped to null, which SendValueChange
            // treats as having no listener.
            valueChangeCallBack[key] -= callBack;
        }
    }

    public PlayerData()
    {
        // Starting values used before any update arrives. Items, InvitedFriends and the identity
        // strings stay null until their keys are set.
        m_data = new PlayerDataHolder();

        //新玩家預設擁有角色與滑板
        m_data.Characters = new List<Character>();

        m_data.SkateBoards = new List<Skateboard>();

        m_data.Treasures = new List<Treasure>();

        // Must be created before anything can call SetDataValue or WatchingValue, both of which
        // use the table without a null check.
        valueChangeCallBack = new Dictionary<string, Action<object>>();
        m_data.Exp = 2000;
        m_data.Level = 2;

        m_data.Jewel = 50;
        m_data.GoldCoin = 1000;
        m_data.Ap = 4;
        // The rank reset defaults to four days after construction, and the AP timer to three
        // minutes after construction.
        m_data.RankResetTime = DateTime.Now + new TimeSpan(4, 0, 0, 0, 0);
        m_data.ApFullTime = DateTime.Now + new TimeSpan(0, 3, 0);

        m_data.MailBox = new Dictionary<string, MailData>();
        m_data.MailSendMark = new Dictionary<string, DateTime>();

        IniTestRankData();
    }

    private void IniTestRankData()
    {
    }

    /// <summary>
    /// 進入遊戲後讀入好友的資料
    /// </summary>
    /// <param name="friendScore"></param>
    public void InitRankData(Dictionary<string, object> friendScore)
    {
        // Each friendScore value must be a dictionary holding "score", "lastusecharacter" and
        // "fguid". Names and image URLs come from FBManager by the friend key.
        RankDataList.Clear();
        foreach (KeyValuePair<string, object> friend in friendScore)
        {
            string name = UnitySingleton<FBManager>.Instance.GetFriendName(friend.Key);
            string imgUrl = UnitySingleton<FBManager>.Instance.GetFriendImgUrl(friend.Key);
            Dictionary<string, object> friendData = friend.Value as Dictionary<string, object>;
            uint score = Convert.ToUInt32(friendData["score"]);
            ushort useCharacter = Convert.ToUInt16(friendData["lastusecharacter"]);
            string guID = friendData["fguid"].ToString();
            RankDataList.Add(new RankData(guID, name, score, imgUrl, friend.Key, useCharacter, true));
        }
        // Sorts by descending score, then numbers ranks 1..n. Example: scores 900, 500 and 300 get
        // ranks 1, 2 and 3. Equal scores still get consecutive, distinct ranks.
        RankDataList.Sort((r, r2) => { return r2.Score.CompareTo(r.Score); });
        for (uint i = 0; i < RankDataList.Count; i++)
        {
            RankDataList[(int)i].Rank = i + 1;
        }
    }

    public void UpdateMyRank()
    {
        // The player's own row is found by Facebook user id. If it is missing, a row is added with
        // "self" in the image URL position and the GameManager's score and last used character.
        RankData myData = RankDataList.Find(data => data.Fbid == UnitySingleton<FBManager>.Instance.UserID);
        if (myData == null)
        {
            RankDataList.Add(new RankData(GUID, UnitySingleton<FBManager>.Instance.Username,
                UnitySingleton<GameManager>.Instance.Score, "self", UnitySingleton<FBManager>.Instance.UserID, UnitySingleton<GameManager>.Instance.LastUseCharacter, true));
        }
        else
        {
            myData.Score = UnitySingleton<GameManager>.Instance.Score;
        }

        // Re-sorting and renumbering is needed because the updated score can move the player's
        // row.
        RankDataList.Sort((r, r2) => { return r2.Score.CompareTo(r.Score); });
        for (uint i = 0; i < RankDataList.Count; i++)
        {
            RankDataList[(int)i].Rank = i + 1;
        }
    }

    /// <summary>
    /// OldRank is read from the stored Rank values, which may be stale until UpdateMyRank or
    /// InitRankData renumbers them; this method re-sorts but does not renumber.
    /// </summary>
    public RankCompareStruct CheckPlayerRank(uint newScore)
    {
        RankDataList.Sort((r, r2) => { return r2.Score.CompareTo(r.Score); });
        uint newRank = 0;
        uint oldRank = 0;
        var res = RankDataList.Find(data => data.Fbid == UnitySingleton<FBManager>.Instance.UserID);
        if (res != null)
        {
            oldRank = res.Rank;
        }
        // NewRank is the position of the first row the new score ties or beats. Example: scores
        // [900, 500, 300] with newScore 600 gives rank 2. With newScore 100, nothing matches and
        // the rank becomes Count, 3. An empty list yields 0.
        for (uint i = 0; i < RankDataList.Count; i++)
        {
            if (newScore >= RankDataList[(int)i].Score)
            {
                newRank = i + 1;
                break;
            }
        }
        if (newRank == 0)
        {
            newRank = (uint)RankDataList.Count;
        }
        return new RankCompareStruct() { NewRank = newRank, OldRank = oldRank };
    }

    #region 取得紀錄

    public Character GetCharacter(ushort characterId)
    {
        // Returns null when the id is not owned; callers such as the selection properties depend
        // on that null to fall back.
        return m_data.Characters.LinqFirstOrDefault(character => character.ID == characterId);
    }

    public Skateboard GetSkateboard(ushort skateboardId)
    {
        return m_data.SkateBoards.LinqFirstOrDefault(skateboard => skateboard.ID == skateboardId);
    }

    public Treasure GetTreasure(ushort treasureId)
    {
        return m_data.Treasures.LinqFirstOrDefault(treasure => treasure.ID == treasureId);
    }

    #endregion 取得紀錄

    #region 統計

    public int FriendCount
    {
        get { return 0; }
    }

    public int CharacterCount
    {
        get { return m_data.Characters.Count; }
    }

    public int SkateboardCount
    {
        get { return m_data.SkateBoards.Count; }
    }

    public int TreasureCount
    {
        get { return m_data.Treasures.Count; }
    }

    public int FullCharacterCount
    {
        // A character counts as full only when its level equals the configured maximum.
        get { return m_data.Characters.LinqCount(character => character.Level == GameConfig.MaxCharacterLevel); }
    }

    public int FullSkateboardCount
    {
        get { return m_data.SkateBoards.LinqCount(skateboard => skateboard.Level == GameConfig.MaxSkateBoardLevel); }
    }

    public int FullTreasureCount
    {
        get { return m_data.Treasures.LinqCount(treasure => treasure.Level == GameConfig.MaxTreasureLevel); }
    }

    #endregion 統計
    ushort[] _orderStoreItems = new ushort[4];
    /// <summary>
    /// Exposes the underlying 4-element array itself, so callers write into this instance's storage
    /// directly.
    /// </summary>
    public ushort[] OrderStoreItems { get { return _orderStoreItems; } }


    public ushort GetItemAmount(int index)
    {
        // Returns 0 for any out-of-range index, and for every index before KEY_ITEM has created
        // the table.
        if (m_data.Items != null && index >= 0 && index < m_data.Items.Count)
        {
            return m_data.Items[index];
        }
        return 0;
    }

    public UserInfoData GetUserInfo()
    {
        UserInfoData data = new UserInfoData();
        data.GUID = GUID;
        data.FBID = FBID;
        data.FBName = m_data.PlayerName;
        data.AccountLevel = Level;
        data.QuickID = QuickID;

        // The current rank comes from GameManager.MyRankAndScore, not from RankDataList.
        uint rank = Convert.ToUInt32(UnitySingleton<GameManager>.Instance.MyRankAndScore["rank"]);
        data.Rank = rank;
        data.FirstRankCount = m_data.FirstRank;
        data.SecondRankCount = m_data.SecondRank;
        data.ThirdRankCount = m_data.ThirdRank;
        data.FourthRankCount = m_data.FourthRank;
        // A stored best rank of 0 means none has been recorded yet. Otherwise the lower number
        // wins: stored 5 and current 3 give 3.
        if (m_data.HistoryHighRank == 0)
        {
            data.HistoryHighRank = rank;
        }
        else
        {
            data.HistoryHighRank = Math.Min(rank, m_data.HistoryHighRank);
        }

        var characterUseOrder = m_data.Characters.LinqOrderByDescending(ilData => ilData.UsedCount);
        // Picks the character with the highest UsedCount; ElementAt(0) needs at least one owned
        // character.
        data.MostCommonUsed_CharacterID = characterUseOrder.ElementAt(0).ID;

        var skateboardOrder = m_data.SkateBoards.LinqOrderByDescending(ilData => ilData.UsedCount);
        data.MostCommonUsed_SkateBoardID = skateboardOrder.ElementAt(0).ID;

        var treasureOrder = m_data.Treasures.LinqOrderByDescending(ilData => ilData.UsedCount);
        for (int i = 0; i < 3; i++)
        {
            ushort id = 0;
            // Fills up to three treasure slots in descending UsedCount order. Slots beyond the
            // owned count, or whose treasure was never used, get id 0. Example: counts 4, 0 and 2
            // give ids for 4 and 2, then 0.
            if (treasureOrder.Count() > i && treasureOrder.ElementAt(i).UsedCount > 0)
            {
                id = treasureOrder.ElementAt(i).ID;
            }
            switch (i)
            {
                case 0:
                    data.MostCommonUsed_TreasureID_1 = id;
                    break;
                case 1:
                    data.MostCommonUsed_TreasureID_2 = id;
                    break;
                case 2:
                    data.MostCommonUsed_TreasureID_3 = id;
                    break;
            }
        }
        return data;
    }

    public void RefreshData()
    {
        // Asks each owned character, skateboard and treasure to refresh its own derived data; the
        // lists themselves are not changed here.
        foreach (Character ch in m_data.Characters)
        { ch.RefreshData(); }
        foreach (Skateboard skateboard in m_data.SkateBoards)
        { skateboard.RefreshData(); }
        foreach (Treasure treasure in m_data.Treasures)
        { treasure.RefreshData(); }
    }
}
