/*
 * Wraps one LobbySystem client so that tests can make lobby calls one after another. The
 * constructor connects, registers a temporary player and returns only once the registration reply
 * has been handled. Every later Request sends a proto and blocks until a message with the same id
 * has been received.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Cynelor.LorviRex;
using Cynelor.LorviRex.Client;
using Cynelor.LorviRex.Client.Models;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;
using LorviRexServer;

namespace Tests.Lobby
{
    // A LobbySystem joined as MultiplayerManager joins it: connect, register, then requests awaited through MessageReceived.
    sealed class LobbyClientHost
    {
        public readonly LobbySystem Lobby = new LobbySystem();
        /// <summary>
        /// Member-change events are queued here for NextMemberEvent and for tests to read.
        /// </summary>
        public readonly BlockingCollection<RoomMemberInfoChangedEventArgs> MemberEvents = new BlockingCollection<RoomMemberInfoChangedEventArgs>();
        /// <summary>
        /// Receives the id of every message the lobby reports, in arrival order, and Await consumes
        /// them.
        /// </summary>
        private readonly BlockingCollection<MessageId> m_messages = new BlockingCollection<MessageId>();

        public LobbyClientHost(LobbyServer server, string name)
        {
            // Both handlers are attached before connecting, so no reply or push can arrive unseen.
            Lobby.MessageReceived += (s, e) => m_messages.Add(e.MessageId);
            Lobby.RoomMemberInfoChanged += (s, e) => MemberEvents.Add(e);
            Lobby.BeginConnect("127.0.0.1", server.Port);
            // BeginConnect does not block, so the constructor polls IsConnected for up to 5 s.
            if (!SpinWait.SpinUntil(() => Lobby.IsConnected, 5000)) throw new TimeoutException("connect");
            Request(new RegisterTempPlayerRequestProxy { Username = name, Password = name, DisplayName = name });
        }

        public int Id { get { return Lobby.LocalPlayer.PlayerId; } }
        public IRoom Room { get { return Lobby.LocalPlayer.CurrentRoom; } }

        /// <summary>
        /// The proto's own MessageId is the id awaited, so only replies of the same type end the
        /// wait.
        /// </summary>
        public void Request(IProtoSerializable proto)
        {
            Lobby.Request(proto);
            Await(proto.MessageId);
        }

        public void Await(MessageId id)
        {
            // Ids that do not match are taken and dropped. The wait fails only when no message at
            // all arrives for 5 s, so the total time can run longer.
            MessageId got;
            while (m_messages.TryTake(out got, 5000)) if (got == id) return;
            throw new TimeoutException(id.ToString());
        }

        // Waits until the next member push is handled (the event is raised before a leaver is removed).
        public RoomMemberInfoChangedEventArgs NextMemberEvent()
        {
            // The message is awaited first, so the member event queued by the handler is already
            // available.
            Await(MessageId.RoomMemberInfoChanged);
            RoomMemberInfoChangedEventArgs e;
            if (!MemberEvents.TryTake(out e, 5000)) throw new TimeoutException("member event");
            return e;
        }

        public void CreateRoom(string name, string password, byte max)
        {
            Request(new CreateRoomRequestProxy { RoomName = name, RoomPassword = password, MaxPlayerNumber = max, GameName = "SpeedRunning2", GameVersion = "1.0" });
        }

        public void Join(int roomId, string password)
        {
            Request(new RequestToJoinRoomRequestProxy { RoomId = roomId, RoomPassword = password, GameName = "SpeedRunning2", GameVersion = "1.0" });
        }
    }
}
