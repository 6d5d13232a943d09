/*
 * Keeps a client-side copy of the lobby server's players and rooms and exposes it through a small
 * public API. The constructor creates a LobbyClient and registers one handler per message id. Each
 * handler deserializes the message body into a response proxy and returns early unless its
 * ResultCode is LobbyResult.Success. It then either updates the PlayerRepository and
 * RoomRepository or raises one of this class's events. The handlers insert each player into the
 * PlayerRepository before adding it to a room's member list, and closing the connection empties
 * both repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Cynelor.Net;
using Cynelor.Net.Protocols;
using Cynelor.LorviRex.Client.Models;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.MessageProxies;
using Cynelor.LorviRex.Proto;

namespace Cynelor.LorviRex.Client {
    public sealed class LobbySystem {

        /// <summary>
        /// The LobbyClient gets this instance, and all message handlers are registered once here,
        /// before BeginConnect can be called on this object.
        /// </summary>
        public LobbySystem() {
            client = new LobbyClient(this);
            client.Connected += Client_Connected;
            client.Closed += Client_Closed;
            RegisterMessageHandlers();
        }

        /// <summary>
        /// Occurs when a message is received.
        /// </summary>
        public event EventHandler<LobbyEventArgs> MessageReceived {
            // Subscriptions are stored on the LobbyClient, not on this object; Connected and
            // Closed below forward the same way.
            add { client.MessageReceived += value; }
            remove { client.MessageReceived -= value; }
        }

        /// <summary>
        /// Occurs when a forward-message is received.
        /// </summary>
        public event EventHandler<ForwardMessageEventArgs> ForwardMessageReceived;

        /// <summary>
        /// Occurs when a server-message has broadcasted.
        /// </summary>
        public event EventHandler<BroadcastServerEventArgs> BroadcastServerReceived;

        /// <summary>
        /// Occurs when a game-message has broadcasted.
        /// </summary>
        public event EventHandler<BroadcastGameEventArgs> BroadcastGameReceived;

        /// <summary>
        /// Occurs when a room-message has broadcasted.
        /// </summary>
        public event EventHandler<BroadcastRoomEventArgs> BroadcastRoomReceived;

        public event EventHandler Connected {
            add { client.Connected += value; }
            remove { client.Connected -= value; }
        }

        public event EventHandler Closed {
            add { client.Closed += value; }
            remove { client.Closed -= value; }
        }

        /// <summary>
        /// Raised once for each processed member event; for Left it is raised before the member is
        /// removed.
        /// </summary>
        public event EventHandler<RoomMemberInfoChangedEventArgs> RoomMemberInfoChanged;

        private readonly LobbyClient client;
        /// <summary>
        /// Both repositories live as long as this object; Client_Closed empties them but never
        /// replaces them.
        /// </summary>
        private readonly PlayerRepository playerRepository = new PlayerRepository();
        private readonly RoomRepository roomRepository = new RoomRepository();

        public IPlayer LocalPlayer {
            get { return playerRepository.LocalPlayer; }
        }

        public bool IsConnected {
            get { return client != null && client.IsConnected; }
        }

        /// <summary>
        /// LocalPlayerId is not reset, but LocalPlayer resolves to null after this until
        /// RegisterTempPlayer inserts a player again.
        /// </summary>
        private void Client_Closed(object sender, EventArgs e) {
            roomRepository.DeleteAllRooms();
            playerRepository.DeleteAllPlayers();
        }

        private void Client_Connected(object sender, EventArgs e) {
        }

        #region [ Protocol Implementation ]

        #region [ Message handlers ]

        private void RegisterMessageHandlers() {
            // 0~255: Management
            client.RegisterMessageHandler(MessageId.RegisterTempPlayer, Proto_0001_RegisterTempPlayer);

            // 256~511: Room management
            client.RegisterMessageHandler(MessageId.OnForwardMessage, Proto_0120_OnForwardMessage);
            client.RegisterMessageHandler(MessageId.OnBroadcastServer, Proto_0121_OnBroadcastServer);
            client.RegisterMessageHandler(MessageId.OnBroadcastGame, Proto_0122_OnBroadcastGame);
            client.RegisterMessageHandler(MessageId.OnBroadcastRoom, Proto_0123_OnBroadcastRoom);
            // Echo, MasterClientSwitched and KickOutMember are routed to the empty handler, so
            // these messages are consumed without changing any local state.
            client.RegisterMessageHandler(MessageId.Echo, Proto_DoNothing);
            client.RegisterMessageHandler(MessageId.CreateRoom, Proto_0256_CreateRoom);
            client.RegisterMessageHandler(MessageId.ChangeRoomSettings, Proto_0257_ChangeRoomSettings);
            client.RegisterMessageHandler(MessageId.RoomSettingsChanged, Proto_0258_RoomSettingsChanged);
            client.RegisterMessageHandler(MessageId.RoomMemberInfoChanged, Proto_0259_RoomMemberInfoChanged);
            client.RegisterMessageHandler(MessageId.MasterClientSwitched, Proto_DoNothing);

            // 512~767: Room interactions
            client.RegisterMessageHandler(MessageId.RequestToJoinRoom, Proto_0512_RequestToJoinRoom);
            client.RegisterMessageHandler(MessageId.RespondJoinRoomRequest, Proto_0513_RespondJoinRoomRequest);
            client.RegisterMessageHandler(MessageId.InviteJoinRoom, Proto_0514_InviteJoinRoom);
            client.RegisterMessageHandler(MessageId.ReplyJoinRoomInvitation, Proto_0515_ReplyJoinRoomInvitation);
            client.RegisterMessageHandler(MessageId.LeaveRoom, Proto_0516_LeaveRoom);
            client.RegisterMessageHandler(MessageId.KickOutMember, Proto_DoNothing);
            client.RegisterMessageHandler(MessageId.FetchRoomList, Proto_0520_FetchRoomList);
        }

        private void Proto_DoNothing(Message message) {
        }

        #endregion

        #region [ 0~255: Management ]

        private void Proto_0001_RegisterTempPlayer(Message message) {
            // Deserialize the response.
            var response = new RegisterTempPlayerResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
            // On the first registration LocalPlayerId is still 0, so LocalPlayer is null unless a
            // player with id 0 is stored, and a new Player is created.
            var player = playerRepository.LocalPlayer;
            if (player == null) {
                player = new Models.Player(roomRepository);
            }
            player.PlayerId = response.PlayerId;
            player.PlayerAccessToken = response.PlayerAccessToken;
            playerRepository.InsertOrUpdatePlayer(player);
            // Set after the insert so LocalPlayer resolves to this object; for example, a response
            // PlayerId of 42 stores the player under key 42 and sets LocalPlayerId to 42.
            playerRepository.LocalPlayerId = player.PlayerId;
        }

        #endregion

        #region [ 256~511: Room managemant ]

        private void Proto_0120_OnForwardMessage(Message message) {
            // Deserialize the response.
            var response = new OnForwardMessageResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
            // With no subscribers the message is dropped; otherwise response.Data is passed on
            // unchanged. The three broadcast handlers below follow the same pattern.
            if (ForwardMessageReceived == null) return;
            ForwardMessageReceived(this, new ForwardMessageEventArgs(response.Data));
        }

        private void Proto_0121_OnBroadcastServer(Message message) {
            // Deserialize the response.
            var response = new OnBroadcastServerResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
            if (BroadcastServerReceived == null) return;
            BroadcastServerReceived(this, new BroadcastServerEventArgs(response.Data));
        }

        private void Proto_0122_OnBroadcastGame(Message message) {
            // Deserialize the response.
            var response = new OnBroadcastGameResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
            if (BroadcastGameReceived == null) return;
            BroadcastGameReceived(this, new BroadcastGameEventArgs(response.Data));
        }

        private void Proto_0123_OnBroadcastRoom(Message message) {
            // Deserialize the response.
            var response = new OnBroadcastRoomResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
            if (BroadcastRoomReceived == null) return;
            BroadcastRoomReceived(this, new BroadcastRoomEventArgs(response.Data));
        }

        private void Proto_0256_CreateRoom(Message message) {
            // Deserialize the response.
            var response = new CreateRoomResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Create a new room object and insert it to the database. And update current player's current room.
            var roomSettings = response.RoomSettings;
            var room = new Room(playerRepository) {
                RoomId = roomSettings.RoomId,
                RoomName = roomSettings.RoomName,
                MaxPlayerNumber = roomSettings.MaxPlayerNumber,
                GameName = roomSettings.GameName,
                GameVersion = roomSettings.GameVersion,
                CreatorPlayerId = roomSettings.CreatorPlayerId,
            };
            roomRepository.InsertRoom(room);
            // Requires a registered local player, because LocalPlayer is read without a null
            // check.
            playerRepository.LocalPlayer.CurrentRoomId = room.RoomId;

            // Create member info objects and insert them to the database. And insert them to the room's member list.
            foreach (var memberInfo in response.Members) {
                var player = new Models.Player(roomRepository) {
                    PlayerId = memberInfo.PlayerId,
                    DisplayName = memberInfo.DisplayName,
                    CurrentRoomId = room.RoomId,
                };
                // The player must be in the repository first, because Room.InsertMember looks the
                // id up there and returns false if it is absent.
                playerRepository.InsertOrUpdatePlayer(player);
                room.InsertMember(player.PlayerId);
            }
        }

        /// <summary>
        /// No local state changes here; room fields are only updated by the RoomSettingsChanged
        /// handler.
        /// </summary>
        private void Proto_0257_ChangeRoomSettings(Message message) {
            // Deserialize the response.
            var response = new ChangeRoomSettingsResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;
        }

        private void Proto_0258_RoomSettingsChanged(Message message) {
            // Deserialize the response.
            var response = new RoomSettingsChangedResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Reflect updated room settings to the current room.
            var roomSettings = response.RoomSettings;
            // The room id is only the lookup key and is not reassigned; the room's member list is
            // left untouched.
            var room = roomRepository.FindRoomByRoomId(roomSettings.RoomId);
            room.RoomName = roomSettings.RoomName;
            room.MaxPlayerNumber = roomSettings.MaxPlayerNumber;
            room.GameName = roomSettings.GameName;
            room.GameVersion = roomSettings.GameVersion;
            room.CreatorPlayerId = roomSettings.CreatorPlayerId;
        }

        private void Proto_0259_RoomMemberInfoChanged(Message message) {
            // Deserialize the response.
            var response = new RoomMemberInfoChangedResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Create member info lookup table.
            var room = roomRepository.FindRoomByRoomId(playerRepository.LocalPlayer.CurrentRoomId);
            // ToDictionary throws ArgumentException if two member infos share a PlayerId.
            var memberInfoTable = response.MemberInfos.ToDictionary(memberInfo => memberInfo.PlayerId);

            // Process member info events.
            foreach (var evt in response.Events) {
                ProcessMemerInfoChanged(room, evt, memberInfoTable);
            }
        }

        private void ProcessMemerInfoChanged(Room room, RoomMemberInfoEventProxy evt, IDictionary<int, RoomMemberInfoProxy> memberInfoTable) {
            switch (evt.EventType) {
                // Append a new room member to the room.
                case RoomMemberEventType.Joined:
                    // Every Joined or Update event's player id must appear in MemberInfos;
                    // otherwise the dictionary indexer throws KeyNotFoundException.
                    var memberInfo1 = memberInfoTable[evt.MemberPlayerId];
                    var player1 = new Models.Player(roomRepository) {
                        PlayerId = memberInfo1.PlayerId,
                        DisplayName = memberInfo1.DisplayName,
                    };
                    playerRepository.InsertOrUpdatePlayer(player1);
                    room.InsertMember(player1.PlayerId);
                    OnRoomMemberInfoChanged(evt.EventType, evt.MemberPlayerId);
                    break;

                // Update an existing room member info.
                case RoomMemberEventType.Update:
                    var memberInfo2 = memberInfoTable[evt.MemberPlayerId];
                    // The room's member list holds this same repository instance, so the new
                    // DisplayName is visible through the room as well.
                    var player2 = playerRepository.FindPlayerByPlayerId(memberInfo2.PlayerId);
                    player2.DisplayName = memberInfo2.DisplayName;
                    OnRoomMemberInfoChanged(evt.EventType, evt.MemberPlayerId);
                    break;

                // Remove a room member from the room.
                case RoomMemberEventType.Left:
                    // Notifying before removal lets handlers still find the leaving member in the
                    // room and the repository.
                    OnRoomMemberInfoChanged(evt.EventType, evt.MemberPlayerId);
                    room.DeleteMemberByPlayerId(evt.MemberPlayerId);
                    playerRepository.DeletePlayerByPlayerId(evt.MemberPlayerId);
                    break;
            }
        }

        private void OnRoomMemberInfoChanged(RoomMemberEventType eventType, int playerId) {
            if (RoomMemberInfoChanged != null) {
                RoomMemberInfoChanged(this, new RoomMemberInfoChangedEventArgs(eventType, playerId));
            }
        }

        #endregion

        #region [ 512~767: Room Interactions ]

        /// <summary>
        /// Handles a successful join the same way as a created room: the room is built from the
        /// server's settings and member list.
        /// </summary>
        private void Proto_0512_RequestToJoinRoom(Message message) {
            // Deserialize the response.
            var response = new RequestToJoinRoomResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Create a new room object and insert it to the database. And update current player's current room.
            var roomSettings = response.RoomSettings;
            var room = new Room(playerRepository) {
                RoomId = roomSettings.RoomId,
                RoomName = roomSettings.RoomName,
                MaxPlayerNumber = roomSettings.MaxPlayerNumber,
                GameName = roomSettings.GameName,
                GameVersion = roomSettings.GameVersion,
                CreatorPlayerId = roomSettings.CreatorPlayerId,
            };
            roomRepository.InsertRoom(room);
            playerRepository.LocalPlayer.CurrentRoomId = room.RoomId;

            // Create member info objects and insert them to the database. And insert them to the room's member list.
            foreach (var memberInfo in response.Members) {
                var player = new Models.Player(roomRepository) {
                    PlayerId = memberInfo.PlayerId,
                    DisplayName = memberInfo.DisplayName,
                    CurrentRoomId = room.RoomId,
                };
                playerRepository.InsertOrUpdatePlayer(player);
                room.InsertMember(player.PlayerId);
            }
        }

        /// <summary>
        /// Registered so these message ids have a handler, but the responses are not read.
        /// </summary>
        private void Proto_0513_RespondJoinRoomRequest(Message message) {
        }

        private void Proto_0514_InviteJoinRoom(Message message) {
        }

        private void Proto_0515_ReplyJoinRoomInvitation(Message message) {
        }

        private void Proto_0516_LeaveRoom(Message message) {
            // Deserialize the response.
            var response = new LeaveRoomResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Remove current room.
            var currentRoomId = playerRepository.LocalPlayer.CurrentRoomId;
            // 0 marks the local player as in no room. The deleted room's member Player objects
            // stay in the PlayerRepository.
            playerRepository.LocalPlayer.CurrentRoomId = 0;
            roomRepository.DeleteRoomByRoomId(currentRoomId);
        }

        private void Proto_0520_FetchRoomList(Message message) {
            // Deserialize the response.
            var response = new FetchRoomListResponseProxy();
            response.Deserialize(message.Body);
            if (((LobbyResult)response.ResultCode) != LobbyResult.Success) return;

            // Create room objects and insert them to the database.
            foreach (var roomInfo in response.RoomInfos) {
                var room = new Models.Room(playerRepository) {
                    RoomId = roomInfo.RoomId,
                    RoomName = roomInfo.RoomName,
                    MaxPlayerNumber = roomInfo.MaxPlayerNumber,
                    GameName = roomInfo.GameName,
                    GameVersion = roomInfo.GameVersion,
                    CreatorPlayerId = roomInfo.CreatorPlayerId,
                };
                // Existing rooms, including the current one, only get their settings refreshed and
                // keep their member lists; rooms missing from the response are not removed.
                roomRepository.InsertOrUpdateRoom(room);
            }
        }

        #endregion

        #endregion

        #region [ Public Methods ]

        /// <summary>
        /// Asynchronously starts to connect to the server.
        /// </summary>
        public void BeginConnect(string ipAddress, int port) {
            // IPAddress.Parse accepts only literal IP addresses and throws FormatException for
            // anything else, such as a host name.
            IPAddress address = IPAddress.Parse(ipAddress);
            BeginConnect(new IPEndPoint(address, port));
        }

        /// <summary>
        /// Asynchronously starts to connect to the server.
        /// </summary>
        public void BeginConnect(EndPoint remoteEndPoint) {
            client.BeginConnect(remoteEndPoint);
        }

        /// <summary>
        /// Closes system.
        /// </summary>
        public void Close() {
            if (client != null) client.Close();
        }

        /// <summary>
        /// Makes a request.
        /// </summary>
        /// <param name="proto"></param>
        public void Request(IProtoSerializable proto) {
            // Only sends the proto; no local state is changed here.
            client.SendMessage(proto);
        }

        /// <summary>
        /// Finds a room to join in. Or else returns null.
        /// </summary>
        public int? FindRoom() {
            // Returns the first stored room in dictionary enumeration order, with no check of
            // fullness or game, or null when no rooms are stored.
            var room = roomRepository.FindRoom(null);
            return room != null ? room.RoomId : (int?)null;
        }

        #endregion
    }
}
