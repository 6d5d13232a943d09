/*
 * A mutable player record whose strings start empty rather than null. CurrentRoom is not stored;
 * each read looks CurrentRoomId up in the shared RoomRepository, so it returns null once that room
 * is deleted or the id is 0.
 */
using System;

namespace Cynelor.LorviRex.Client.Models {

    internal sealed class Player : IPlayer {
        public Player(RoomRepository roomRepository) {
            this.roomRepository = roomRepository;
            Username = String.Empty;
            DisplayName = String.Empty;
            PlayerAccessToken = String.Empty;
        }
        private readonly RoomRepository roomRepository;

        #region [ Properties ]

        public int PlayerId { get; set; }

        public string Username { get; set; }

        public string DisplayName { get; set; }

        public string PlayerAccessToken { get; set; }

        public int CurrentRoomId { get; set; }

        public IRoom CurrentRoom {
            get { return roomRepository.FindRoomByRoomId(CurrentRoomId); }
        }

        #endregion
    }
}
