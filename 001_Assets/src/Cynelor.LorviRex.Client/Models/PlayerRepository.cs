/*
 * An in-memory store of Player objects keyed by PlayerId. It also tracks which id is the local
 * player's. Lookups return the stored instances themselves, so callers and Room member lists see
 * any later change made to them.
 */
using System;
using System.Collections.Generic;

namespace Cynelor.LorviRex.Client.Models {

    internal sealed class PlayerRepository {
        public PlayerRepository() {
        }
        private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

        #region [ Properties ]

        public int LocalPlayerId { get; set; }

        /// <summary>
        /// Resolved on every read, so it is null whenever no player is stored under LocalPlayerId.
        /// </summary>
        public Player LocalPlayer {
            get { return FindPlayerByPlayerId(LocalPlayerId); }
        }

        public int PlayerCount {
            get { return players.Count; }
        }

        #endregion

        #region [ Find Player ]

        public bool HasPlayerByPlayerId(int playerId) {
            return players.ContainsKey(playerId);
        }

        public bool HasPlayer(Func<Player, bool> predicate = null) {
            if (predicate == null) return players.Count > 0;
            foreach (var player in players.Values) {
                if (predicate(player)) return true;
            }
            return false;
        }

        public Player FindPlayerByPlayerId(int playerId) {
            Player player;
            players.TryGetValue(playerId, out player);
            return player;
        }

        public Player FindPlayerByUsername(string username) {
            return FindPlayer(player => player.Username == username);
        }

        /// <summary>
        /// With no predicate this returns the first player in dictionary enumeration order, or null
        /// when the store is empty.
        /// </summary>
        public Player FindPlayer(Func<Player, bool> predicate = null) {
            if (predicate == null) {
                foreach (var player in players.Values) return player;
                return null;
            }
            foreach (var player in players.Values) {
                if (predicate(player)) return player;
            }
            return null;
        }

        public IEnumerable<Player> FindPlayers(Func<Player, bool> predicate = null) {
            // Without a predicate the live Values collection is returned, so later inserts and
            // deletes show up in it; with a predicate a separate list is built.
            if (predicate == null) return players.Values;
            var foundPlayers = new List<Player>();
            foreach (var player in players.Values) {
                if (predicate(player)) foundPlayers.Add(player);
            }
            return foundPlayers;
        }

        #endregion

        #region [ Insert, Update and Delete ]

        public bool InsertPlayer(Player player) {
            if (player == null) return false;
            if (players.ContainsKey(player.PlayerId)) return false;
            players.Add(player.PlayerId, player);
            return true;
        }

        /// <summary>
        /// When InsertPlayer returns false because the id is taken, the call falls through to
        /// UpdatePlayer. A null player fails both and returns false.
        /// </summary>
        public bool InsertOrUpdatePlayer(Player player) {
            return InsertPlayer(player) || UpdatePlayer(player);
        }

        public bool UpdatePlayer(Player player) {
            if (player == null) return false;
            var existed = FindPlayerByPlayerId(player.PlayerId);
            if (existed == null) return false;
            // The same instance needs no copying. Otherwise the fields are copied into the stored
            // object, keeping its identity, and PlayerId is not copied because it is the key.
            if (existed == player) return true;
            existed.Username = player.Username;
            existed.DisplayName = player.DisplayName;
            existed.PlayerAccessToken = player.PlayerAccessToken;
            existed.CurrentRoomId = player.CurrentRoomId;
            return true;
        }

        public bool DeletePlayerByPlayerId(int playerId) {
            return players.Remove(playerId);
        }

        public bool DeletePlayerByUsername(string username) {
            var player = FindPlayerByUsername(username);
            if (player == null) return false;
            return DeletePlayerByPlayerId(player.PlayerId);
        }

        public void DeleteAllPlayers() {
            players.Clear();
        }

        #endregion
    }
}
