/*
 * Plain property holders for room data, room settings, room members and room member events; they
 * hold no serialization logic of their own.
 */
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;
using ResultCode = Cynelor.LorviRex.Messages.ResultCode;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class RoomInfoProxy {
        public int RoomId { get; set; }
        public string RoomName { get; set; }
        /// <summary>
        /// The current and maximum counts are stored independently, and nothing here keeps
        /// CurrentPlayerNumber at or below MaxPlayerNumber.
        /// </summary>
        public int CurrentPlayerNumber { get; set; }
        public int MaxPlayerNumber { get; set; }
        public string GameName { get; set; }
        public string GameVersion { get; set; }
        public int CreatorPlayerId { get; set; }
        public string CreatorPlayerDisplayName { get; set; }
    }

    public sealed class RoomSettingsInfoProxy {
        public int RoomId { get; set; }
        public string RoomName { get; set; }
        /// <summary>
        /// This MaxPlayerNumber is a byte, so settings hold at most 255, while RoomInfoProxy stores
        /// the same count as an int.
        /// </summary>
        public byte MaxPlayerNumber { get; set; }
        public string GameName { get; set; }
        public string GameVersion { get; set; }
        public int CreatorPlayerId { get; set; }
    }

    public sealed class RoomMemberInfoProxy {
        public int PlayerId { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Pairs a RoomMemberEventType with the id of the member player it applies to.
    /// </summary>
    public sealed class RoomMemberInfoEventProxy {
        public RoomMemberEventType EventType { get; set; }
        public int MemberPlayerId { get; set; }
    }
}
