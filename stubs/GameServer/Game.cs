// Stand-in for the SpeedRunning game server's rules (not rebuilt): one in-memory account per login; its own small price table.
using System;
using System.Collections.Generic;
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
        public static readonly TimeSpan ApInterval = TimeSpan.FromMinutes(10);
        public string Guid, Access, FbId = "", QuickId, Name, PlatformId;
        public long Jewel = 20, GoldCoin = 2000, GiftPoint, Exp, Score, DepositMoney;
        public int Ap = MaxAp, Level = 1, AdRewardCount, TreasureBoxCapacity = 10, LastCharacter = 1;
        public DateTime ApNext;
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
            };
        }
    }

    public class Game
    {
        // store id -> kind, currency, price, goods, gift points (the server's own table)
        public static readonly Dictionary<int, (string Kind, string Money, int Price, int Goods, int Gift)> Store = new Dictionary<int, (string, string, int, int, int)>
        {
            { 1, ("coin", "Jewel", 10, 1000, 10) }, { 2, ("coin", "Jewel", 50, 5500, 50) }, { 3, ("coin", "Jewel", 100, 12000, 100) },
            { 4, ("ap", "Jewel", 5, 1, 0) }, { 5, ("ap", "Jewel", 20, 5, 0) },
            { 7, ("jewel", "TWD", 30, 60, 0) }, { 8, ("jewel", "TWD", 150, 300, 0) }, { 9, ("jewel", "TWD", 300, 680, 0) },
            { 17, ("skateboard", "GoldCoin", 3000, 5, 1) }, { 18, ("skateboard", "Jewel", 30, 10, 6) }, { 19, ("skateboard", "Jewel", 60, 10, 1) },
            { 20, ("treasure", "GoldCoin", 2000, 10, 1) }, { 21, ("treasure", "Jewel", 20, 20, 11) }, { 22, ("treasure", "Jewel", 50, 20, 1) },
            { 23, ("item", "GoldCoin", 300, 1, 0) }, { 24, ("item", "GoldCoin", 500, 2, 0) }, { 25, ("item", "GoldCoin", 1000, 3, 0) },
        };
        public const int GiftCost = 100, MaxLevel = 20, MaxTreasureLevel = 30, MaxAdRewards = 5;
        // deposit reward id -> deposit needed, reward key, amount
        static readonly Dictionary<int, (long Need, string Key, int Amount)> Deposit = new Dictionary<int, (long, string, int)>
        {
            { 1, (0, "GoldCoin", 1000) }, { 2, (100, "Jewel", 10) }, { 3, (500, "Characters", 2) },
        };

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        readonly Random m_random = new Random(1);
        int m_next;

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
            if (fn == "login")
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
                    Run(fn, a, p, r);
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
                a = new Account { Guid = System.Guid.NewGuid().ToString("N"), QuickId = (100000 + m_next).ToString(), Name = "Guest" + m_next };
                a.PlatformId = uid;
                Accounts[a.Guid] = a;
            }
            a.Access = System.Guid.NewGuid().ToString("N");
            a.Regen(DateTime.UtcNow);
            r["time"] = DateTime.UtcNow.ToString("o");
            r["dailyreward"] = false;
            r["user"] = a.User().ToJsonString();
            r["myrank"] = new JsonArray(MyRank(a)).ToJsonString();
            r["newuser"] = isNew;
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
                    if (kind > 2 || a.Bonus[kind] >= 30) { r["error"] = "max level"; break; }
                    if (!Pay(a, "GoldCoin", 200 * (a.Bonus[kind] + 1), r)) break;
                    r["kind"] = kind;
                    r["level"] = ++a.Bonus[kind];
                    break;
                case "buyrandomeffectitem":
                    if (!Pay(a, "GoldCoin", a.Items[5] > 0 ? 600 : 1200, r)) break;
                    a.Items[5] = m_random.Next(1, 5);
                    r["newEffect"] = a.Items[5];
                    r["Items"] = a.ItemList();
                    break;
                case "treasureslotunlock":
                    int slot = Int(p, "unlockslot");
                    if (slot < 1 || slot > 3 || a.Slots[slot - 1] == 1) { r["error"] = "slot unlocked"; break; }
                    bool jewel = Int(p, "unlocktype") == 0;    // ButtonUnlockType.DiamondType
                    if (!Pay(a, jewel ? "Jewel" : "GoldCoin", jewel ? 20 * slot : 4000 * slot, r)) break;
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
                    var t = Find(Str(p, "targetguid"));
                    if (t == null || t.Guid != Str(p, "targetguid")) { r["error"] = "no such user"; break; }
                    r["GUID"] = t.Guid; r["FBID"] = t.FbId; r["FBName"] = t.Name; r["AccountLevel"] = t.Level; r["QuickID"] = t.QuickId;
                    r["Rank"] = MyRank(t)["rank"].GetValue<int>();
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
                    int id = Int(p, "rewardID");
                    if (!Deposit.TryGetValue(id, out var d) || a.DepositGot.Contains(id)) { r["error"] = "no such reward"; break; }
                    if (a.DepositMoney < d.Need) { r["error"] = "not enough deposit"; break; }
                    a.DepositGot.Add(id);
                    Give(a, d.Key, d.Amount, r);
                    r["rewardID"] = id; r["rewardIsGot"] = true; r["rewardType"] = p["rewardType"]?.DeepClone();
                    break;
                case "goldenfinger":
                    int v = Int(p, "value");
                    switch (type)
                    {
                        case "level": a.Level = v; break;
                        case "goldcoin": a.GoldCoin = v; break;
                        case "jewel": a.Jewel = v; break;
                        case "ap": a.Ap = v; break;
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
                    r["productprice"] = new JsonArray(Store.Where(s => s.Value.Kind == "jewel")
                        .Select(s => (JsonNode)new JsonObject { ["store_id"] = s.Key, ["price_ind"] = s.Value.Price }).ToArray()).ToJsonString();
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
                int id = n.GetValue<int>();
                if (id == 0) continue;
                if (!Store.TryGetValue(id, out var s) || s.Kind != "item") { r["error"] = "no such item " + id; return; }
                if (s.Money == "Jewel") jewels += s.Price; else coins += s.Price;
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
                    a.Level = (int)Math.Min(99, 1 + a.Exp / 1000);
                    int rank = Int(p, "rank");
                    if (rank >= 1 && rank <= 4) a.Ranks[rank - 1]++;
                    r["Score"] = a.Score; r["GoldCoin"] = a.GoldCoin; r["Exp"] = a.Exp; r["Level"] = a.Level;
                    r["FirstRank"] = a.Ranks[0]; r["SecondRank"] = a.Ranks[1]; r["ThirdRank"] = a.Ranks[2]; r["FourthRank"] = a.Ranks[3];
                    break;
                case "levelupchar": LevelUp(a.Characters, Int(p, "charid"), 500, MaxLevel, a, "GoldCoin", "Characters", "levelupcharid", r); break;
                case "levelupskateboard": LevelUp(a.SkateBoards, Int(p, "skateid"), 300, MaxLevel, a, "GoldCoin", "SkateBoards", "levelupskateboardid", r); break;
                case "leveluptreasure":
                    bool coin = Int(p, "treasureupgradetype") == 0;    // Treasure.UpgradeType.CoinUpgrade
                    LevelUp(a.Treasures, Int(p, "treasureid"), coin ? 1000 : 5, MaxTreasureLevel, a, coin ? "GoldCoin" : "Jewel", "Treasures", "upgradetreasureid", r);
                    break;
                case "expandtreasurebox":
                    if (!Pay(a, "Jewel", 10, r)) break;
                    a.TreasureBoxCapacity += 5;
                    r["TreasureBoxCapacity"] = a.TreasureBoxCapacity;
                    break;
                case "selltreasure":
                    int id = Int(p, "treasureid");
                    if (!a.Treasures.TryGetValue(id, out var level)) { r["error"] = "no such treasure"; break; }
                    a.Treasures.Remove(id);
                    r["GoldCoin"] = a.GoldCoin += 200 * level;
                    r["Treasures"] = Account.IdLevels(a.Treasures);
                    break;
                default: r["error"] = "unknown type " + type; break;
            }
        }

        static void LevelUp(SortedDictionary<int, int> owned, int id, int unit, int max, Account a, string money, string key, string idKey, JsonObject r)
        {
            if (!owned.TryGetValue(id, out var level)) { r["error"] = "not owned"; return; }
            if (level >= max) { r["error"] = "max level"; return; }
            if (!Pay(a, money, unit * level, r)) return;
            owned[id] = level + 1;
            r[key] = Account.IdLevels(owned);
            r[idKey] = id;
        }

        void Buy(Account a, string type, JsonObject p, JsonObject r)
        {
            r["type"] = type;
            switch (type)
            {
                case "character":
                    int id = Int(p, "character");
                    if (id < 1 || a.Characters.ContainsKey(id)) { r["error"] = "owned"; return; }
                    if (!Pay(a, "Jewel", 100, r)) return;
                    a.Characters[id] = 1;
                    r["Characters"] = Account.IdLevels(a.Characters);
                    return;
                case "skateboard":
                case "treasure":
                    bool board = type == "skateboard";
                    int group = Int(p, "group");
                    if (group < 1 || group > 3) { r["error"] = "no such group"; return; }
                    var s = Store[(board ? 16 : 19) + group];
                    if (!board && a.Treasures.Count >= a.TreasureBoxCapacity) { r["error"] = "treasure box full"; return; }
                    if (!Pay(a, s.Money, s.Price, r)) return;
                    int got = m_random.Next(s.Gift, s.Goods + 1);    // ids Gift..Goods of the group
                    var owned = board ? a.SkateBoards : a.Treasures;
                    if (owned.ContainsKey(got))
                    {
                        r["egg"] = "goldcoin";
                        r["GoldCoin"] = a.GoldCoin += 500;
                    }
                    else
                    {
                        owned[got] = 1;
                        r["egg"] = type;
                    }
                    r["new"] = got;
                    r[board ? "SkateBoards" : "Treasures"] = Account.IdLevels(owned);
                    return;
                case "gift":
                    if (!Pay(a, "GiftPoint", GiftCost, r)) return;
                    var gift = new[] { ("Ap", 1), ("GoldCoin", 300), ("Jewel", 1) }[m_random.Next(3)];
                    Give(a, gift.Item1, gift.Item2, r);
                    return;
                case "coin":
                case "ap":
                    if (!Store.TryGetValue(Int(p, "storeid"), out var item) || item.Kind != type) { r["error"] = "no such item"; return; }
                    if (!Pay(a, item.Money, item.Price, r)) return;
                    a.GiftPoint += item.Gift;
                    r["GiftPoint"] = a.GiftPoint;
                    Give(a, type == "coin" ? "GoldCoin" : "Ap", item.Goods, r);
                    return;
                default: r["error"] = "unknown type " + type; return;
            }
        }

        static void Give(Account a, string key, int amount, JsonObject r)
        {
            switch (key)
            {
                case "GoldCoin": r[key] = a.GoldCoin += amount; break;
                case "Jewel": r[key] = a.Jewel += amount; break;
                case "Ap": r[key] = a.Ap += amount; r["ApFullTime"] = a.ApFullTime.ToString("o"); break;
                case "Characters": a.Characters[amount] = a.Characters.TryGetValue(amount, out var l) ? l : 1; r[key] = Account.IdLevels(a.Characters); break;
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
