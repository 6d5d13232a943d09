// Stand-in for the LorviRex lobby server: players and rooms in memory, every frame read and written with the project's own proxies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Cynelor.LorviRex;
using Cynelor.LorviRex.Client.Core;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Proto;

namespace LorviRexServer
{
    public sealed class LobbyServer : IDisposable
    {
        private readonly TcpListener m_listener;
        private readonly object m_lock = new object();
        private readonly List<Session> m_sessions = new List<Session>();
        private readonly List<Room> m_rooms = new List<Room>();
        private int m_lastPlayerId;
        private int m_lastRoomId;

        // Listens on 127.0.0.1:port (0 picks a free port, see Port).
        public LobbyServer(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            using (var server = new LobbyServer(args.Length > 0 ? int.Parse(args[0]) : 3343))
            {
                Console.WriteLine("Lobby server listening on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            m_listener.Stop();
            lock (m_lock)
            {
                foreach (var session in m_sessions.ToArray()) session.Client.Close();
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var session = new Session(m_listener.AcceptTcpClient());
                    lock (m_lock) m_sessions.Add(session);
                    new Thread(() => Serve(session)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (InvalidOperationException) { }
        }

        private void Serve(Session session)
        {
            var filter = new LobbyReceiveFilter();
            var buffer = new byte[4096];
            var count = 0;
            try
            {
                var stream = session.Client.GetStream();
                int read;
                while ((read = stream.Read(buffer, count, buffer.Length - count)) > 0)
                {
                    count += read;
                    var start = 0;
                    int consumed;
                    LobbyPackageInfo package;
                    while ((package = filter.Filter(new ArraySegment<byte>(buffer, start, count - start), out consumed)) != null)
                    {
                        start += consumed;
                        lock (m_lock) Handle(session, package.Body);
                    }
                    Buffer.BlockCopy(buffer, start, buffer, 0, count - start);
                    count -= start;
                    if (count == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
                }
            }
            catch (IOException) { }
            catch (InvalidDataException) { }
            catch (ObjectDisposedException) { }
            lock (m_lock)
            {
                LeaveRoom(session);
                m_sessions.Remove(session);
            }
            session.Client.Close();
        }

        private static T Read<T>(Message message) where T : IBinarySerializable, new()
        {
            var proxy = new T();
            proxy.Deserialize(message.Body);
            return proxy;
        }

        private void Handle(Session s, Message message)
        {
            var id = (MessageId)message.Header.MessageId;
            if (id != MessageId.RegisterTempPlayer && s.PlayerId == 0) return;
            switch (id)
            {
                case MessageId.RegisterTempPlayer:
                    var register = Read<RegisterTempPlayerRequestProxy>(message);
                    if (s.PlayerId == 0) s.PlayerId = ++m_lastPlayerId;
                    s.DisplayName = register.DisplayName;
                    s.Send(new RegisterTempPlayerResponseProxy { PlayerId = s.PlayerId, PlayerAccessToken = Guid.NewGuid().ToString("N") });
                    break;
                case MessageId.FetchRoomList:
                    var query = Read<FetchRoomListRequestProxy>(message);
                    var found = m_rooms.Where(r => Matches(r, query)).Take(query.QuerySize > 0 ? query.QuerySize : 10);
                    s.Send(new FetchRoomListResponseProxy { RoomInfos = found.Select(r => r.Info()).ToArray() });
                    break;
                case MessageId.CreateRoom:
                    CreateRoom(s, Read<CreateRoomRequestProxy>(message));
                    break;
                case MessageId.RequestToJoinRoom:
                    JoinRoom(s, Read<RequestToJoinRoomRequestProxy>(message));
                    break;
                case MessageId.ChangeRoomSettings:
                    ChangeRoomSettings(s, Read<ChangeRoomSettingsRequestProxy>(message));
                    break;
                case MessageId.LeaveRoom:
                    var inRoom = s.Room != null;
                    LeaveRoom(s);
                    s.Send(new LeaveRoomResponseProxy { ResultCode = inRoom ? ResultCode.Success : ResultCode.PlayerNotInRoom });
                    break;
                case MessageId.KickOutMember:
                    KickOutMember(s, Read<KickOutMemberRequestProxy>(message));
                    break;
                case MessageId.ForwardMessage:
                    var forward = Read<ForwardMessageRequestProxy>(message);
                    foreach (var p in Players(x => x.PlayerId == forward.TargetPlayerId)) p.Send(new OnForwardMessageResponseProxy { Data = forward.Data });
                    break;
                case MessageId.BroadcastServer:
                    var toServer = Read<BroadcastServerRequestProxy>(message);
                    foreach (var p in Players(x => true)) p.Send(new OnBroadcastServerResponseProxy { Data = toServer.Data });
                    break;
                case MessageId.BroadcastGame:
                    var toGame = Read<BroadcastGameRequestProxy>(message);
                    foreach (var p in Players(x => x.Room != null && x.Room.GameName == toGame.GameName)) p.Send(new OnBroadcastGameResponseProxy { Data = toGame.Data });
                    break;
                case MessageId.BroadcastRoom:
                    var toRoom = Read<BroadcastRoomRequestProxy>(message);
                    foreach (var p in Players(x => x.Room != null && x.Room == s.Room)) p.Send(new OnBroadcastRoomResponseProxy { Data = toRoom.Data });
                    break;
                case MessageId.PassToPlayer:
                    var passPlayer = Read<PassToPlayerRequestProxy>(message);
                    foreach (var p in Players(x => x.PlayerId == passPlayer.TargetPlayerId)) p.Send((int)passPlayer.PassingMessageId, passPlayer.MessageBody);
                    break;
                case MessageId.PassToServerPlayers:
                    var passServer = Read<PassToServerPlayersRequestProxy>(message);
                    foreach (var p in Players(x => true)) p.Send((int)passServer.PassingMessageId, passServer.MessageBody);
                    break;
                case MessageId.PassToGamePlayers:
                    var passGame = Read<PassToGamePlayersRequestProxy>(message);
                    foreach (var p in Players(x => x.Room != null && x.Room.GameName == passGame.GameName)) p.Send((int)passGame.PassingMessageId, passGame.MessageBody);
                    break;
                case MessageId.PassToRoomMembers:
                    var passRoom = Read<PassToRoomMembersRequestProxy>(message);
                    foreach (var p in Players(x => x.Room != null && x.Room == s.Room)) p.Send((int)passRoom.PassingMessageId, passRoom.MessageBody);
                    break;
            }
        }

        private IEnumerable<Session> Players(Func<Session, bool> predicate)
        {
            return m_sessions.Where(x => x.PlayerId != 0 && predicate(x)).ToArray();
        }

        private static bool Matches(Room r, FetchRoomListRequestProxy q)
        {
            if (!string.IsNullOrEmpty(q.GameName) && q.GameName != r.GameName) return false;
            if (!string.IsNullOrEmpty(q.GameVersion) && q.GameVersion != r.GameVersion) return false;
            var name = r.RoomName ?? string.Empty;
            switch (q.RoomNameMatchType)
            {
                case StringMatchType.Exact:
                    if (!string.IsNullOrEmpty(q.RoomName) && name != q.RoomName) return false;
                    break;
                case StringMatchType.Partial:
                    if (!string.IsNullOrEmpty(q.RoomName) && name.IndexOf(q.RoomName, StringComparison.Ordinal) < 0) return false;
                    break;
                case StringMatchType.Regex:
                    if (!string.IsNullOrEmpty(q.RoomNameRegex) && !Regex.IsMatch(name, q.RoomNameRegex)) return false;
                    break;
            }
            return (q.CurrentPlayerNumber == 0 || Compare(r.Members.Count, q.CurrentPlayerNumberOperator, q.CurrentPlayerNumber))
                && (q.MaxPlayerNumber == 0 || Compare(r.MaxPlayerNumber, q.MaxPlayerNumberOperator, q.MaxPlayerNumber));
        }

        private static bool Compare(int value, RelationalOperator op, int operand)
        {
            switch (op)
            {
                case RelationalOperator.NE: return value != operand;
                case RelationalOperator.LT: return value < operand;
                case RelationalOperator.GT: return value > operand;
                case RelationalOperator.LE: return value <= operand;
                case RelationalOperator.GE: return value >= operand;
                default: return value == operand;
            }
        }

        private void CreateRoom(Session s, CreateRoomRequestProxy request)
        {
            if (s.Room != null)
            {
                s.Send(new CreateRoomResponseProxy { ResultCode = ResultCode.AlreadyJoined, RoomSettings = new RoomSettingsInfoProxy(), Members = new RoomMemberInfoProxy[0] });
                return;
            }
            var room = new Room
            {
                RoomId = ++m_lastRoomId,
                RoomName = request.RoomName,
                Password = request.RoomPassword,
                MaxPlayerNumber = request.MaxPlayerNumber,
                GameName = request.GameName,
                GameVersion = request.GameVersion,
                CreatorPlayerId = s.PlayerId,
            };
            m_rooms.Add(room);
            room.Members.Add(s);
            s.Room = room;
            s.Send(new CreateRoomResponseProxy { RoomSettings = room.Settings(), Members = room.MemberInfos() });
        }

        private void JoinRoom(Session s, RequestToJoinRoomRequestProxy request)
        {
            var room = m_rooms.FirstOrDefault(r => r.RoomId == request.RoomId);
            var result = s.Room != null ? ResultCode.AlreadyJoined
                : room == null ? ResultCode.RoomNotExists
                : !string.IsNullOrEmpty(request.GameName) && request.GameName != room.GameName ? ResultCode.GameNameNotMatch
                : !string.IsNullOrEmpty(request.GameVersion) && request.GameVersion != room.GameVersion ? ResultCode.GameVersionNotMatch
                : (room.Password ?? string.Empty) != (request.RoomPassword ?? string.Empty) ? ResultCode.RoomPasswordIncorrect
                : room.MaxPlayerNumber > 0 && room.Members.Count >= room.MaxPlayerNumber ? ResultCode.RoomIsFull
                : ResultCode.Success;
            if (result != ResultCode.Success)
            {
                s.Send(new RequestToJoinRoomResponseProxy { ResultCode = result, RoomSettings = new RoomSettingsInfoProxy(), Members = new RoomMemberInfoProxy[0] });
                return;
            }
            room.Members.Add(s);
            s.Room = room;
            s.Send(new RequestToJoinRoomResponseProxy { RoomSettings = room.Settings(), Members = room.MemberInfos() });
            PushMemberEvent(room, RoomMemberEventType.Joined, s);
        }

        private void ChangeRoomSettings(Session s, ChangeRoomSettingsRequestProxy request)
        {
            var room = s.Room;
            var result = room == null ? ResultCode.PlayerNotInRoom
                : room.CreatorPlayerId != s.PlayerId ? ResultCode.PlayerNotCreator
                : ResultCode.Success;
            s.Send(new ChangeRoomSettingsResponseProxy { ResultCode = result });
            if (result != ResultCode.Success) return;
            room.RoomName = request.RoomName;
            room.Password = request.RoomPassword;
            room.MaxPlayerNumber = request.MaxPlayerNumber;
            PushSettings(room);
        }

        private void KickOutMember(Session s, KickOutMemberRequestProxy request)
        {
            var room = s.Room;
            var target = room == null ? null : room.Members.FirstOrDefault(m => m.PlayerId == request.PlayerId);
            var result = room == null ? ResultCode.PlayerNotInRoom
                : room.CreatorPlayerId != s.PlayerId ? ResultCode.PlayerNotCreator
                : target == null ? ResultCode.PlayerNotExists
                : ResultCode.Success;
            s.Send(new KickOutMemberResponseProxy { ResultCode = result });
            if (result != ResultCode.Success) return;
            LeaveRoom(target);
            target.Send(new LeaveRoomResponseProxy());
        }

        // Takes the player out of its room; the others see it leave, and the first of them takes over a creator who left (settings, then the switch).
        private void LeaveRoom(Session s)
        {
            var room = s.Room;
            if (room == null) return;
            room.Members.Remove(s);
            s.Room = null;
            if (room.Members.Count == 0)
            {
                m_rooms.Remove(room);
                return;
            }
            PushMemberEvent(room, RoomMemberEventType.Left, s);
            if (room.CreatorPlayerId == s.PlayerId)
            {
                room.CreatorPlayerId = room.Members[0].PlayerId;
                PushSettings(room);
                foreach (var member in room.Members) member.Send((int)MessageId.MasterClientSwitched, new ArraySegment<byte>(new byte[0]));
            }
        }

        private static void PushMemberEvent(Room room, RoomMemberEventType eventType, Session subject)
        {
            var push = new RoomMemberInfoChangedResponseProxy
            {
                Events = new[] { new RoomMemberInfoEventProxy { EventType = eventType, MemberPlayerId = subject.PlayerId } },
                MemberInfos = new[] { subject.MemberInfo() },
            };
            foreach (var member in room.Members)
            {
                if (member != subject) member.Send(push);
            }
        }

        private static void PushSettings(Room room)
        {
            var push = new RoomSettingsChangedResponseProxy { RoomSettings = room.Settings() };
            foreach (var member in room.Members) member.Send(push);
        }

        private sealed class Session
        {
            public Session(TcpClient client)
            {
                Client = client;
            }

            public readonly TcpClient Client;
            public int PlayerId;
            public string DisplayName;
            public Room Room;

            public RoomMemberInfoProxy MemberInfo()
            {
                return new RoomMemberInfoProxy { PlayerId = PlayerId, DisplayName = DisplayName };
            }

            public void Send(IProtoSerializable proto)
            {
                Send((int)proto.MessageId, proto.Serialize());
            }

            public void Send(int messageId, ArraySegment<byte> body)
            {
                var frame = Message.Create(messageId, body).Pack();
                try
                {
                    Client.GetStream().Write(frame.Array, frame.Offset, frame.Count);
                }
                catch (IOException) { }
                catch (InvalidOperationException) { }
            }
        }

        private sealed class Room
        {
            public int RoomId;
            public string RoomName;
            public string Password;
            public byte MaxPlayerNumber;
            public string GameName;
            public string GameVersion;
            public int CreatorPlayerId;
            public readonly List<Session> Members = new List<Session>();

            public RoomSettingsInfoProxy Settings()
            {
                return new RoomSettingsInfoProxy
                {
                    RoomId = RoomId, RoomName = RoomName, MaxPlayerNumber = MaxPlayerNumber,
                    GameName = GameName, GameVersion = GameVersion, CreatorPlayerId = CreatorPlayerId,
                };
            }

            public RoomInfoProxy Info()
            {
                var creator = Members.FirstOrDefault(m => m.PlayerId == CreatorPlayerId);
                return new RoomInfoProxy
                {
                    RoomId = RoomId, RoomName = RoomName, CurrentPlayerNumber = Members.Count, MaxPlayerNumber = MaxPlayerNumber,
                    GameName = GameName, GameVersion = GameVersion, CreatorPlayerId = CreatorPlayerId,
                    CreatorPlayerDisplayName = creator != null ? creator.DisplayName : null,
                };
            }

            public RoomMemberInfoProxy[] MemberInfos()
            {
                return Members.Select(m => m.MemberInfo()).ToArray();
            }
        }
    }
}
