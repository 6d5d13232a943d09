/*
 * Plays multiplayer end to end with a real game server, a lobby server and a scripted Player that
 * runs the game in process. Plain LobbySystem peers take the place of the other games. The
 * constructor logs in as a guest, and each test then drives the game with script lines such as
 * click, type and wait. Peers send and read the game's custom calls as FlatBuffers lists.
 * Conditions are polled with Until while the engine runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cynelor.LorviRex;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;
using FlatBuffers;
using LorviRexServer;
using SpeedRunning.Player;
using Tests.Lobby;
using UnityEngine;
using Xunit;

namespace Tests.Multi
{
    // Multiplayer from the start: the game (the Player in process) and plain LobbySystem peers, which play the other games by hand,
    // in rooms of the lobby server stand-in.
    [Collection("Engine")]
    public class MultiplayerTests : IDisposable
    {
        /// <summary>
        /// Port 0 is given to both servers, and the real ports are passed to the player options.
        /// </summary>
        readonly GameServer.Server m_gameServer = new GameServer.Server(0);
        readonly LobbyServer m_lobby = new LobbyServer(0);
        readonly List<Peer> m_peers = new List<Peer>();
        Player m_player;

        public MultiplayerTests()
        {
            m_gameServer.Start();
            // Script mode lets Execute drive the game, and a fresh prefs path per test keeps saved
            // settings from carrying over between tests.
            m_player = new Player(new PlayerOptions { GamePort = m_gameServer.Port, LobbyPort = m_lobby.Port, Script = true,
                Prefs = Path.Combine(Path.GetTempPath(), "multi-" + Guid.NewGuid().ToString("N")) }, new StringWriter());
            // The list is cleared before Start, so the game's own runner is the first entry it
            // gets.
            MultiplayerManager.NetworkPlayers.Clear();
            m_player.Start();
            Do("wait 3", "click GuestLoginButton", "wait 6");
        }

        // The static list of runners outlives the engine's reset: each test starts and ends with it empty, as a new process.
        public void Dispose()
        {
            // The lobby is disposed before the peers close and the player quits, and the static
            // runner list is cleared last.
            m_lobby.Dispose();
            foreach (var p in m_peers) p.Host.Lobby.Close();
            m_player.Quit();
            MultiplayerManager.NetworkPlayers.Clear();
        }

        void Do(params string[] lines)
        {
            foreach (var l in lines) m_player.Execute(l);
        }

        /// <summary>
        /// Returns whether the condition became true within the given seconds, 10 by default.
        /// </summary>
        static bool Until(Func<bool> condition, float seconds = 10)
        {
            return EngineHost.RunUntil(condition, seconds);
        }

        static MultiplayerManager Game { get { return MultiplayerManager.Instance; } }

        static GameObject Find(string path)
        {
            return Player.Find(path);
        }

        /// <summary>
        /// The peer is tracked for Dispose before it joins. Join uses the room name as the
        /// password, as the game's rooms do.
        /// </summary>
        Peer JoinPeer(string name, string roomName = "RandomGame")
        {
            var peer = new Peer(m_lobby, name);
            m_peers.Add(peer);
            peer.Join(roomName);
            return peer;
        }

        // The game finds no room, creates one and shows itself on the room screen; a peer joins, gets the room's buffered calls
        // from the game, sends its own player; chat both ways; the host kicks the peer, then leaves.
        [Fact]
        public void FindMatchJoinCallsChatKickAndLeave()
        {
            Do("click FindMatch");
            // A count of one means the game's own runner exists in its new room.
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 1));
            Assert.True(Game.IsMasterClient);
            Assert.Contains("screen MultiplayerRoomUI", m_player.Show());
            Assert.NotNull(Find("MultiplayerRoomUI/StartButton"));

            var peer = JoinPeer("Peer");
            // InitialRoomMessageReceived ends the room's buffered calls, so the calls before it
            // can be checked with Got.
            Assert.True(Until(() => peer.Got("InitialRoomMessageReceived")));
            // The prefix match on the game's own id confirms that the buffered calls include the
            // game's player.
            Assert.True(peer.Got("OnPlayerCreating(" + Game.LocalPlayerId + ","));
            peer.Broadcast("OnPlayerCreating", peer.Id, 1, 1, "Peer", (int)PlayerColor.Yellow, "", "peer-guid");
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 2));
            // The peer's player takes seat 1, since seat 0 is the host's.
            Assert.Equal("Peer", Find("Spot1/Name").GetComponent<UILabel>().text);

            Do("click OpenChatWindowUI", "type Chat/Input hello", "click SendButton");
            Assert.True(Until(() => peer.Got("OnChatTextSubmit(")));
            // The chat text is the last parameter, so the call ends in ",hello)".
            Assert.EndsWith(",hello)", peer.Last("OnChatTextSubmit("));
            peer.Broadcast("OnChatTextSubmit", "Peer", "1", (int)PlayerColor.Yellow, "hi there");
            Assert.True(Until(() => Find("Chat/TextList/Label").GetComponent<UILabel>().text.Contains("Peer:hi there")));
            Do("click CloseChatWindowUI");

            Do("click Spot1/KickOut");
            Assert.True(Until(() => peer.Host.Room == null));
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 1));
            // Kicking clears that seat's name label to an empty string.
            Assert.Equal(string.Empty, UnitySingleton<UIManager>.Instance.MultiplayerRoomUI.GetComponent<MultiplayerRoomUI>().PlayerNames[1].text);

            Do("click BackButton", "wait 3");
            Assert.Contains("screen MainUI", m_player.Show());
            // Going back to the main page empties the runner list and drops the master role.
            Assert.Empty(MultiplayerManager.NetworkPlayers);
            Assert.False(Game.IsMasterClient);
        }

        // The host starts with a peer in the room: NPCs fill the empty seats, every member gets the start, the race scene loads
        // with the multiplayer HUD; positions travel both ways during the race; the game's result reaches the game server.
        [Fact]
        public void StartFillsTheRoomWithNPCsAndRaces()
        {
            Do("click FindMatch");
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 1));
            var peer = JoinPeer("Peer");
            Assert.True(Until(() => peer.Got("InitialRoomMessageReceived")));
            peer.Broadcast("OnPlayerCreating", peer.Id, 1, 1, "Peer", (int)PlayerColor.Yellow, "", "peer-guid");
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 2));
            Do("wait 11");

            // YesButton answers the question about filling empty seats with NPCs.
            Do("click StartButton", "click YesButton");
            Assert.True(Until(() => peer.Got("OnStartGame(")));
            // Two members in a room of four leave two empty seats, so exactly two NPC creations
            // must reach the peer.
            Assert.Equal(2, peer.Count("CreateNPCInstance("));
            Assert.True(Until(() => SceneManager_OLD.IsLastLoadedScene(UnitySingleton<GameManager>.Instance.StartLevelName)));
            Assert.Equal(4, MultiplayerManager.NetworkPlayers.Count);
            Assert.Equal(2, MultiplayerManager.NetworkPlayers.Count(p => p.IsNPC));
            Assert.True(Until(() => Find("MultiPlayerLevelUI") != null));

            // The game sends positions to the peer during the race, and the wait allows 30 s for
            // the first one.
            Assert.True(Until(() => peer.Got("CorrectPosition("), 30));
            // Position arguments go as the text forms of a Vector3 and a Vector2.
            peer.Broadcast("NetworkPlayerForcedSyncPosition", "(42.5, 3.0, 0.0)", "(0.0, 0.0)");
            var remote = MultiplayerManager.NetworkPlayers.Single(p => p.NetworkPlayerId == peer.Id);
            Assert.True(Until(() => Mathf.Abs(remote.transform.position.x - 42.5f) < 0.01f));

            EngineHost.Paced = false;
            Assert.True(Until(() => Find("LevelCompleteUI") != null, 120));
            Do("click ConfirmButton");
            // The single account on the game server must have gained EXP from the confirmed
            // result.
            Assert.True(Until(() => m_gameServer.Game.Accounts.Values.Single().Exp > 0));
            // The scripted player's output must show no exception during the whole run.
            Assert.DoesNotContain("Exception", m_player.Show());
        }

        // A full room: four members, the start goes without the NPC question; the room is locked so no one else finds it.
        [Fact]
        public void AFullRoomStartsAtOnceAndIsLocked()
        {
            Do("click FindMatch");
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 1));
            // Each joining peer raises the count by one, and it is i + 2 because the game's runner
            // is already in the list.
            for (int i = 0; i < 3; i++)
            {
                var peer = JoinPeer("Peer" + i);
                Assert.True(Until(() => peer.Got("InitialRoomMessageReceived")));
                // Adding i to Yellow gives each peer its own color.
                peer.Broadcast("OnPlayerCreating", peer.Id, 1, 1, "Peer" + i, (int)PlayerColor.Yellow + i, "", "guid" + i);
                Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == i + 2));
            }

            Do("click StartButton");
            Assert.True(Until(() => m_peers[0].Got("OnStartGame(")));
            Assert.Equal(0, m_peers[0].Count("CreateNPCInstance("));
            // The full room is renamed, so a search for RandomGame no longer finds it.
            Assert.True(Until(() => m_peers[0].Host.Room.RoomName == "LockedGame"));
        }

        // The password screen: fewer than six digits do nothing; a wrong password finds no room and makes a room of its own.
        [Fact]
        public void AWrongPasswordMakesAnotherRoom()
        {
            var owner = new Peer(m_lobby, "Owner");
            m_peers.Add(owner);
            // The owner's room name and password are both ROOM123456, which the game's input of
            // 654321 does not match.
            owner.Host.CreateRoom("ROOM123456", "ROOM123456", MultiplayerManager.MaxPlayersPerRoom);

            // Only three digits are typed, so no player is made and the password screen stays
            // open.
            Do("click OpenMultiplayerPasswordUI", "type MultiplayerPasswordUI/Input 123", "click SetPassword", "wait 1");
            Assert.Null(Game.MyPlayer);
            Assert.NotNull(Find("MultiplayerPasswordUI"));

            Do("type MultiplayerPasswordUI/Input 654321", "click SetPassword");
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 1));
            Assert.True(Game.IsMasterClient);
            // The game made its own room, and the owner is still alone in ROOM123456.
            Assert.Equal(1, owner.Host.Room.CurrentMemberCount);
        }

        // The host leaves the room before the start: the game, next in the room, becomes its master with start and kick buttons,
        // and an NPC fills each of the three empty seats, the host's among them.
        [Fact]
        public void WhenTheHostLeavesTheGameTakesOver()
        {
            var owner = new Peer(m_lobby, "Owner");
            m_peers.Add(owner);
            // The name, password and app version are those the game searches with, so FindMatch
            // joins this room.
            owner.Host.Request(new CreateRoomRequestProxy { RoomName = "RandomGame", RoomPassword = "RandomGame",
                MaxPlayerNumber = MultiplayerManager.MaxPlayersPerRoom, GameName = "SpeedRunning2", GameVersion = GLOBALCONST.APP_VERSION });
            // The owner answers joins before the game joins, so the game receives the owner's
            // player and the end of the initial messages.
            owner.AnswerJoins();

            Do("click FindMatch");
            // Two runners are the owner's forwarded player and the game's own.
            Assert.True(Until(() => MultiplayerManager.NetworkPlayers.Count == 2));
            Assert.False(Game.IsMasterClient);
            Assert.Null(Find("MultiplayerRoomUI/StartButton"));

            owner.Host.Request(new LeaveRoomRequestProxy());
            Assert.True(Until(() => Game.IsMasterClient && Find("MultiplayerRoomUI/StartButton") != null));

            Do("click StartButton", "click YesButton");
            var names = UnitySingleton<UIManager>.Instance.MultiplayerRoomUI.GetComponent<MultiplayerRoomUI>().PlayerNames;
            // The label check counts names starting with "NPC" and must reach three.
            Assert.True(Until(() => names.Count(n => n.text.StartsWith("NPC")) == 3));
        }

        // Another player's game, played by hand: a plain LobbySystem that reads and sends the game's custom calls.
        sealed class Peer
        {
            public readonly LobbyClientHost Host;
            /// <summary>
            /// Read can run on a different thread from the tests' queries, so every access to the
            /// list locks it.
            /// </summary>
            readonly List<string> m_calls = new List<string>();

            public Peer(LobbyServer server, string name)
            {
                Host = new LobbyClientHost(server, name);
                // Broadcast and forwarded payloads are both read as a NetworkCustomCallList.
                Host.Lobby.BroadcastRoomReceived += (s, e) => Read(e.Data);
                Host.Lobby.ForwardMessageReceived += (s, e) => Read(e.Data);
            }

            public int Id { get { return Host.Id; } }

            void Read(ArraySegment<byte> data)
            {
                var list = NetworkCustomCallList.GetRootAsNetworkCustomCallList(data.ToByteBuffer());
                lock (m_calls)
                {
                    for (int i = 0; i < list.ItemsLength; i++)
                    {
                        var c = list.GetItems(i);
                        // Each call is stored as text, such as "Foo(1,a)", with its parameters
                        // joined by commas.
                        m_calls.Add(c.FunctionName + "(" + string.Join(",", Enumerable.Range(0, c.ParamLength).Select(c.GetParam)) + ")");
                    }
                }
            }

            public bool Got(string call) { return Count(call) > 0; }
            /// <summary>
            /// The match is on a prefix, so "OnPlayerCreating(5," counts only calls whose first
            /// parameter is 5.
            /// </summary>
            public int Count(string call) { lock (m_calls) return m_calls.Count(c => c.StartsWith(call)); }
            /// <summary>
            /// Enumerable.Last throws when no call matches, so callers check with Got first.
            /// </summary>
            public string Last(string call) { lock (m_calls) return m_calls.Last(c => c.StartsWith(call)); }

            public void Join(string roomName)
            {
                Host.Request(new FetchRoomListRequestProxy { GameName = "SpeedRunning2", GameVersion = GLOBALCONST.APP_VERSION, QuerySize = 10,
                    RoomName = roomName, RoomNameMatchType = StringMatchType.Exact });
                // Value throws if the fetch found no room of that name.
                Host.Request(new RequestToJoinRoomRequestProxy { RoomId = Host.Lobby.FindRoom().Value, RoomPassword = roomName,
                    GameName = "SpeedRunning2", GameVersion = GLOBALCONST.APP_VERSION });
            }

            // As a master's game does: a joiner gets the master's player and the end of the room's initial messages.
            public void AnswerJoins()
            {
                Host.Lobby.RoomMemberInfoChanged += (s, e) =>
                {
                    // Only Joined events get an answer, and leaving members are ignored.
                    if (e.EventType != RoomMemberEventType.Joined) return;
                    // Forwarding sends the calls only to the joining player, not to the whole
                    // room.
                    Forward(e.PlayerId, "OnPlayerCreating", Id, 1, 1, "Owner", (int)PlayerColor.Red, "", "owner-guid");
                    Forward(e.PlayerId, "InitialRoomMessageReceived");
                };
            }

            public void Broadcast(string function, params object[] args)
            {
                // The request is not awaited, so the call returns before the server has handled
                // it.
                Host.Lobby.Request(new BroadcastRoomRequestProxy { Data = Calls(function, args) });
            }

            void Forward(int target, string function, params object[] args)
            {
                Host.Lobby.Request(new ForwardMessageRequestProxy { TargetPlayerId = target, Data = Calls(function, args) });
            }

            ArraySegment<byte> Calls(string function, object[] args)
            {
                var fbb = new FlatBufferBuilder(256);
                // The strings and the parameter vector are created before StartNetworkCustomCall,
                // because FlatBuffers allows no new objects while a table is being built.
                var name = fbb.CreateString(function);
                // Every argument is sent as its ToString text.
                var param = NetworkCustomCall.CreateParamVector(fbb, args.Select(a => fbb.CreateString(a.ToString())).ToArray());
                NetworkCustomCall.StartNetworkCustomCall(fbb);
                // The caller id is the peer's own player id.
                NetworkCustomCall.AddCallerId(fbb, Id);
                NetworkCustomCall.AddFunctionName(fbb, name);
                NetworkCustomCall.AddParam(fbb, param);
                var call = NetworkCustomCall.EndNetworkCustomCall(fbb);
                var items = NetworkCustomCallList.CreateItemsVector(fbb, new[] { call });
                NetworkCustomCallList.StartNetworkCustomCallList(fbb);
                NetworkCustomCallList.AddItems(fbb, items);
                // Finish makes the list the buffer's root, and the finished bytes are returned as
                // a segment.
                fbb.Finish(NetworkCustomCallList.EndNetworkCustomCallList(fbb).Value);
                return fbb.ToArraySegment();
            }
        }
    }
}
