/*
 * Runs lobby client requests against a real LobbyServer on a local port. The covered requests are
 * room listing and search, creation, joining, settings changes, member pushes, leaving and
 * kicking. A raw Connection is also used to send one proto and decode the reply frame by hand.
 * Clients are made through Client so that Dispose can wait for each of them to disconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Cynelor.LorviRex.Client;
using Cynelor.LorviRex.Client.Core;
using Cynelor.LorviRex.Client.Networking;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Proto;
using LorviRexServer;
using Xunit;

namespace Tests.Lobby
{
    public class LobbyJobTests : IDisposable
    {
        /// <summary>
        /// Port 0 is given and the real listening port is read back through server.Port.
        /// </summary>
        private readonly LobbyServer server = new LobbyServer(0);
        private readonly List<LobbyClientHost> clients = new List<LobbyClientHost>();

        private LobbyClientHost Client(string name)
        {
            var client = new LobbyClientHost(server, name);
            clients.Add(client);
            return client;
        }

        // The server goes first, so that no push races a client's own Close.
        public void Dispose()
        {
            server.Dispose();
            // Each client gets up to 5 s to notice the server has closed.
            foreach (var client in clients) SpinWait.SpinUntil(() => !client.Lobby.IsConnected, 5000);
        }

        [Fact]
        public void FetchRoomListFiltersAndFindRoomPicksTheMatch()
        {
            var a = Client("ann");
            var b = Client("bob");
            var c = Client("cid");
            // Ann's room fails the exact-name filter, so the one match is cid's room.
            a.CreateRoom("other", "", 4);
            c.CreateRoom("race-1", "race-1", 2);
            // Cid's room has 1 member, which is below 2, and a maximum of 2, so it passes every
            // condition of the filter.
            b.Request(new FetchRoomListRequestProxy {
                GameName = "SpeedRunning2", GameVersion = "1.0", QuerySize = 10, RoomName = "race-1", RoomNameRegex = string.Empty,
                RoomNameMatchType = StringMatchType.Exact, CurrentPlayerNumber = 2, CurrentPlayerNumberOperator = RelationalOperator.LT, MaxPlayerNumber = 2,
            });
            // FindRoom reads the list that the fetch above has just stored.
            Assert.Equal(c.Room.RoomId, b.Lobby.FindRoom());
        }

        [Fact]
        public void CreateRoomMakesTheLocalPlayerItsCreatorMember()
        {
            var a = Client("ann");
            a.CreateRoom("race", "pw", 4);
            Assert.Equal("race", a.Room.RoomName);
            Assert.Equal(4, a.Room.MaxPlayerNumber);
            Assert.Equal(1, a.Room.CurrentMemberCount);
            // The creator is the very local player object, not a copy with equal fields.
            Assert.Same(a.Lobby.LocalPlayer, a.Room.CreatorPlayer);
        }

        [Fact]
        public void JoinRoomWithItsPassword()
        {
            var a = Client("ann");
            var b = Client("bob");
            a.CreateRoom("race", "pw", 4);
            b.Join(a.Room.RoomId, "pw");
            Assert.Equal(a.Room.RoomId, b.Room.RoomId);
            Assert.Equal(2, b.Room.CurrentMemberCount);
            Assert.Equal("ann", b.Room.CreatorPlayer.DisplayName);
            Assert.Same(b.Lobby.LocalPlayer, b.Room.FindMemberByPlayerId(b.Id));
        }

        [Fact]
        public void CreatorChangesSettingsAndMembersSeeThem()
        {
            var a = Client("ann");
            var b = Client("bob");
            a.CreateRoom("race", "pw", 4);
            b.Join(a.Room.RoomId, "pw");
            a.Request(new ChangeRoomSettingsRequestProxy { RoomName = "locked", RoomPassword = "secret", MaxPlayerNumber = 2 });
            // Bob waits for the settings push, since only ann receives the reply to her own
            // request.
            b.Await(MessageId.RoomSettingsChanged);
            Assert.Equal("locked", b.Room.RoomName);
            Assert.Equal(2, b.Room.MaxPlayerNumber);
            // Two members with a new maximum of 2 make the room full.
            Assert.True(b.Room.IsMemberFull);
        }

        [Fact]
        public void MembersSeeJoinAndLeave()
        {
            var a = Client("ann");
            var b = Client("bob");
            a.CreateRoom("race", "pw", 4);
            b.Join(a.Room.RoomId, "pw");
            // Ann reads the push for bob's join, and bob's display name is resolved from ann's own
            // copy of the room.
            var joined = a.NextMemberEvent();
            Assert.Equal(RoomMemberEventType.Joined, joined.EventType);
            Assert.Equal(b.Id, joined.PlayerId);
            Assert.Equal("bob", a.Room.FindMemberByPlayerId(b.Id).DisplayName);

            b.Request(new LeaveRoomRequestProxy());
            // Bob's room is already cleared when his own leave reply has been handled.
            Assert.Null(b.Room);
            var left = a.NextMemberEvent();
            Assert.Equal(RoomMemberEventType.Left, left.EventType);
            Assert.Equal(b.Id, left.PlayerId);
            // NextMemberEvent has awaited the handled push, so the count no longer includes bob.
            Assert.Equal(1, a.Room.CurrentMemberCount);
        }

        [Fact]
        public void CreatorKicksAMember()
        {
            var a = Client("ann");
            var b = Client("bob");
            a.CreateRoom("race", "pw", 4);
            b.Join(a.Room.RoomId, "pw");
            a.NextMemberEvent();
            a.Request(new KickOutMemberRequestProxy { PlayerId = b.Id });
            // The kicked member receives a LeaveRoom message without having asked to leave.
            b.Await(MessageId.LeaveRoom);
            Assert.Null(b.Room);
            Assert.Equal(RoomMemberEventType.Left, a.NextMemberEvent().EventType);
            Assert.Equal(1, a.Room.CurrentMemberCount);
        }

        [Fact]
        public void RawConnectionSendsAProtoAndReceivesTheReply()
        {
            var data = new BlockingCollection<byte[]>();
            using (var connection = new Connection())
            {
                // The received slice is copied into its own array before it is queued.
                connection.DataReceived += (s, e) => data.Add(new ArraySegment<byte>(e.Data, e.Offset, e.Length).ToArray());
                Assert.True(connection.Connect(new IPEndPoint(IPAddress.Loopback, server.Port)));
                connection.Send(new RegisterTempPlayerRequestProxy { Username = "raw", Password = "raw", DisplayName = "raw" });

                byte[] frame;
                // This assumes the whole reply arrives in one DataReceived call.
                Assert.True(data.TryTake(out frame, 5000));
                int consumed;
                // The filter splits the frame into a key holding the message id and a body that
                // holds the serialized reply.
                var package = new LobbyReceiveFilter().Filter(new ArraySegment<byte>(frame), out consumed);
                var reply = new RegisterTempPlayerResponseProxy();
                reply.Deserialize(package.Body.Body);
                Assert.Equal(MessageId.RegisterTempPlayer, (MessageId)package.Key.MessageId);
                Assert.True(reply.PlayerId > 0);
            }
        }
    }
}
