/*
 * Event argument types for lobby events. LobbyEventArgs carries the id of a message that
 * LobbyClient dispatched to a handler. Four classes carry a raw ArraySegment of bytes, and one
 * carries a room member event type with a player id. Constructors are internal, so only this
 * assembly creates these objects. Properties have private setters and are assigned only in
 * constructors.
 */
namespace Cynelor.LorviRex.Client
{
    using System;
    using Cynelor.LorviRex.Messages;

    public sealed class LobbyEventArgs : EventArgs
    {
        internal LobbyEventArgs(MessageId messageId)
        {
            this.MessageId = messageId;
        }

        public MessageId MessageId { get; private set; }
    }

    public sealed class ForwardMessageEventArgs : EventArgs
    {
        /// <summary>
        /// ArraySegment is a struct that refers to the caller's array. Storing it does not copy the
        /// bytes, so later changes to that array show through Data.
        /// </summary>
        internal ForwardMessageEventArgs(ArraySegment<byte> data)
        {
            this.Data = data;
        }

        public ArraySegment<byte> Data { get; private set; }
    }

    public sealed class BroadcastServerEventArgs : EventArgs
    {
        internal BroadcastServerEventArgs(ArraySegment<byte> data)
        {
            this.Data = data;
        }

        public ArraySegment<byte> Data { get; private set; }
    }

    public sealed class BroadcastGameEventArgs : EventArgs
    {
        internal BroadcastGameEventArgs(ArraySegment<byte> data)
        {
            this.Data = data;
        }

        public ArraySegment<byte> Data { get; private set; }
    }

    public sealed class BroadcastRoomEventArgs : EventArgs
    {
        internal BroadcastRoomEventArgs(ArraySegment<byte> data)
        {
            this.Data = data;
        }

        public ArraySegment<byte> Data { get; private set; }
    }

    public sealed class RoomMemberInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored as given, with no check on the player id.
        /// </summary>
        internal RoomMemberInfoChangedEventArgs(RoomMemberEventType eventType, int playerId)
        {
            this.EventType = eventType;
            this.PlayerId = playerId;
        }

        public RoomMemberEventType EventType { get; private set; }
        public int PlayerId { get; private set; }
    }
}
