// Stand-in for the SpeedRunning game server's rules (not rebuilt): one in-memory account per login; prices from the game's tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Mail
    {
        public string Sender;
        public int Ap = 1;
        public DateTime Valid;
    }

    public class Account
    {
        public const int MaxAp = 5;
        public static readonly TimeSpan ApInterval = TimeSpan.FromMinutes(8);
        public string Guid, Access, FbId = "", QuickId, Name, PlatformId;
        public long Jewel = 20, GoldCoin = 2000, GiftPoint, Exp, Score, DepositMoney;
        public int Ap = MaxAp, Level = 1, AdRewardCount, TreasureBoxCapacity = 10, LastCharacter = 1;
        public DateTime ApNext, LastLogin;
        public int[] Bonus = new int[3], Slots = { 1, 0, 0 }, Ranks = new int[4], Items = new int[6];
        public SortedDictionary<int, int> Characters = new SortedDictionary<int, int> { { 1, 1 } };
        public SortedDictionary<int, int> SkateBoards = new SortedDictionary<int, int> { { 1, 1 } };
        public SortedDictionary<int, int> Treasures = new SortedDictionary<int, int>();
        public List<Mail> MailBox = new List<Mail>();
        public Dictionary<string, DateTime> SendMark = new Dictionary<string, DateTime>();
        public List<string> InvitedFriends = new List<string>();
        public HashSet<int> DepositGot = new HashSet<int>();

        public DateTime ApFullTime
        {
            get { return Ap >= MaxAp ? DateTime.UtcNow : ApNext + TimeSpan.FromTicks(ApInterval.Ticks * (MaxAp - Ap - 1)); }
        }

        public void Regen(DateTime now)
        {
            while (Ap < MaxAp && ApNext <= now)
            {
                Ap++;
                ApNext += ApInterval;
            }
        }

        public void UseAp(DateTime now)
        {
            if (Ap >= MaxAp) ApNext = now + ApInterval;
            Ap--;
        }

        public static JsonArray IdLevels(IDictionary<int, int> items)
        {
            return new JsonArray(items.Select(p => (JsonNode)new JsonObject { ["Id"] = p.Key, ["Level"] = p.Value }).ToArray());
        }

        public JsonArray ItemList()
        {
            return IdLevels(Enumerable.Range(0, Items.Length).ToDictionary(i => i, i => Items[i]));
        }

        public JsonArray MailList()
        {
            return new JsonArray(MailBox.Select(m => (JsonNode)new JsonObject { ["MailType"] = 0, ["NewMail"] = true,
                ["sender_fbid"] = m.Sender, ["valid_date"] = m.Valid.ToString("o"), ["item1"] = m.Ap, ["item2"] = 0, ["delete"] = false, ["dataID"] = 0 }).ToArray());
        }

        public JsonObject SendMarks()
        {
            var marks = new JsonObject();
            foreach (var p in SendMark) marks[p.Key] = p.Value.ToString("o");
            return marks;
        }

        public JsonObject User()
        {
            return new JsonObject
            {
                ["IsTest"] = false, ["Guid"] = Guid, ["FbId"] = FbId, ["AccessToken"] = Access, ["QuickId"] = QuickId, ["PlayerName"] = Name,
                ["Jewel"] = Jewel, ["GoldCoin"] = GoldCoin, ["GiftPoint"] = GiftPoint, ["Ap"] = Ap, ["ApFullTime"] = ApFullTime.ToString("o"),
                ["Exp"] = Exp, ["Level"] = Level, ["Score"] = Score,
                ["HpBonusLevel"] = Bonus[0], ["BallonBonusLevel"] = Bonus[1], ["CoinBonusLevel"] = Bonus[2],
                ["Characters"] = IdLevels(Characters), ["SkateBoards"] = IdLevels(SkateBoards), ["Treasures"] = IdLevels(Treasures), ["Items"] = ItemList(),
                ["InvitedFriends"] = new JsonArray(InvitedFriends.Select(f => (JsonNode)f).ToArray()),
                ["MailBox"] = MailList(), ["MailSendMark"] = SendMarks(), ["TreasureBoxCapacity"] = TreasureBoxCapacity,
                ["TreasureUseSlot1"] = Slots[0], ["TreasureUseSlot2"] = Slots[1], ["TreasureUseSlot3"] = Slots[2], ["LastPlayCharacter"] = LastCharacter,
                ["FirstRank"] = Ranks[0], ["SecondRank"] = Ranks[1], ["ThirdRank"] = Ranks[2], ["FourthRank"] = Ranks[3],
                ["ADRewardCount"] = AdRewardCount, ["DepositMoney"] = DepositMoney,
                ["RankRestTime"] = DateTime.UtcNow.Date.AddDays(7 - ((int)DateTime.UtcNow.DayOfWeek + 6) % 7).ToString("o"),    // next Monday
            };
        }
    }

    // The game's data tables (002_Assets/Resources/Json/<name>.json: arrays of rows)
    public class Tables
    {
        readonly string m_dir;
        readonly Dictionary<string, JsonObject[]> m_tables = new Dictionary<string, JsonObject[]>();

        public Tables(string dir)
        {
            m_dir = dir ?? FindDir();
        }

        static string FindDir()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var path = Path.Combine(d.FullName, "002_Assets", "Resources", "Json");
                    if (Directory.Exists(path)) return path;
                }
            throw new DirectoryNotFoundException("002_Assets/Resources/Json");
        }

        public JsonObject[] this[string name]
        {
            get
            {
                if (!m_tables.TryGetValue(name, out var rows))
                    m_tables[name] = rows = JsonNode.Parse(File.ReadAllText(Path.Combine(m_dir, name + ".json"))).AsArray().OfType<JsonObject>().ToArray();
                return rows;
            }
        }

        public JsonObject Row(string table, long id, string key = "ID")
        {
            return this[table].FirstOrDefault(r => Num(r, key) == id);
        }

        public static long Num(JsonObject row, string key)
        {
            var n = row == null ? null : row[key];
            return n == null ? 0 : (long)n.GetValue<double>();
        }
    }

    public class Game
    {
        public const int GiftCost = 100, MaxTreasureLevel = 30, MaxAdRewards = 5, MaxBonusLevel = 30;
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public int FileVersion;    // the latest file version: a login with an older fver is told to update
        readonly Tables m_tables;
        readonly Random m_random = new Random(1);
        int m_next, m_mails;

        public Game(string dataDir = null)
        {
            m_tables = new Tables(dataDir);
        }

        static long Num(JsonObject row, string key) { return Tables.Num(row, key); }

        // the currency of a store row's moneyType (GameSetting.EnumMoneyType: 1 jewel, 2 coin)
        static string Money(JsonObject row) { return Num(row, "moneyType") == 1 ? "Jewel" : "GoldCoin"; }

        public Account Find(string guidOrAccess)
        {
            return Accounts.Values.FirstOrDefault(a => a.Guid == guidOrAccess || a.Access == guidOrAccess);
        }

        public string Handle(string json)
        {
            var req = JsonNode.Parse(json).AsObject();
            string fn = (string)req["function"];
            var p = req["param"] as JsonObject ?? new JsonObject();
            var r = new JsonObject();
            if (fn == "login" && Int(p, "fver") < FileVersion)
            {
                fn = "sys";
                r["st"] = 1;    // SysType.FileVerTooOld
                r["fv"] = FileVersion;
            }
            else if (fn == "login")
            {
                Login(p, r);
            }
            else
            {
                var a = Find(Str(p, "access") ?? Str(p, "guid"));
                if (a == null)
                {
                    fn = "sys";
                    r["st"] = 2;    // SysType.TokenExpired
                }
                else
                {
                    a.Regen(DateTime.UtcNow);
                    try { Run(fn, a, p, r); }
                    catch (Exception e) { r = new JsonObject { ["error"] = "server error: " + e.Message }; }
                }
            }
            return new JsonObject { ["function"] = fn, ["param"] = r }.ToJsonString();
        }

        static string Str(JsonObject p, string key)
        {
            var n = p[key];
            return n == null ? null : n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString();
        }

        static int Int(JsonObject p, string key)
        {
            var n = p[key];
            return n == null ? 0 : n.GetValueKind() == JsonValueKind.String ? int.Parse((string)n) : n.GetValue<int>();
        }

        static bool Pay(Account a, string money, long price, JsonObject r)
        {
            long have = money == "Jewel" ? a.Jewel : money == "GiftPoint" ? a.GiftPoint : a.GoldCoin;
            if (have < price)
            {
                r["error"] = "not enough " + money;
                return false;
            }
            if (money == "Jewel") a.Jewel -= price;
            else if (money == "GiftPoint") a.GiftPoint -= price;
            else a.GoldCoin -= price;
            r[money] = have - price;
            return true;
        }

        void Login(JsonObject p, JsonObject r)
        {
            string guid = Str(p, "guid"), uid = Str(p, "ljuid") ?? Str(p, "wpuid") ?? Str(p, "mguid");
            var a = string.IsNullOrEmpty(uid) ? null : Accounts.Values.FirstOrDefault(o => o.PlatformId == uid);
            a = a ?? (string.IsNullOrEmpty(guid) ? null : Find(guid));
            if (!string.IsNullOrEmpty(guid) && a == null)
            {
                r["error"] = new JsonObject { ["errid"] = 5 };    // LoginError.GuidInvalid
                return;
            }
            bool isNew = a == null;
            if (isNew)
            {
                m_next++;
                a = new Account { Guid = System.Guid.NewGuid().ToString("N"), QuickId = (100000 + m_next).ToString(), Name = "Guest" + m_next, PlatformId = uid };
                Accounts[a.Guid] = a;
            }
            a.Access = System.Guid.NewGuid().ToString("N");
            a.Regen(DateTime.UtcNow);
            r["time"] = DateTime.UtcNow.ToString("o");
            bool daily = a.LastLogin.Date != DateTime.UtcNow.Date;    // the first login of the day
            if (daily) a.MailBox.Add(DailyReward(a));
            r["dailyreward"] = daily;
            a.LastLogin = DateTime.UtcNow;
            r["user"] = a.User().ToJsonString();
            r["myrank"] = new JsonArray(MyRank(a)).ToJsonString();
            r["newuser"] = isNew;
        }

        // the day's reward comes as a gift mail of one AP, from a sender that takes no gift back
        Mail DailyReward(Account a)
        {
            var mail = new Mail { Sender = "daily" + ++m_mails, Valid = DateTime.UtcNow.AddDays(7) };
            a.SendMark[mail.Sender] = mail.Valid;
            return mail;
        }

        JsonObject MyRank(Account a)
        {
            int rank = 1 + Accounts.Values.Count(o => o.Score > a.Score);
            return new JsonObject { ["guid"] = a.Guid, ["quickid"] = a.QuickId, ["score"] = a.Score, ["rank"] = rank };
        }

        void Run(string fn, Account a, JsonObject p, JsonObject r)
        {
            string type = Str(p, "type");
            switch (fn)
            {
                case "playgame": PlayGame(a, p, r); break;
                case "updateplayerdata": UpdatePlayerData(a, type, p, r); break;
                case "buy": Buy(a, type, p, r); break;
                case "strengthenattributes":
                    int kind = Int(p, "kind");
                    if (kind > 2 || a.Bonus[kind] >= MaxBonusLevel) { r["error"] = "max level"; break; }
                    var ability = m_tables.Row("AbilityLv_C", 1 + 500 * kind + a.Bonus[kind]);
                    if (!Pay(a, "GoldCoin", Num(ability, "Goldcast"), r)) break;
                    r["kind"] = kind;
                    r["level"] = ++a.Bonus[kind];
                    break;
                case "buyrandomeffectitem":
                    if (!Pay(a, "GoldCoin", a.Items[5] > 0 ? 600 : 1200, r)) break;
                    var box = m_tables["Store_C"].First(s => Num(s, "RandomSkill_ID") != 0);
                    var effects = m_tables["Random_Box_C"].Where(e => Num(e, "ID") == Num(box, "RandomSkill_ID")).ToArray();
                    a.Items[5] = (int)Num(effects[m_random.Next(effects.Length)], "RandomSkillName");
                    r["newEffect"] = a.Items[5];
                    r["Items"] = a.ItemList();
                    break;
                case "treasureslotunlock":
                    int slot = Int(p, "unlockslot");
                    var unlock = m_tables.Row("Unlock_C", slot);
                    if (unlock == null || a.Slots[slot - 1] == 1) { r["error"] = "slot unlocked"; break; }
                    bool jewel = Int(p, "unlocktype") == 0;    // ButtonUnlockType.DiamondType
                    if (!Pay(a, jewel ? "Jewel" : "GoldCoin", Num(unlock, jewel ? "UnlockDiamond" : "Unlockcost"), r)) break;
                    a.Slots[slot - 1] = 1;
                    r["unlockslot"] = slot;
                    r["result"] = true;
                    break;
                case "playerquery":
                    var top = Accounts.Values.OrderByDescending(o => o.Score).Take(50).Select(o => (JsonNode)new JsonObject { ["guid"] = o.Guid,
                        ["quickid"] = o.QuickId, ["score"] = o.Score, ["fb_id"] = o.FbId, ["lastplaycharacter"] = o.LastCharacter });
                    r["playerscores"] = new JsonArray(top.ToArray()).ToJsonString();
                    r["myrank"] = new JsonArray(MyRank(a)).ToJsonString();
                    break;
                case "requestuserinfo":
                    Account t;
                    if (!Accounts.TryGetValue(Str(p, "targetguid") ?? "", out t)) { r["error"] = "no such user"; break; }
                    r["GUID"] = t.Guid; r["FBID"] = t.FbId; r["FBName"] = t.Name; r["AccountLevel"] = t.Level; r["QuickID"] = t.QuickId;
                    r["Rank"] = MyRank(t)["rank"].GetValue<int>();
                    int best = Array.FindIndex(t.Ranks, c => c > 0) + 1;    // the best place raced, else the rank now (as the client's GetUserInfo)
                    r["HistoryHighRank"] = best > 0 ? best : r["Rank"].GetValue<int>();
                    r["FirstRankCount"] = t.Ranks[0]; r["SecondRankCount"] = t.Ranks[1]; r["ThirdRankCount"] = t.Ranks[2]; r["FourthRankCount"] = t.Ranks[3];
                    r["MostCommonUsed_CharacterID"] = t.LastCharacter; r["MostCommonUsed_SkateBoardID"] = t.SkateBoards.Keys.First();
                    break;
                case "sendmail": SendMail(a, Str(p, "receiver"), r); break;
                case "receivemail":
                    string sender = Str(p, "senderfbid");
                    var mail = a.MailBox.FirstOrDefault(m => m.Sender == sender);
                    if (mail == null) { r["error"] = "no mail"; break; }
                    a.MailBox.Remove(mail);
                    a.Ap += mail.Ap;
                    if (p["sendback"] != null && p["sendback"].GetValue<bool>()) SendMail(a, sender, r);
                    r["GiftPoint"] = a.GiftPoint; r["Ap"] = a.Ap; r["fulltime"] = a.ApFullTime.ToString("o");
                    r["mailguid"] = sender;    // the client's MailBox is keyed by sender
                    r["sendmark"] = (a.SendMark.TryGetValue(sender, out var mark) ? mark : DateTime.UtcNow).ToString("o");
                    break;
                case "receiveallmail":
                    a.Ap += a.MailBox.Sum(m => m.Ap);
                    a.MailBox.Clear();
                    r["GiftPoint"] = a.GiftPoint; r["Ap"] = a.Ap; r["fulltime"] = a.ApFullTime.ToString("o");
                    r["mailbox"] = a.MailList().ToJsonString();
                    r["sendmark"] = a.SendMarks().ToJsonString();
                    break;
                case "invitefriend":
                    string friend = Str(p, "friendfbid");
                    if (!a.InvitedFriends.Contains(friend)) a.InvitedFriends.Add(friend);
                    r["invitedfriendslist"] = new JsonArray(a.InvitedFriends.Select(f => (JsonNode)f).ToArray()).ToJsonString();
                    break;
                case "adreward":
                    if (a.AdRewardCount >= MaxAdRewards) { r["error"] = "no more ad rewards today"; break; }
                    r["Jewel"] = ++a.Jewel;
                    r["ADRewardCount"] = ++a.AdRewardCount;
                    break;
                case "depositreward":
                    if (p["rewardType"]?.GetValueKind() == JsonValueKind.True) { r["rewardID"] = Int(p, "rewardID"); r["rewardIsGot"] = a.DepositGot.Contains(Int(p, "rewardID")); }    // a query
                    else DepositReward(a, Int(p, "rewardID"), r);
                    r["rewardType"] = p["rewardType"]?.DeepClone();
                    break;
                case "goldenfinger":
                    int v = Int(p, "value");
                    switch (type)
                    {
                        case "level": a.Level = v; break;
                        case "goldcoin": a.GoldCoin = v; break;
                        case "jewel": a.Jewel = v; break;
                        case "ap": if (a.Ap >= Account.MaxAp) a.ApNext = DateTime.UtcNow + Account.ApInterval; a.Ap = v; break;
                        case "gp": a.GiftPoint = v; break;
                    }
                    r["level"] = a.Level; r["goldcoin"] = a.GoldCoin; r["jewel"] = a.Jewel; r["ap"] = a.Ap; r["gp"] = a.GiftPoint;
                    r["apfulltime"] = a.ApFullTime.ToString("o");
                    break;
                case "iap": case "mgiapvalidate": case "wpiapvalidate": case "upointiapvalidate":
                    // billing is not rebuilt: no receipt is ever paid
                    r["error"] = new JsonObject { ["platform"] = Str(p, "platform") ?? fn, ["errorid"] = "-20" };    // ServerResult.ERR_INVALID_RECEIPT
                    break;
                case "ljiapvalidate":
                    r["storeid"] = Int(p, "storeid");
                    r["cburl"] = "";
                    break;
                case "upointqueryprice":
                    r["productprice"] = new JsonArray(m_tables["Store_C"].Where(s => Num(s, "StoreType") == 1)
                        .Select(s => (JsonNode)new JsonObject { ["store_id"] = Num(s, "ID"), ["price_ind"] = Num(s, "CNYPrice") }).ToArray()).ToJsonString();
                    break;
                case "upointcanceltransaction": break;
                default: r["error"] = "unknown function " + fn; break;
            }
        }

        void PlayGame(Account a, JsonObject p, JsonObject r)
        {
            if (a.Ap < 1) { r["error"] = "not enough ap"; return; }
            long coins = 0, jewels = 0;
            foreach (var n in p["useitems"] as JsonArray ?? new JsonArray())
            {
                var item = m_tables.Row("Store_C", n.GetValue<int>());
                if (Num(item, "StoreType") != 5) continue;
                if (Money(item) == "Jewel") jewels += Num(item, "DiamondPrice01"); else coins += Num(item, "DiamondPrice01");
            }
            if (a.GoldCoin < coins || a.Jewel < jewels) { r["error"] = "not enough money"; return; }
            a.GoldCoin -= coins;
            a.Jewel -= jewels;
            a.UseAp(DateTime.UtcNow);
            a.LastCharacter = Int(p, "usecharacter");
            r["Ap"] = a.Ap; r["fulltime"] = a.ApFullTime.ToString("o"); r["Jewel"] = a.Jewel; r["GoldCoin"] = a.GoldCoin;
        }

        void UpdatePlayerData(Account a, string type, JsonObject p, JsonObject r)
        {
            r["type"] = type;
            switch (type)
            {
                case "levelcompleteupdate":
                    a.Score = Math.Max(a.Score, Int(p, "score"));
                    a.GoldCoin += Int(p, "goldcoin");
                    a.Exp += Int(p, "exp");
                    var levels = m_tables["LV_C"];
                    a.Level = (int)Math.Min(levels.Count(l => Num(l, "PlayerExp") <= a.Exp), levels.Max(l => Num(l, "lv")));
                    int rank = Int(p, "rank");
                    if (rank >= 1 && rank <= 4) a.Ranks[rank - 1]++;
                    r["Score"] = a.Score; r["GoldCoin"] = a.GoldCoin; r["Exp"] = a.Exp; r["Level"] = a.Level;
                    r["FirstRank"] = a.Ranks[0]; r["SecondRank"] = a.Ranks[1]; r["ThirdRank"] = a.Ranks[2]; r["FourthRank"] = a.Ranks[3];
                    break;
                case "levelupchar": LevelUp(a, a.Characters, Int(p, "charid"), "Human_C", "HumanLevel{0:D2}Cost", "Characters", "levelupcharid", r); break;
                case "levelupskateboard": LevelUp(a, a.SkateBoards, Int(p, "skateid"), "Skateboard_C", "SkateboardLevel{0:D2}Cost", "SkateBoards", "levelupskateboardid", r); break;
                case "leveluptreasure":
                    int id = Int(p, "treasureid");
                    if (!a.Treasures.TryGetValue(id, out var level)) { r["error"] = "not owned"; break; }
                    if (level >= MaxTreasureLevel) { r["error"] = "max level"; break; }
                    var strong = m_tables["Strong_C"];
                    var cost = m_tables.Row("Strong_C", Math.Min(level, strong.Length), "StrongLv");
                    string grade = "CBAS".Substring((int)Num(m_tables.Row("Treasure_C", id), "TreasureRare") - 1, 1);
                    bool coin = Int(p, "treasureupgradetype") == 0;    // Treasure.UpgradeType.CoinUpgrade
                    if (!Pay(a, coin ? "GoldCoin" : "Jewel", Num(cost, grade + (coin ? "GoldCost" : "DiamondCost")), r)) break;
                    a.Treasures[id] = level + 1;
                    r["Treasures"] = Account.IdLevels(a.Treasures);
                    r["upgradetreasureid"] = id;
                    break;
                case "expandtreasurebox":
                    var expand = m_tables.Row("Unlock_C", 4);
                    if (a.TreasureBoxCapacity >= Num(expand, "UnlockBoxs")) { r["error"] = "treasure box at its largest"; break; }
                    if (!Pay(a, "Jewel", Num(expand, "UnlockDiamond"), r)) break;
                    a.TreasureBoxCapacity += (int)Num(expand, "UnlockTreasureBox");
                    r["TreasureBoxCapacity"] = a.TreasureBoxCapacity;
                    break;
                case "selltreasure":
                    int sold = Int(p, "treasureid");
                    if (!a.Treasures.TryGetValue(sold, out var soldLevel)) { r["error"] = "not owned"; break; }
                    a.Treasures.Remove(sold);
                    r["GoldCoin"] = a.GoldCoin += 200 * soldLevel;    // the server's own price
                    r["Treasures"] = Account.IdLevels(a.Treasures);
                    break;
                default: r["error"] = "unknown type " + type; break;
            }
        }

        // the cost of level L+1 is column L+1 of the row (Character/Skateboard NextCost)
        void LevelUp(Account a, SortedDictionary<int, int> owned, int id, string table, string column, string key, string idKey, JsonObject r)
        {
            if (!owned.TryGetValue(id, out var level)) { r["error"] = "not owned"; return; }
            var row = m_tables.Row(table, id);
            string next = string.Format(column, level + 1);
            if (row == null || row[next] == null) { r["error"] = "max level"; return; }
            if (!Pay(a, "GoldCoin", Num(row, next), r)) return;
            owned[id] = level + 1;
            r[key] = Account.IdLevels(owned);
            r[idKey] = id;
        }

        bool IsLocked(Account a, JsonObject human)
        {
            long need = Num(human, "HumanConditionsValue"), cond = Num(human, "HumanConditions");
            long have = cond == 1 ? long.MaxValue : cond == 2 ? a.Score : cond == 4 ? a.Level : cond >= 5 && cond <= 7 ? a.Bonus[cond - 5]
                : cond == 8 ? a.Characters.Count : cond == 9 ? a.SkateBoards.Count : cond == 10 ? a.Treasures.Count : 0;
            return have < need;
        }

        void Buy(Account a, string type, JsonObject p, JsonObject r)
        {
            r["type"] = type;
            switch (type)
            {
                case "character":
                    int id = Int(p, "character");
                    var human = m_tables.Row("Human_C", id);
                    if (human == null || a.Characters.ContainsKey(id)) { r["error"] = "no such character"; return; }
                    bool locked = IsLocked(a, human);
                    if (!Pay(a, locked ? "Jewel" : "GoldCoin", Num(human, locked ? "HumanDiamond" : "HumanGold"), r)) return;
                    a.Characters[id] = 1;
                    r["Characters"] = Account.IdLevels(a.Characters);
                    return;
                case "skateboard":
                case "treasure":
                    bool board = type == "skateboard";
                    int group = Int(p, "group");
                    var store = m_tables.Row("Store_C", 16 + group);    // the store rows the shop commands show (GameSetting groups: boards 1-3, treasures 4-6)
                    if (group < (board ? 1 : 4) || group > (board ? 3 : 6) || store == null) { r["error"] = "no such group"; return; }
                    if (!board && a.Treasures.Count >= a.TreasureBoxCapacity) { r["error"] = "treasure box full"; return; }
                    var owned = board ? a.SkateBoards : a.Treasures;
                    // a pet already owned goes up a level, so one at its last level (Skateboard_C's level columns) is not drawn
                    var rows = m_tables[board ? "Skateboard_C" : "Treasure_C"].Where(row => !board
                        || !owned.TryGetValue((int)Num(row, "ID"), out var had) || row[string.Format("SkateboardLevel{0:D2}Cost", had + 1)] != null).ToArray();
                    if (rows.Length == 0) { r["error"] = "every pet at its max level"; return; }
                    if (!Pay(a, Money(store), Num(store, "DiamondPrice01"), r)) return;
                    r["GiftPoint"] = a.GiftPoint += Num(store, "GiftPoints01");
                    int got = (int)Num(rows[m_random.Next(rows.Length)], "ID");
                    if (owned.ContainsKey(got) && !board)
                    {
                        r["egg"] = "goldcoin";
                        r["GoldCoin"] = a.GoldCoin += 500;
                    }
                    else
                    {
                        owned[got] = owned.ContainsKey(got) ? owned[got] + 1 : 1;
                        r["egg"] = type;
                    }
                    r["new"] = got;
                    r[board ? "SkateBoards" : "Treasures"] = Account.IdLevels(owned);
                    return;
                case "gift":
                    if (!Pay(a, "GiftPoint", GiftCost, r)) return;
                    var gift = new[] { ("Ap", 1L), ("GoldCoin", 300L), ("Jewel", 1L) }[m_random.Next(3)];
                    Give(a, gift.Item1, gift.Item2, r);
                    return;
                case "coin":
                case "ap":
                    var item = m_tables.Row("Store_C", Int(p, "storeid"));
                    if (Num(item, "StoreType") != (type == "coin" ? 2 : 3)) { r["error"] = "no such item"; return; }
                    if (!Pay(a, "Jewel", Num(item, "DiamondPrice"), r)) return;
                    a.GiftPoint += Num(item, "GiftPoints");
                    r["GiftPoint"] = a.GiftPoint;
                    Give(a, type == "coin" ? "GoldCoin" : "Ap", Num(item, "Goods"), r);
                    return;
                default: r["error"] = "unknown type " + type; return;
            }
        }

        // reward_C: reward_type 1 needs more deposit than reward_parameter, 2 at least as much; rewardN kinds 1 coin, 2 jewel, 3 character, 4 skateboard, 5 treasure
        void DepositReward(Account a, int id, JsonObject r)
        {
            var row = m_tables.Row("reward_C", id);
            if (row == null || a.DepositGot.Contains(id)) { r["error"] = "no such reward"; return; }
            long need = Num(row, "reward_parameter");
            if (Num(row, "reward_type") == 1 ? a.DepositMoney <= need : a.DepositMoney < need) { r["error"] = "not enough deposit"; return; }
            a.DepositGot.Add(id);
            for (int i = 1; i <= 3; i++)
            {
                long kind = Num(row, "reward" + i), serial = Num(row, "serial_number" + i), amount = Num(row, "Quantity" + i);
                if (kind == 1) Give(a, "GoldCoin", amount, r);
                else if (kind == 2) Give(a, "Jewel", amount, r);
                else if (kind >= 3 && kind <= 5)
                {
                    var owned = kind == 3 ? a.Characters : kind == 4 ? a.SkateBoards : a.Treasures;
                    if (!owned.ContainsKey((int)serial)) owned[(int)serial] = 1;
                    r[kind == 3 ? "Characters" : kind == 4 ? "SkateBoards" : "Treasures"] = Account.IdLevels(owned);
                }
            }
            r["rewardID"] = id;
            r["rewardIsGot"] = true;
        }

        static void Give(Account a, string key, long amount, JsonObject r)
        {
            switch (key)
            {
                case "GoldCoin": r[key] = a.GoldCoin += amount; break;
                case "Jewel": r[key] = a.Jewel += amount; break;
                case "Ap": r[key] = a.Ap += (int)amount; r["ApFullTime"] = a.ApFullTime.ToString("o"); break;
            }
        }

        void SendMail(Account a, string receiver, JsonObject r)
        {
            if (a.SendMark.TryGetValue(receiver, out var mark) && mark > DateTime.UtcNow) { r["error"] = "already sent"; return; }
            a.SendMark[receiver] = DateTime.UtcNow.AddDays(1);
            a.GiftPoint += 10;
            var to = Accounts.Values.FirstOrDefault(o => o.FbId == receiver && o.FbId != "");
            if (to != null && !string.IsNullOrEmpty(a.FbId))
            {
                to.MailBox.RemoveAll(m => m.Sender == a.FbId);
                to.MailBox.Add(new Mail { Sender = a.FbId, Valid = DateTime.UtcNow.AddDays(7) });
            }
            r["GiftPoint"] = a.GiftPoint;
            r["receiver"] = receiver;
            r["sendmark"] = a.SendMark[receiver].ToString("o");
        }
    }
}
