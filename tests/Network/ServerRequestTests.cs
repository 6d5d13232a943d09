/*
 * Sends ServerRequest commands through the game's own components, stepping engine frames, and
 * checks what the replies from an in-process GameServer.Server do to the dialog and to
 * GameManager. The constructor builds one inactive root with the network, game and UI components,
 * points TreenetService at the server's port and then activates it. Account creates the player on
 * the server and stores its guid as the guest token, Login sends GuestLogin, and Call and Until
 * step frames until the reply is handled.
 */
using System;
using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
    // ServerRequest commands as the game calls them, through TreenetService and the reply dispatch, against the GameServer stand-in.
    [Collection("Engine")]
    public class ServerRequestTests : IDisposable
    {
        /// <summary>
        /// Built with port 0; the client is given Port only after Start, so it connects to whatever
        /// port the server has by then.
        /// </summary>
        readonly GameServer.Server m_server = new GameServer.Server(0);
        readonly GameManager m_game;
        readonly ServerRequest m_request;
        readonly YesNoUI m_yesNo;
        readonly SceneManager_OLD m_scenes;

        public ServerRequestTests()
        {
            EngineHost.Reset();
            m_server.Start();
            DataTableManager.Instance.LoadTable();
            var root = new GameObject("Game");
            // The root stays inactive while the components are added, so none of them starts up
            // before its siblings and the message UI exist.
            root.SetActive(false);
            root.AddComponent<DebugManager>();
            root.AddComponent<TreenetService>().Port = m_server.Port;
            m_request = root.AddComponent<ServerRequest>();
            m_game = root.AddComponent<GameManager>();
            m_game.FileServerUrl = "http://127.0.0.1:1/";    // the login starts the file update: no fixed address
            root.AddComponent<UIManager>();
            m_scenes = root.AddComponent<SceneManager_OLD>();
            root.AddComponent<MultiplayerManager>();
            m_scenes.enabled = false;
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/SharedMsgUI"), root.transform);
            root.SetActive(true);
            m_yesNo = SharedMsgUI.Instance.YesNoGameObject.GetComponent<YesNoUI>();
            EngineHost.Step();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            m_server.Stop();
        }

        // A returning player's account on the server, ready for GuestLogin.
        GameServer.Account Account()
        {
            // The login goes straight to the server's handler. The user comes back as a JSON
            // string inside the reply, so it takes a second parse to read its Guid.
            var reply = JsonNode.Parse(m_server.Game.Handle("{\"function\":\"login\",\"param\":{}}"));
            var guid = (string)JsonNode.Parse((string)reply["param"]["user"])["Guid"];
            PlayerPrefs.SetString("token-guest", guid);
            PlayerPrefs.SetInt("tutorial_done", 1);
            return m_server.Game.Accounts[guid];
        }

        // Runs frames until the command is sent and its reply handled.
        void Call(Action command)
        {
            // Waiting for CanSendNext to turn false first shows the command has been sent; waiting
            // only for true could return before it leaves.
            command();
            Until(() => !m_request.CanSendNext);
            Until(() => m_request.CanSendNext);
        }

        static void Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 10, "no reply");
                EngineHost.Step();
                Thread.Sleep(1);
            }
        }

        void Login()
        {
            Call(() => m_request.GuestLogin());
        }

        [Fact]
        public void ExpiredTokenShowsTheSystemMessage()
        {
            var account = Account();
            Login();
            // Changing Access on the server leaves the token the client logged in with out of date
            // for the next command.
            account.Access = "elsewhere";
            Call(() => m_request.BuyCoin(6));
            Until(() => m_yesNo.gameObject.activeSelf);
            Assert.Equal(StringIdConst.PreDefinedMsgs[StringData.LanguageSettingIndex][3], m_yesNo.TextLabel.text);
            Assert.Equal(20u, m_game.Diamond);
        }

        [Fact]
        public void IapReceiptIsNotPaid()
        {
            Account();
            Login();
            Call(() => m_request.BuyIap("receipt", "signature"));
            Assert.Equal("-20", m_yesNo.TextLabel.text);    // ServerResult.ERR_INVALID_RECEIPT
            Assert.Equal(20u, m_game.Diamond);
        }

        // The client's own idle disconnect is no read error; the next command connects again.
        [Fact]
        public void IdleDisconnectLogsNoReadErrorAndTheNextCommandReconnects()
        {
            Account();
            Login();
            string logged = "";
            Application.logMessageReceived += (m, s, t) => logged += m;
            m_request.MaxIdleTime = 0.1f;
            for (int i = 0; i < 5; i++)    // a socket closed under the read fails it only now and then
            {
                // Each round waits until TreenetService is no longer working, that is until the
                // idle timeout has closed the connection, before it sends.
                Until(() => !TreenetService.Instance.IsWorking);
                Call(() => m_request.BuyIap("receipt", "signature"));
            }
            Assert.DoesNotContain("Treenet", logged);
        }
    }
}
