/*
 * A room record that holds its members as Player objects taken from the PlayerRepository, keyed by
 * PlayerId. Members can only be added after they exist in that repository, and the find methods
 * expose them as IPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cynelor.LorviRex.Client.Models {

    internal sealed class Room : IRoom {
        public Room(PlayerRepository playerRepository) {
            this.playerRepository = playerRepository;
        }
        private readonly PlayerRepository playerRepository;
        /// <summary>
        /// Values are the repository's own instances, so player updates made through the repository
        /// are seen here.
        /// </summary>
        private readonly Dictionary<int, Player> members = new Dictionary<int, Player>();

        #region [ Properties ]

        public int RoomId { get; set; }

        public string RoomName { get; set; }

        public int CurrentMemberCount {
            get { return members.Count; }
        }

        public int MaxPlayerNumber { get; set; }

        public bool IsMemberFull {
            // MaxPlayerNumber 0 or below means no limit. For example, max 4 with 4 members is
            // full, while max 0 is never full.
            get { return MaxPlayerNumber > 0 && CurrentMemberCount >= MaxPlayerNumber; }
        }

        public string GameName { get; set; }

        public string GameVersion { get; set; }

        public int CreatorPlayerId { get; set; }

        /// <summary>
        /// Null when the creator is not in this room's member list, even if the creator exists in
        /// the repository.
        /// </summary>
        public IPlayer CreatorPlayer {
            get { return FindMemberByPlayerId(CreatorPlayerId); }
        }

        #endregion

        #region [ Find Member ]

        public IPlayer FindMemberByPlayerId(int playerId) {
            Player player;
            members.TryGetValue(playerId, out player);
            return player;
        }

        public IPlayer FindMemberByUsername(string username) {
            return FindFirstMember(m => m.Username == username);
        }

        public IPlayer FindFirstMember(Func<IPlayer, bool> predicate) {
            return predicate != null
                ? members.Values.FirstOrDefault(member => predicate(member))
                : members.Values.FirstOrDefault();
        }

        public IEnumerable<IPlayer> FindMembers(Func<IPlayer, bool> predicate = null) {
            return predicate != null
                ? members.Values.Where(member => predicate(member)).Cast<IPlayer>()
                : members.Values.Cast<IPlayer>();
        }

        #endregion

        #region [ Insert, Update, and Delete ]

        /// <summary>
        /// Returns false if the player is not in the repository yet or is already a member;
        /// duplicates are not re-added.
        /// </summary>
        public bool InsertMember(int playerId) {
            var member = playerRepository.FindPlayerByPlayerId(playerId);
            if (member == null) return false;
            if (members.ContainsKey(playerId)) return false;
            members.Add(playerId, member);
            return true;
        }

        public bool DeleteMemberByPlayerId(int playerId) {
            return members.Remove(playerId);
        }

        #endregion

        /// <summary>
        /// Resets every field to its empty value, and its member list, without removing the room
        /// from any repository.
        /// </summary>
        public void Cleanup() {
            RoomId = 0;
            RoomName = String.Empty;
            MaxPlayerNumber = 0;
            GameName = String.Empty;
            GameVersion = String.Empty;
            CreatorPlayerId = 0;
            members.Clear();
        }
    }
}
