/*
 * An in-memory store of Room objects keyed by RoomId, mirroring PlayerRepository. Lookups return
 * the stored instances, and updates copy room settings onto the existing object so its member list
 * survives.
 */
using System;
using System.Collections.Generic;

namespace Cynelor.LorviRex.Client.Models {

    internal sealed class RoomRepository {
        public RoomRepository() {
        }
        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();

        #region [ Properties ]

        public int RoomCount {
            get { return rooms.Count; }
        }

        #endregion

        #region [ Find Room ]

        public bool HasRoomByRoomId(int roomId) {
            return rooms.ContainsKey(roomId);
        }

        public bool HasRoom(Func<Room, bool> predicate = null) {
            if (predicate == null) return rooms.Count > 0;
            foreach (var room in rooms.Values) {
                if (predicate(room)) return true;
            }
            return false;
        }

        public Room FindRoomByRoomId(int roomId) {
            Room room;
            rooms.TryGetValue(roomId, out room);
            return room;
        }

        /// <summary>
        /// With no predicate this returns the first room in dictionary enumeration order, or null
        /// when no rooms are stored.
        /// </summary>
        public Room FindRoom(Func<Room, bool> predicate = null) {
            if (predicate == null) {
                foreach (var room in rooms.Values) return room;
                return null;
            }
            foreach (var room in rooms.Values) {
                if (predicate(room)) return room;
            }
            return null;
        }

        public IEnumerable<Room> FindRooms(Func<Room, bool> predicate = null) {
            // Without a predicate the live Values collection is returned; with a predicate a
            // separate list is built.
            if (predicate == null) return rooms.Values;
            var foundRooms = new List<Room>();
            foreach (var room in rooms.Values) {
                if (predicate(room)) foundRooms.Add(room);
            }
            return foundRooms;
        }

        #endregion

        #region [ Insert, Update and Delete ]

        public bool InsertRoom(Room room) {
            if (room == null) return false;
            if (rooms.ContainsKey(room.RoomId)) return false;
            rooms.Add(room.RoomId, room);
            return true;
        }

        /// <summary>
        /// InsertRoom fails when the id is already stored, and the call then falls through to
        /// UpdateRoom.
        /// </summary>
        public bool InsertOrUpdateRoom(Room room) {
            return InsertRoom(room) || UpdateRoom(room);
        }

        public bool UpdateRoom(Room room) {
            if (room == null) return false;
            var existed = FindRoomByRoomId(room.RoomId);
            if (existed == null) return false;
            // Members are not copied, so the stored room keeps its member list and only its
            // settings change.
            if (existed == room) return true;
            existed.RoomName = room.RoomName;
            existed.MaxPlayerNumber = room.MaxPlayerNumber;
            existed.GameName = room.GameName;
            existed.GameVersion = room.GameVersion;
            existed.CreatorPlayerId = room.CreatorPlayerId;
            return true;
        }

        public bool DeleteRoomByRoomId(int roomId) {
            return rooms.Remove(roomId);
        }

        public void DeleteAllRooms() {
            rooms.Clear();
        }

        #endregion
    }
}
