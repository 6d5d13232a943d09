/*
 * Reads and writes one room summary as a FlatBuffers table of eight fields: id, name, current and
 * maximum player counts, game name, game version, creator id and creator display name. Reading
 * starts at a buffer position through GetRootAsRoomInfo or __init. Each accessor then finds its
 * field through the table's vtable and returns 0 or null when the field was not written. Writing
 * uses StartRoomInfo, the Add methods and EndRoomInfo, or CreateRoomInfo in one call, and the
 * string offsets must exist before the table is started.
 */
using System;
using FlatBuffers;

namespace Cynelor.LorviRex.Messages
{
  public sealed class RoomInfo : Table
  {
    public RoomInfo()
    {
    }

    public static RoomInfo GetRootAsRoomInfo(ByteBuffer _bb)
    {
      return GetRootAsRoomInfo(_bb, new RoomInfo());
    }

    public static RoomInfo GetRootAsRoomInfo(ByteBuffer _bb, RoomInfo obj)
    {
      // The int at Position is the distance from there to the root table; for example, Position 0
      // holding 12 puts the table at byte 12.
      return obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb);
    }

    /// <summary>
    /// Binds this instance to a table start; the overload taking obj lets a caller reuse one
    /// instance instead of allocating a new one.
    /// </summary>
    public RoomInfo __init(int _i, ByteBuffer _bb)
    {
      bb_pos = _i;
      bb = _bb;
      return this;
    }

    public int RoomId
    {
      get
      {
        // Vtable slot n sits at offset 4 + 2n, so 4 is slot 0, which matches AddRoomId, and 18 is
        // slot 7, the creator display name.
        var o = __offset(4);
        return o != 0 ? bb.GetInt(o + bb_pos) : 0;
      }
    }

    public string RoomName
    {
      get
      {
        var o = __offset(6);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    /// <summary>
    /// Returns the name's raw bytes without decoding them into a string, or null when the field is
    /// absent.
    /// </summary>
    public ArraySegment<byte>? GetRoomNameBytes()
    {
      return __vector_as_arraysegment(6);
    }

    public byte CurrentPlayerNumber
    {
      get
      {
        var o = __offset(8);
        return o != 0 ? bb.Get(o + bb_pos) : (byte) 0;
      }
    }

    public byte MaxPlayerNumber
    {
      get
      {
        var o = __offset(10);
        return o != 0 ? bb.Get(o + bb_pos) : (byte) 0;
      }
    }

    public string GameName
    {
      get
      {
        var o = __offset(12);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    public ArraySegment<byte>? GetGameNameBytes()
    {
      return __vector_as_arraysegment(12);
    }

    public string GameVersion
    {
      get
      {
        var o = __offset(14);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    public ArraySegment<byte>? GetGameVersionBytes()
    {
      return __vector_as_arraysegment(14);
    }

    public int CreatorPlayerId
    {
      get
      {
        var o = __offset(16);
        return o != 0 ? bb.GetInt(o + bb_pos) : 0;
      }
    }

    public string CreatorPlayerDisplayName
    {
      get
      {
        var o = __offset(18);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    public ArraySegment<byte>? GetCreatorPlayerDisplayNameBytes()
    {
      return __vector_as_arraysegment(18);
    }

    public static Offset<RoomInfo> CreateRoomInfo(FlatBufferBuilder builder,
      int roomId = 0,
      StringOffset roomNameOffset = default(StringOffset),
      byte currentPlayerNumber = 0,
      byte maxPlayerNumber = 0,
      StringOffset gameNameOffset = default(StringOffset),
      StringOffset gameVersionOffset = default(StringOffset),
      int creatorPlayerId = 0,
      StringOffset creatorPlayerDisplayNameOffset = default(StringOffset))
    {
      // All eight slots are reserved. The int and offset fields are added before the two one-byte
      // counts, so less alignment padding is needed.
      builder.StartObject(8);
      AddCreatorPlayerDisplayName(builder, creatorPlayerDisplayNameOffset);
      AddCreatorPlayerId(builder, creatorPlayerId);
      AddGameVersion(builder, gameVersionOffset);
      AddGameName(builder, gameNameOffset);
      AddRoomName(builder, roomNameOffset);
      AddRoomId(builder, roomId);
      AddMaxPlayerNumber(builder, maxPlayerNumber);
      AddCurrentPlayerNumber(builder, currentPlayerNumber);
      return EndRoomInfo(builder);
    }

    public static void StartRoomInfo(FlatBufferBuilder builder)
    {
      builder.StartObject(8);
    }

    public static void AddRoomId(FlatBufferBuilder builder, int roomId)
    {
      // A value equal to the default of 0 is not written, and the reader then returns 0 for the
      // missing field.
      builder.AddInt(0, roomId, 0);
    }

    public static void AddRoomName(FlatBufferBuilder builder, StringOffset roomNameOffset)
    {
      // An unset StringOffset has Value 0, which equals the default, so the field is left out and
      // RoomName reads back as null.
      builder.AddOffset(1, roomNameOffset.Value, 0);
    }

    public static void AddCurrentPlayerNumber(FlatBufferBuilder builder, byte currentPlayerNumber)
    {
      builder.AddByte(2, currentPlayerNumber, 0);
    }

    public static void AddMaxPlayerNumber(FlatBufferBuilder builder, byte maxPlayerNumber)
    {
      builder.AddByte(3, maxPlayerNumber, 0);
    }

    public static void AddGameName(FlatBufferBuilder builder, StringOffset gameNameOffset)
    {
      builder.AddOffset(4, gameNameOffset.Value, 0);
    }

    public static void AddGameVersion(FlatBufferBuilder builder, StringOffset gameVersionOffset)
    {
      builder.AddOffset(5, gameVersionOffset.Value, 0);
    }

    public static void AddCreatorPlayerId(FlatBufferBuilder builder, int creatorPlayerId)
    {
      builder.AddInt(6, creatorPlayerId, 0);
    }

    public static void AddCreatorPlayerDisplayName(FlatBufferBuilder builder, StringOffset creatorPlayerDisplayNameOffset)
    {
      builder.AddOffset(7, creatorPlayerDisplayNameOffset.Value, 0);
    }

    public static Offset<RoomInfo> EndRoomInfo(FlatBufferBuilder builder)
    {
      var o = builder.EndObject();
      return new Offset<RoomInfo>(o);
    }
  }
}
