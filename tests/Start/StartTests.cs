/*
 * Runs the Player in script mode through the guest login against a GameServer.Server created with
 * port 0, with the actual port read back from server.Port. Options gives each test a new prefs
 * path under the temp folder, so no saved token carries over. Play starts the Player, feeds it the
 * newline-joined script lines, and returns everything the Player wrote, including the output of
 * the final "show". One test lets the login create an account and checks the main screen; the
 * other seeds an unknown guest token and checks the refusal.
 */
using System;
using System.IO;
using System.Linq;
using SpeedRunning.Player;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    // The start as the Player runs it, against the game server stand-in.
    [Collection("Engine")]
    public class StartTests
    {
        static PlayerOptions Options(GameServer.Server server)
        {
            // The prefs folder name holds a new GUID, so it names a path no earlier run has used.
            // It is not created here, so a test that seeds prefs must create it first.
            return new PlayerOptions { GamePort = server.Port, Script = true, Prefs = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")) };
        }

        static string Play(PlayerOptions options, params string[] lines)
        {
            var output = new StringWriter();
            var player = new Player(options, output);
            player.Start();
            player.Run(new StringReader(string.Join("\n", lines)));
            return output.ToString();
        }

        [Fact]
        public void GuestLoginBringsUpTheMainScreenWithTheAccount()
        {
            var server = new GameServer.Server(0);
            server.Start();

            var shown = Play(Options(server), "wait 3", "click GuestLoginButton", "wait 6", "show");

            // Single fails unless the guest login created exactly one account, and its values are
            // what the main screen must show.
            var account = server.Game.Accounts.Values.Single();
            Assert.Contains("screen MainUI", shown);
            Assert.DoesNotContain("screen LoginUI", shown);
            Assert.Contains("QuickIdLabel ID: " + account.QuickId, shown);
            Assert.Contains("CoinLabel " + account.GoldCoin, shown);
            Assert.Contains("JewelLabel " + account.Jewel, shown);
        }

        [Fact]
        public void AGuestTokenTheServerDoesNotKnowIsRefused()
        {
            var server = new GameServer.Server(0);
            server.Start();
            var options = Options(server);
            Directory.CreateDirectory(options.Prefs);
            // The token is written to the same folder the Player's options point at, so the guest
            // login presents a token this new server never issued.
            PlayerPrefs.Folder = options.Prefs;
            PlayerPrefs.SetString("token-guest", "0123456789abcdef");
            PlayerPrefs.Save();

            var shown = Play(options, "wait 3", "click GuestLoginButton", "wait 3", "show");

            Assert.Contains("dialog YesNo", shown);
            // The expected text is looked up by the current language index and the GuidInvalid
            // error code, so it follows whichever language the table is set to.
            Assert.Contains(StringIdConst.PreDefinedMsgs[StringData.LanguageSettingIndex][(int)SpeedRunning.Schema.Json.LoginResponseSchema.LoginError.GuidInvalid], shown);
            Assert.Contains("screen LoginUI", shown);
            Assert.Empty(server.Game.Accounts);
        }
    }
}
