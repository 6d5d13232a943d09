/*
 * Runs the lobby screens through SpeedRunning.Player, a scripted client, and checks both the
 * account kept by an in-process GameServer.Server and the text of the Player's "show" dumps. xUnit
 * builds a new instance per test, so each test gets its own started server and prefs path, and
 * every Player in that test shares both. Values set on Account between two logins are what the
 * next login loads. Play runs the login, the reward dialog close and the given lines, then quits
 * and returns the output; Begin leaves the Player open so live objects can be read. Each dump
 * begins with "scene: ", so Last gives the final dump, and Last of the text before the last
 * "scene: " gives the dump before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SpeedRunning.Player;
using Xunit;

namespace Tests.Screens
{
    // The lobby screens as the Player runs them: clicks on the buttons that carry their purpose,
    // against the game server stand-in.
    [Collection("Engine")]
    public class ScreenJobTests
    {
        readonly GameServer.Server m_server = new GameServer.Server(0);
        readonly PlayerOptions m_options;

        public ScreenJobTests()
        {
            m_server.Start();
            // The prefs path is unique per test instance, so a test's first login makes a new
            // guest and never finds another test's token.
            m_options = new PlayerOptions { GamePort = m_server.Port, Script = true, Prefs = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N")) };
        }

        // A guest login (closing the daily reward of the day's first login), then the given lines;
        // the same prefs log in to the same account again.
        string Play(params string[] lines)
        {
            var output = new StringWriter();
            // The returned text covers the whole session, login included, which is why callers cut
            // it with Last.
            Begin(output, lines).Quit();
            return output.ToString();
        }

        // The same, with the Player left running to look at its objects (then Quit).
        Player Begin(TextWriter output, params string[] lines)
        {
            var player = new Player(m_options, output);
            player.Start();
            // The four login lines run before the caller's, so the given lines start on the main
            // screen with the reward dialog already closed.
            foreach (var line in new[] { "wait 2", "click GuestLoginButton", "wait 4", "click YesNoWithTitle/YesOnlyButton" }.Concat(lines))
                player.Execute(line);
            return player;
        }

        /// <summary>
        /// Single throws once the server holds a second account, so this property fits only tests
        /// with the one guest login.
        /// </summary>
        GameServer.Account Account
        {
            get { return m_server.Game.Accounts.Values.Single(); }
        }

        // The text after the last "show" (the screens as they are at the end).
        static string Last(string shown)
        {
            // For "scene: a … scene: b …" this returns "scene: b …". With no "scene: " at all,
            // LastIndexOf gives -1 and Substring throws.
            return shown.Substring(shown.LastIndexOf("scene: ", StringComparison.Ordinal));
        }

        [Fact]
        public void TheDaysFirstLoginShowsTheDailyRewardThenTheCoinAttributeIsStrengthened()
        {
            var output = new StringWriter();
            var player = new Player(m_options, output);
            player.Start();
            // One script goes through Run with a "show" before the reward dialog is closed, so the
            // first dump holds that dialog.
            player.Run(new StringReader(string.Join("\n", "wait 2", "click GuestLoginButton", "wait 4", "show",
                "click YesNoWithTitle/YesOnlyButton", "click AttributeButton", "wait 2", "show")));
            var shown = output.ToString();

            var login = shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal));
            Assert.Contains("dialog YesNoWithTitle", login);
            Assert.Contains(DataTableManager.GetString((ushort)5221), login);
            // One strengthening of attribute 2 costs 500: the 2000 coins a fresh account keeps
            // untouched, as in ATreasureAtTheMaxLevelOffersNoUpgrade, drop to 1500.
            Assert.Equal(1, Account.Bonus[2]);
            Assert.Equal(1500, Account.GoldCoin);
            Assert.Contains("CoinLabel 1500", Last(shown));
        }

        [Fact]
        public void TheMainScreenCountsDownToTheRankResetAndItsFriendRowOpensTheUserInfo()
        {
            var output = new StringWriter();
            var player = Begin(output, "wait 1", "show");
            // The reset time is read from the server after the first dump and turned into time
            // left, to compare with the label.
            var reset = DateTime.Parse((string)Account.User()["RankRestTime"]).ToUniversalTime() - DateTime.UtcNow;
            foreach (var line in new[] { "click OpenGameSettingUI", "wait 1", "click OpenRankUI", "wait 1", "show", "click FriendRank0", "wait 1" })
                player.Execute(line);
            // The row opened here belongs to the player, since its QuickID is the account's own.
            Assert.Equal(Account.QuickId, UnityEngine.Object.FindObjectOfType<UserInfoUI>().QuickID.text);
            player.Quit();

            var shown = output.ToString();
            // The label in the first dump is cut into a day count and hh:mm:ss. For example,
            // "NextRankResetTimeLabel 2 … 03:04:05" gives TimeSpan(2, 3, 4, 5).
            var label = Regex.Match(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)), @"NextRankResetTimeLabel \D*(\d+)\D+(\d\d):(\d\d):(\d\d)");
            Assert.True(label.Success);
            var left = new TimeSpan(int.Parse(label.Groups[1].Value), int.Parse(label.Groups[2].Value), int.Parse(label.Groups[3].Value), int.Parse(label.Groups[4].Value));
            // Three seconds either way allow for the time between the dump and reading the reset
            // time.
            Assert.InRange((reset - left).TotalSeconds, -3, 3);
            Assert.Contains("screen RankUI", Last(shown));
            // Opening the rank screen from the settings screen closes the settings screen.
            Assert.DoesNotContain("screen GameSettingsUI", Last(shown));
        }

        [Fact]
        public void TheEnergyTimerCountsDownToTheNextPoint()
        {
            Play();
            // These values are set after a first login and before the next, so that login loads 3
            // AP and a next point 5 minutes away.
            Account.Ap = 3;
            Account.ApNext = DateTime.UtcNow.AddMinutes(5);

            var output = new StringWriter();
            var player = Begin(output, "wait 1", "show");
            Assert.Equal(3f, UnityEngine.Object.FindObjectOfType<SpriteCounter>().Value);
            player.Quit();

            // Seconds are matched as [0-5]\d, so "04:58" gives 4 min 58 s, which must match the
            // real time left within 3 s.
            var label = Regex.Match(Last(output.ToString()), @"ActionPointRecoverTimeLabel (\d\d):([0-5]\d)");
            Assert.True(label.Success);
            var shown = new TimeSpan(0, int.Parse(label.Groups[1].Value), int.Parse(label.Groups[2].Value));
            Assert.InRange((Account.ApNext - DateTime.UtcNow - shown).TotalSeconds, -3, 3);
        }

        [Fact]
        public void TheAdWallButtonOpensTheSDKsAdWall()
        {
            var shown = Last(Play("click ADWall", "wait 1", "show"));

            // The SDK call is seen only as a log line in the dump.
            Assert.Contains("log: MiracleSDK.OpenADWall", shown);
        }

        [Fact]
        public void StartingWithNoEnergyOffersTheHeartShop()
        {
            Play();
            // With no AP left and the next point still 5 minutes off, StartButton cannot start a
            // run.
            Account.Ap = 0;
            Account.ApNext = DateTime.UtcNow.AddMinutes(5);

            var shown = Play("click StartButton", "wait 2", "show", "click YesNo/YesButton", "wait 1", "show");

            // The refusal is the dump before the last: still on the start screen, with the refusal
            // text.
            var refusal = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
            Assert.Contains("scene: startscreen", refusal);
            Assert.Contains(DataTableManager.GetString((ushort)5219), refusal);
            Assert.Contains("screen HeartShopUI", Last(shown));
            // Following the offer to the heart shop changes nothing on the account.
            Assert.Equal(0, Account.Ap);
        }

        [Fact]
        public void BuyARandomEffectItemFromTheItemShelf()
        {
            var shown = Last(Play("click Item5", "wait 1", "click FunctionButton", "wait 2", "show"));

            Assert.NotEqual(0, Account.Items[5]);
            // From 2000, the item takes 1200 coins, and the label shows the same 800 the server
            // holds.
            Assert.Equal(800, Account.GoldCoin);
            Assert.Contains("CoinLabel 800", shown);
        }

        [Fact]
        public void LevelUpACharacterFromItsInfoScreen()
        {
            var shown = Last(Play("click OpenCharacterUI", "wait 1", "click OpenCharacterInfoUI", "wait 1",
                "click CharacterInfoUI/LevelUpButton", "wait 2", "show"));

            // Level 1 goes to 2 for 1000 of the 2000 coins, and the info screen stays open showing
            // the new level.
            Assert.Equal(2, Account.Characters[1]);
            Assert.Equal(1000, Account.GoldCoin);
            Assert.Contains("CoinLabel 1000", shown);
            Assert.Contains("screen CharacterInfoUI", shown);
            Assert.Contains("LeveLabel 2", shown);
        }

        [Fact]
        public void BuyASecondCharacterSelectItAndTheFirstBecomesTheRelayPartner()
        {
            Play();
            // The account gets 5000 coins, of which the second character takes 3000, leaving 2000.
            Account.GoldCoin = 5000;

            var output = new StringWriter();
            // BuyButton is clicked a second time after the purchase. On an owned character it
            // selects that character, making character 2 current and character 1 the relay
            // partner.
            var player = Begin(output, "click OpenCharacterUI", "wait 1", "click AvailableCharModel_2/BuyButton", "wait 1", "click YesNo/YesButton", "wait 2",
                "click AvailableCharModel_2/BuyButton", "wait 1", "click OpenRelaySettingUI", "wait 1", "show");
            Assert.Equal(2, GameManager.Instance.CurrentCharacter.ID);
            Assert.Equal(1, GameManager.Instance.CurrentRelayCharacter.ID);
            player.Quit();

            Assert.True(Account.Characters.ContainsKey(2));
            Assert.Equal(2000, Account.GoldCoin);
            var relay = Last(output.ToString());
            Assert.Contains("screen RelaySelectUI", relay);
            Assert.Contains("btnLabel " + DataTableManager.GetString((ushort)5055), relay);
        }

        [Fact]
        public void LevelUpAPetFromItsInfoScreen()
        {
            var shown = Last(Play("click OpenPetUI", "wait 1", "click OpenPetInfoUI", "wait 1",
                "click SkateboardInfoUI/LevelUpButton", "wait 2", "show"));

            // Level 1 goes to 2 for 600 of the 2000 coins, and the upgrade screen is shown along
            // with the info screen.
            Assert.Equal(2, Account.SkateBoards[1]);
            Assert.Equal(1400, Account.GoldCoin);
            Assert.Contains("screen SkateboardInfoUI", shown);
            Assert.Contains("LevelLabel 2", shown);
            Assert.Contains("screen GetUpgradePetUI", shown);
        }

        [Fact]
        public void SelectASecondPet()
        {
            Play();
            // The server gives pet 2 before the next login, so its SelectPet button exists.
            Account.SkateBoards[2] = 1;

            var output = new StringWriter();
            var player = Begin(output, "click OpenPetUI", "wait 1", "click skareboard002/SelectPet", "wait 1", "show");
            Assert.Equal(2, GameManager.Instance.CurrentSkateboard.ID);
            player.Quit();
            Assert.Contains("SelectedLabel " + DataTableManager.GetString((ushort)5053), Last(output.ToString()));
            Assert.Contains("NotSelectLabel " + DataTableManager.GetString((ushort)5052), Last(output.ToString()));

            // A new Player with the same prefs logs in again and still finds pet 2 selected, so
            // the choice was stored.
            player = Begin(new StringWriter());
            Assert.Equal(2, GameManager.Instance.CurrentSkateboard.ID);
            player.Quit();
        }

        [Fact]
        public void BuyAPetInThePetShop()
        {
            Play();
            Account.GoldCoin = 8000;
            Account.SkateBoards[1] = Account.SkateBoards[2] = SpeedRunning.Config.GameConfig.MaxSkateBoardLevel;

            // pets at their last level are not drawn: pet 3 joins, then a second draw takes it up a level
            var shows = Play("click OpenPetUI", "wait 1", "click OpenPetShopUI", "wait 1", "click Item0/BuyPet", "wait 1", "click YesNo/YesButton", "wait 0.5", "show",
                "wait 2", "show", "click CloseGetNewPetUI", "click Item0/BuyPet", "wait 1", "click YesNo/YesButton", "wait 3", "show").Split("scene: ");

            // Splitting on "scene: " puts the text before the first dump in shows[0]. shows[1] is
            // 0.5 s after the first draw, shows[2] is 2 s later, and shows[3] is after the second
            // draw.
            string name = DataTableManager.GetString(((SkateboardData)DataTableManager.GetData(EnumDataTables.Skateboard, 3)).SkateboardNAME);
            Assert.Contains("screen PetSummon", shows[1]);
            // A new pet's message is text 5086 followed by the name, while a level-up's is the
            // name followed by text 5087; this is how the two draws are told apart.
            Assert.Contains("DescLabel " + DataTableManager.GetString((ushort)5086) + name, shows[2]);
            Assert.DoesNotContain("screen GetNewPetUI", shows[3]);
            Assert.Contains("DescLabel " + name + DataTableManager.GetString((ushort)5087), shows[3]);
            Assert.Equal(2, Account.SkateBoards[3]);
            // Two draws of 3000 each take 8000 down to 2000.
            Assert.Equal(2000, Account.GoldCoin);
            Assert.Equal(2, Account.GiftPoint);
        }

        [Fact]
        public void ThePetWikiListsEveryPetAndOpensOnesInfo()
        {
            var shown = Last(Play("click OpenPetWikiUI", "wait 2", "click OpenPetInfoFromWikiUI", "wait 1", "show"));

            Assert.Contains("screen PetWikiUI", shown);
            Assert.Contains("screen PetInfoFromWikiUI", shown);
            var pets = DataTableManager.GetAllDataOfOneType(EnumDataTables.Skateboard);
            // The dump indents each line by two spaces. One PetSkillLabel line per Skateboard
            // table row means every pet is listed.
            Assert.Equal(pets.Count, shown.Split('\n').Count(l => l.StartsWith("  PetSkillLabel ")));
            Assert.Contains("PetNameLabel " + DataTableManager.GetString(((SkateboardData)pets[0]).SkateboardNAME), shown.Substring(shown.IndexOf("screen PetInfoFromWikiUI", StringComparison.Ordinal)));
            // No "{0}" left means every formatted label had its value filled in.
            Assert.DoesNotContain("{0}", shown);
        }

        [Fact]
        public void BuyATreasureInTheTreasureShop()
        {
            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click OpenTreasureShopUI", "wait 1",
                "click Item1/BuyTreasure", "wait 1", "click YesNo/YesButton", "wait 2", "show"));

            Assert.Single(Account.Treasures);
            // The treasure costs all 20 jewels a fresh account starts with, as
            // AFullTreasureBoxRefusesTheShopOnTheClient finds them untouched.
            Assert.Equal(0, Account.Jewel);
            Assert.Contains("JewelLabel 0", shown);
        }

        [Fact]
        public void UnlockTheSecondTreasureSlotWithJewels()
        {
            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click centerPanel/UnlockButton", "wait 1",
                "click YesNo/YesButton", "wait 2", "show"));

            Assert.Equal(1, Account.Slots[1]);
            // Unlocking takes 12 jewels, so 20 go down to 8.
            Assert.Equal(8, Account.Jewel);
            Assert.Contains("JewelLabel 8", shown);
        }

        [Fact]
        public void SellATreasureFromTheBox()
        {
            Play();
            Account.Treasures[1] = 1;

            // the box a slot opened to choose from opens again to manage; the last treasure sold empties it at once
            var shown = Play("click OpenEquipmentUI", "wait 1", "click leftPanel/UseButton", "wait 2", "click CloseTreasureBoxUI", "click OpenTreasureBoxUI", "wait 2",
                "click Item0/icon_Lv/IconButton", "wait 1", "show", "click YesNoWithIconDescription/YesButton", "wait 2", "show");

            // Before the sale is confirmed, the icon opens a dialog that the dump before the last
            // shows with text 5387.
            var info = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
            Assert.Contains("dialog YesNoWithIconDescription", info);
            Assert.Contains("Label " + DataTableManager.GetString((ushort)5387), info);
            Assert.Empty(Account.Treasures);
            // Selling the one treasure adds 200 coins to the 2000, and the box then shows none
            // owned.
            Assert.Equal(2200, Account.GoldCoin);
            Assert.Contains("CoinLabel 2200", Last(shown));
            Assert.Contains("TreasureOwnedLabel 0", Last(shown));
        }

        [Fact]
        public void TheTreasureWikiOpensATreasuresInfo()
        {
            var shown = Last(Play("click OpenTreasureWikiUI", "wait 2", "click Item0/icon_Lv/IconButton", "wait 1", "show"));

            Assert.Contains("dialog YesNoWithIconDescription", shown);
            Assert.Contains("Name " + DataTableManager.GetString((ushort)1401), shown);
        }

        [Fact]
        public void EquipATreasureInTheFirstSlotFromTheBox()
        {
            Play();
            Account.Treasures[1] = 1;

            var output = new StringWriter();
            var player = Begin(output, "click OpenEquipmentUI", "wait 1", "click leftPanel/UseButton", "wait 2", "click Item0/icon_Lv/IconButton", "wait 1",
                "click YesNoWithIconDescription/YesButton", "wait 1", "show");
            // Equipping from the box closes the box and puts treasure 1 in slot 0 right away,
            // before any new login.
            Assert.Equal(1, GameManager.Instance.GetCurrentEquipedTreasure(0).ID);
            player.Quit();

            var shown = Last(output.ToString());
            Assert.DoesNotContain("screen TreasureBoxUI", shown);
            Assert.Contains("TreasureNameLabel " + DataTableManager.GetString((ushort)1401), shown);
        }

        [Fact]
        public void UpgradeATreasureWithCoins()
        {
            Play();
            Account.Treasures[1] = 1;

            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click OpenTreasureUpgradeUI", "wait 1", "click SelectTreasure", "wait 2",
                "click Item0/icon_Lv/IconButton", "wait 1", "click YesNoWithIconDescription/YesButton", "wait 1", "click coinUpgradeButton", "wait 2", "show"));

            Assert.Equal(2, Account.Treasures[1]);
            // The upgrade is paid in coins, leaving fewer than 2000, and the upgrade screen stays
            // open with its coin cost label.
            Assert.True(Account.GoldCoin < 2000);
            Assert.Contains("screen TreasureUpgradeUI", shown);
            Assert.Contains("coinCostLabel 200", shown);
        }

        [Fact]
        public void ATreasureAtTheMaxLevelOffersNoUpgrade()
        {
            Play();
            Account.Treasures[1] = SpeedRunning.Config.GameConfig.MaxTreasureLevel;

            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click OpenTreasureUpgradeUI", "wait 1", "click SelectTreasure", "wait 2",
                "click Item0/icon_Lv/IconButton", "wait 1", "click YesNoWithIconDescription/YesButton", "wait 1", "click coinUpgradeButton", "wait 2", "show"));

            Assert.Contains("NextSkillInfoLabel " + DataTableManager.GetString((ushort)5396), shown);
            // At the max level, the upgrade click changes neither the level nor the 2000 coins,
            // and text 5396 is shown for the next skill.
            Assert.Equal(SpeedRunning.Config.GameConfig.MaxTreasureLevel, Account.Treasures[1]);
            Assert.Equal(2000, Account.GoldCoin);
        }

        [Fact]
        public void ExpandTheTreasureBoxWithJewels()
        {
            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click OpenTreasureBoxUI", "wait 2", "click ExpandTreasureBox", "wait 1",
                "click YesNo/YesButton", "wait 2", "show"));

            Assert.Equal(11, Account.TreasureBoxCapacity);
            // Expanding takes 16 of the 20 jewels and raises the capacity to 11.
            Assert.Equal(4, Account.Jewel);
            Assert.Contains("TreasureMaxLabel 11", shown);
        }

        [Fact]
        public void AFullTreasureBoxRefusesTheShopOnTheClient()
        {
            Play();
            // A capacity of 1 with one treasure already owned leaves the box full before the shop
            // opens.
            Account.TreasureBoxCapacity = 1;
            Account.Treasures[1] = 1;

            var shown = Last(Play("click OpenEquipmentUI", "wait 1", "click OpenTreasureShopUI", "wait 1",
                "click Item1/BuyTreasure", "wait 1", "show"));

            Assert.Contains(DataTableManager.GetString((ushort)5395), shown);
            Assert.Single(Account.Treasures);
            // The refusal happens on the client: no treasure is added and the 20 jewels are
            // untouched.
            Assert.Equal(20, Account.Jewel);
        }

        [Fact]
        public void BuyCoinsWithJewelsInTheCoinShop()
        {
            // BuyCoin is clicked twice: the first purchase is confirmed, and the second leaves its
            // YesNo open for the dump.
            var shown = Last(Play("click OpenCoinShopUI", "wait 1", "click BuyCoin", "wait 1", "click YesNo/YesButton", "wait 2", "click BuyCoin", "wait 1", "show"));

            Assert.DoesNotContain(DataTableManager.GetString((ushort)5308), shown);
            Assert.Contains("dialog YesNo", shown);
            Assert.Equal(10, Account.Jewel);
            // One purchase trades 10 jewels for 1000 coins: 20 go to 10 and 2000 go to 3000.
            Assert.Equal(3000, Account.GoldCoin);
            Assert.Contains("CoinLabel 3000", shown);
            Assert.Contains("JewelLabel 10", shown);
        }

        [Fact]
        public void BuyEnergyInTheHeartShop()
        {
            var shown = Last(Play("click OpenHeartShopUI", "wait 1", "click BuyAP", "wait 1", "click YesNo/YesButton", "wait 2", "show"));

            Assert.Equal(18, Account.Jewel);
            // One AP costs 2 jewels, taking AP one above MaxAp.
            Assert.Equal(GameServer.Account.MaxAp + 1, Account.Ap);
            Assert.Contains("JewelLabel 18", shown);
            Assert.DoesNotContain(DataTableManager.GetString((ushort)5308), shown);
        }

        [Fact]
        public void DrawAGiftWithGiftPoints()
        {
            // With the points a fresh account has, the lottery button opens no lottery; the points
            // are then set to 100 for the draw.
            var shut = Last(Play("click OpenGiftPointsUI", "wait 1", "click OpenLotteryBtn", "wait 1", "show"));
            Account.GiftPoint = 100;
            long coins = Account.GoldCoin, jewels = Account.Jewel;
            int ap = Account.Ap;

            // the points drawn once, a second draw is refused and closes the lottery
            var shown = Play("click OpenGiftPointsUI", "wait 1", "click OpenLotteryBtn", "wait 1", "click BuyGift", "wait 1", "click YesNo/YesButton", "wait 2",
                "click BuyGift", "wait 1", "show", "click YesNo/YesOnlyButton", "wait 1", "show");

            Assert.DoesNotContain("screen GiftLotteryUI", shut);
            Assert.DoesNotContain("HowManyDraws", shut);
            Assert.Equal(0, Account.GiftPoint);
            // The single prize is counted in units of 300 coins, 1 jewel or 1 AP. A 300-coin prize
            // gives 1 + 0 + 0 = 1, and one jewel or one AP gives the same.
            Assert.Equal(1, (Account.GoldCoin - coins) / 300 + (Account.Jewel - jewels) + (Account.Ap - ap));
            var refusal = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
            Assert.Contains("screen GiftLotteryUI", refusal);
            // The second draw, with no points left, is refused with text 5290, and its YesOnly
            // button closes the lottery as well.
            Assert.Contains(DataTableManager.GetString((ushort)5290), refusal);
            Assert.DoesNotContain("screen GiftLotteryUI", Last(shown));
        }

        [Fact]
        public void WithBillingSupportedTheJewelShopOpensFromThePaymentChoiceAndAPurchaseStaysUnpaid()
        {
            var output = new StringWriter();
            var player = Begin(output);
            // The store's billing-supported event is raised after login, so the jewel shop goes
            // through the payment choice.
            Cynelor.Store.StoreEvents.OnBillingSupported();
            foreach (var line in new[] { "click OpenJewelShopUI", "wait 1", "show", "click WindowsPayment", "wait 1", "click BuyJewel", "wait 2", "show" })
                player.Execute(line);
            player.Quit();

            var shown = output.ToString();
            Assert.Contains("screen PaymentPlatformSelectUI", Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal))));
            Assert.Contains("screen DiamondShopUI", Last(shown));
            Assert.Contains(DataTableManager.GetString((ushort)5308), Last(shown));
            // The purchase is not paid: jewels stay at 20, no deposit is recorded, and text 5308
            // is shown.
            Assert.Equal(20, Account.Jewel);
            Assert.Equal(0, Account.DepositMoney);
        }

        [Fact]
        public void TheJewelShopSaysBillingIsNotSetUpWhileTheStoreAnswersUnsupported()
        {
            var shown = Last(Play("click OpenJewelShopUI", "wait 1", "show"));

            Assert.Contains("dialog YesNo", shown);
            // Without that event, as in this test, the jewel shop shows this message instead of
            // either shop screen.
            Assert.Contains("Please set up Google Play account before purchasing Diamonds!", shown);
            Assert.DoesNotContain("screen PaymentPlatformSelectUI", shown);
            Assert.DoesNotContain("screen DiamondShopUI", shown);
        }

        [Fact]
        public void ReceiveTheDailyRewardMail()
        {
            var shown = Last(Play("click OpenMailBox", "wait 1", "click receiverBtn", "wait 3", "show"));

            Assert.Empty(Account.MailBox);
            // The reward mail holds one AP, which takes AP above MaxAp, and collecting it opens no
            // dialog.
            Assert.Equal(GameServer.Account.MaxAp + 1, Account.Ap);
            Assert.Contains("ActionPointLabel +1", shown);
            Assert.DoesNotContain("dialog", shown);
            Assert.Contains("receiverBtnLbl " + DataTableManager.GetString((ushort)5243), shown);
        }

        [Fact]
        public void ReceiveAllMailTakesTwoDaysRewardsAndSaysTheBoxIsEmpty()
        {
            Play();
            // Moving LastLogin back a day makes the next login count as another day, so a second
            // reward mail arrives.
            Account.LastLogin = Account.LastLogin.AddDays(-1);

            var shown = Last(Play("click OpenMailBox", "wait 1", "click ReceiverAllMail", "wait 2", "show"));

            Assert.Empty(Account.MailBox);
            Assert.Equal(GameServer.Account.MaxAp + 2, Account.Ap);
            // Two mails of one AP each give MaxAp + 2, and text 5228 appears in a dialog once the
            // box is empty.
            Assert.Contains("ActionPointLabel +2", shown);
            Assert.Contains("dialog YesNo", shown);
            Assert.Contains(DataTableManager.GetString((ushort)5228), shown);
        }

        [Fact]
        public void GlobalRankingListsThePlayerAndTheOwnRowOpensTheUserInfoUntilItsCloseButton()
        {
            Play();
            // Ranks index 0 and index 2 show up as the first-place and third-place counts in the
            // user info.
            Account.Ranks[0] = 2;
            Account.Ranks[2] = 1;

            var shown = Play("click OpenGlobalRankUI", "wait 3", "click MyScoreDisplayer", "wait 1", "show", "click CloseUserInfoUI", "wait 1", "show");

            var info = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
            Assert.Contains("screen GlobalRankingUI", info);
            Assert.Contains("NameLabel " + Account.QuickId, info);
            Assert.Contains("screen UserInfoUI\n  Rank 1\n  AccountLevel 1\n  QuickID " + Account.QuickId, info);
            Assert.Contains("FirstRankCount 2\n  SecondRankCount 0\n  ThirdRankCount 1\n  FourthRankCount 0", info);
            // The close button removes the user info screen from the last dump.
            Assert.DoesNotContain("screen UserInfoUI", Last(shown));
        }

        [Fact]
        public void AnotherPlayersRowShowsTheirBestPlace()
        {
            Play();
            var other = new GameServer.Account { Guid = "other", QuickId = "100009", Score = 100 };
            other.Ranks[2] = 1;
            // The second account is put straight into the server's table; Account is not read
            // afterwards in this test.
            m_server.Game.Accounts[other.Guid] = other;

            var shown = Last(Play("click OpenGlobalRankUI", "wait 3", "click Row0", "wait 2", "show"));

            Assert.Contains("QuickID 100009", shown);
            // Ranks index 2 shows up as a best place of 3.
            Assert.Contains("HistoryHighRank 3", shown);
        }

        [Fact]
        public void InvitingFriendsWaitsForFacebook()
        {
            var shown = Play("click OpenInviteFriendsUI", "wait 1", "show", "wait 3", "show");

            // The message is in the first dump and gone from the second, 3 s later, and the invite
            // screen does not open in either.
            Assert.Contains("Coming soon!", Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal))));
            Assert.DoesNotContain("screen InviteFriendUI", shown);
            Assert.DoesNotContain("Coming soon!", Last(shown));
        }

        [Fact]
        public void MusicOffSilencesTheMusicAndStaysOffAtTheNextStart()
        {
            var output = new StringWriter();
            var player = Begin(output, "click OpenGameSettingUI", "wait 1", "click MusicToggle/Button", "wait 1", "show");
            var bgm = UnityEngine.Object.FindObjectOfType<AudioController>().GetComponent<UnityEngine.AudioSource>();
            // Turning music off sets the BGM source's volume to 0 at once.
            Assert.Equal(0f, bgm.volume);
            Assert.Contains("Label OFF", Last(output.ToString()));
            player.Quit();

            // A new Player on the same prefs starts with the volume still at 0, so the setting was
            // stored.
            player = Begin(new StringWriter());
            bgm = UnityEngine.Object.FindObjectOfType<AudioController>().GetComponent<UnityEngine.AudioSource>();
            Assert.Equal(0f, bgm.volume);
            player.Quit();
        }

        [Fact]
        public void ChoosingEnglishRestartsAtTheLoginInEnglish()
        {
            try
            {
                var shown = Play("click OpenGameSettingUI", "wait 1", "click LanguageSettingBtn", "wait 1", "click EnglishBtn", "wait 3", "show",
                    "click GuestLoginButton", "wait 4", "show");

                var login = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
                // After choosing English, the Player is back at the login scene in English, and a
                // second guest login shows the main screen in English.
                Assert.Contains("scene: loginscreen", login);
                Assert.Contains("NoticeLabel Tap To Enter", login);
                Assert.Contains("NextRankResetTimeLabel Ranking resets in", Last(shown));
            }
            finally
            {
                // LanguageSettingIndex is static, so it is set back to Traditional Chinese even
                // when an assert fails, leaving the language as it was for the tests that follow.
                StringData.LanguageSettingIndex = (int)StringData.LanguageDisplayIndex.TraditionalChinese;
            }
        }

        [Fact]
        public void ClaimADepositReward()
        {
            Play();
            Account.DepositMoney = 150;

            var shown = Last(Play("click OpenDepositRewardUI", "wait 2", "click GetDepositReward", "wait 3", "show"));

            // A deposit of 150 qualifies for reward 1, worth 5000 coins and 10 jewels: 2000 go to
            // 7000 and 20 go to 30.
            Assert.Contains(1, Account.DepositGot);
            Assert.Equal(7000, Account.GoldCoin);
            Assert.Equal(30, Account.Jewel);
            Assert.Contains("CoinLabel 7000", shown);
            // Lines are matched whole, including their two-space indent.
            Assert.Equal(2, shown.Split('\n').Count(l => l == "  [GetDepositReward]"));
            Assert.DoesNotContain("[GetButton]", shown);
        }

        [Fact]
        public void TheNoticeOpensInTheWebViewAndCloses()
        {
            var shown = Play("click OpenGameSettingUI", "wait 1", "click NoticesBtn", "wait 2", "show", "click HideWebView", "wait 1", "show");

            Assert.Contains("screen WebViewUI", Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal))));
            Assert.DoesNotContain("screen WebViewUI", Last(shown));
        }

        [Fact]
        public void LoadingsThatEndInTimeLeaveNoTimeoutForTheNext()
        {
            var output = new StringWriter();
            var player = Begin(output);
            var msg = SharedMsgUI.Instance;
            UnityEngine.EngineHost.Paced = false;
            for (int i = 0; i < 2; i++)
            {
                msg.ShowLoading(true);
                // Each loading lasts 0.75 of MaxLoadingTimeOut, so only a timer carried over
                // between them would reach the limit. With a 10 s limit, 7.5 s twice makes 15 s.
                // Unpaced frames run that game time without waiting on the clock.
                UnityEngine.EngineHost.Run(msg.MaxLoadingTimeOut * 0.75f);
                msg.ShowLoading(false);
            }
            UnityEngine.EngineHost.Paced = true;
            player.Execute("show");
            player.Quit();

            Assert.DoesNotContain("連線逾時", Last(output.ToString()));
        }

        [Fact]
        public void NotEnoughCoinsIsRefusedOnTheClientWithTheCoinShopOffered()
        {
            Play();
            // 500 coins do not cover the level-up, so the client refuses before asking the server,
            // and the account's level and coins stay unchanged.
            Account.GoldCoin = 500;

            var shown = Play("click OpenCharacterUI", "wait 1", "click OpenCharacterInfoUI", "wait 1",
                "click CharacterInfoUI/LevelUpButton", "wait 2", "show", "click YesNo/YesButton", "wait 1", "show");

            Assert.Equal(1, Account.Characters[1]);
            Assert.Equal(500, Account.GoldCoin);
            var refusal = shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal));
            Assert.Contains("dialog YesNo", Last(refusal));
            Assert.Contains(DataTableManager.GetString((ushort)5218), Last(refusal));
            Assert.Contains("screen CoinShopUI", Last(shown));
        }

        [Fact]
        public void NotEnoughJewelsIsRefusedOnTheClientWithTheJewelShopOffered()
        {
            Play();
            // With no jewels, the coin purchase is refused on the client with text 7839.
            Account.Jewel = 0;

            var output = new StringWriter();
            var player = Begin(output);
            // Billing is marked supported, so accepting the refusal leads to the payment choice,
            // the jewel shop's first step as in the billing test above.
            Cynelor.Store.StoreEvents.OnBillingSupported();
            foreach (var line in new[] { "click OpenCoinShopUI", "wait 1", "click BuyCoin", "wait 1", "show", "click YesNo/YesButton", "wait 1", "show" })
                player.Execute(line);
            player.Quit();

            var shown = output.ToString();
            var refusal = Last(shown.Substring(0, shown.LastIndexOf("scene: ", StringComparison.Ordinal)));
            Assert.Contains("dialog YesNo", refusal);
            Assert.Contains(DataTableManager.GetString((ushort)7839), refusal);
            Assert.Contains("screen PaymentPlatformSelectUI", Last(shown));
        }

        [Fact]
        public void ACharacterAtTheMaxLevelOffersNoLevelUp()
        {
            Play();
            Account.GoldCoin = 20000;

            // The same two lines are repeated 4 times, so four level-ups take the character from 1
            // to 5, the max level, with 20000 coins to pay for them.
            var levelUps = Enumerable.Repeat(new[] { "click CharacterInfoUI/LevelUpButton", "wait 2" }, 4).SelectMany(l => l);
            var shown = Last(Play(new[] { "click OpenCharacterUI", "wait 1", "click OpenCharacterInfoUI", "wait 1" }.Concat(levelUps).Concat(new[] { "show" }).ToArray()));

            Assert.Equal(5, SpeedRunning.Config.GameConfig.MaxCharacterLevel);
            Assert.Equal(5, Account.Characters[1]);
            Assert.Contains("LevelUpCostLabel " + DataTableManager.GetString((ushort)5065), shown);
            // At the max level, the button is missing from the dump and no dialog opens.
            Assert.DoesNotContain("[LevelUpButton]", shown);
            Assert.DoesNotContain("dialog", shown);
        }

        [Fact]
        public void APetAtTheMaxLevelShowsNoNextLevel()
        {
            Play();
            // Pet level 5 is set on the server, and the info screen then shows no next-level
            // attack label.
            Account.SkateBoards[1] = 5;

            var shown = Last(Play("click OpenPetUI", "wait 1", "click OpenPetInfoUI", "wait 1", "show"));

            Assert.Contains("LevelLabel 5", shown);
            Assert.DoesNotContain("NextAtkLabel", shown);
        }

        [Fact]
        public void AReservedItemTheCoinsNoLongerCoverIsDropped()
        {
            var output = new StringWriter();
            // Three strengthenings at 500 each take the 2000 coins down to 500. The No button then
            // closes the open dialog, and Item1 is clicked.
            var player = Begin(output, "click AttributeButton", "wait 3", "click AttributeButton", "wait 3", "click AttributeButton", "wait 3",
                "click YesNo/NoButton", "click Items/Item1", "wait 1", "show");
            // Item slot 0 ends up neither in use nor selected, and the coins stay at 500, so no
            // item was paid for.
            Assert.False(GameManager.Instance.GetItemUsing(0));
            Assert.False(UnityEngine.GameObject.Find("Item0").GetComponent<ItemSelection>().Selected);
            player.Quit();

            Assert.Equal(500, Account.GoldCoin);
            Assert.Contains("CoinLabel 500", Last(output.ToString()));
        }
    }
}
