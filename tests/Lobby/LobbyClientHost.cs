using System;
using System.Collections.Concurrent;
using System.Text;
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
        public readonly BlockingCollection<RoomMemberInfoChangedEventArgs> MemberEvents = new BlockingCollection<RoomMemberInfoChangedEventArgs>();
        public readonly BlockingCollection<string> Received = new BlockingCollection<string>();
        private readonly BlockingCollection<MessageId> m_messages = new BlockingCollection<MessageId>();

        public LobbyClientHost(LobbyServer server, string name, string host = "127.0.0.1")
        {
            Lobby.MessageReceived += (s, e) => m_messages.Add(e.MessageId);
            Lobby.RoomMemberInfoChanged += (s, e) => MemberEvents.Add(e);
            Lobby.ForwardMessageReceived += (s, e) => Received.Add("forward " + Text(e.Data));
            Lobby.BroadcastRoomReceived += (s, e) => Received.Add("room " + Text(e.Data));
            Lobby.BroadcastGameReceived += (s, e) => Received.Add("game " + Text(e.Data));
            Lobby.BroadcastServerReceived += (s, e) => Received.Add("server " + Text(e.Data));
            Lobby.BeginConnect(host, server.Port);
            if (!SpinWait.SpinUntil(() => Lobby.IsConnected, 5000)) throw new TimeoutException("connect");
            Request(new RegisterTempPlayerRequestProxy { Username = name, Password = name, DisplayName = name });
        }

        public int Id { get { return Lobby.LocalPlayer.PlayerId; } }
        public IRoom Room { get { return Lobby.LocalPlayer.CurrentRoom; } }

        public void Request(IProtoSerializable proto)
        {
            Lobby.Request(proto);
            Await(proto.MessageId);
        }

        public void Await(MessageId id)
        {
            MessageId got;
            while (m_messages.TryTake(out got, 5000)) if (got == id) return;
            throw new TimeoutException(id.ToString());
        }

        // Waits until the next member push is handled (the event is raised before a leaver is removed).
        public RoomMemberInfoChangedEventArgs NextMemberEvent()
        {
            Await(MessageId.RoomMemberInfoChanged);
            RoomMemberInfoChangedEventArgs e;
            if (!MemberEvents.TryTake(out e, 5000)) throw new TimeoutException("member event");
            return e;
        }

        public string NextReceived()
        {
            string s;
            if (!Received.TryTake(out s, 5000)) throw new TimeoutException("data");
            return s;
        }

        public void CreateRoom(string name, string password, byte max, string game = "SpeedRunning2")
        {
            Request(new CreateRoomRequestProxy { RoomName = name, RoomPassword = password, MaxPlayerNumber = max, GameName = game, GameVersion = "1.0" });
        }

        public void Join(int roomId, string password)
        {
            Request(new RequestToJoinRoomRequestProxy { RoomId = roomId, RoomPassword = password, GameName = "SpeedRunning2", GameVersion = "1.0" });
        }

        public static ArraySegment<byte> Bytes(string s)
        {
            return new ArraySegment<byte>(Encoding.UTF8.GetBytes(s));
        }

        public static string Text(ArraySegment<byte> data)
        {
            return Encoding.UTF8.GetString(data.Array, data.Offset, data.Count);
        }
    }
}
