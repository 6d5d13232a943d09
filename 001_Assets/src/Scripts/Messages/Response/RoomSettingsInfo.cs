/*
 * Reads and writes a room's settings as a FlatBuffers table of six fields: id, name, maximum
 * player count, game name, game version and creator id. It is RoomInfo without the current player
 * count and the creator display name, so slot numbers and vtable offsets differ from RoomInfo even
 * for fields with the same name. Readers return 0 or null for absent fields, and writers need
 * their string offsets created before StartRoomSettingsInfo.
 */
using System;
using FlatBuffers;

namespace Cynelor.LorviRex.Messages.Proto
{
  public sealed class RoomSettingsInfo : Table
  {
    public RoomSettingsInfo()
    {
    }

    public static RoomSettingsInfo GetRootAsRoomSettingsInfo(ByteBuffer _bb)
    {
      return GetRootAsRoomSettingsInfo(_bb, new RoomSettingsInfo());
    }

    public static RoomSettingsInfo GetRootAsRoomSettingsInfo(ByteBuffer _bb, RoomSettingsInfo obj)
    {
      // Adds the root offset stored at Position to Position to find where the table starts.
      return obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb);
    }

    public RoomSettingsInfo __init(int _i, ByteBuffer _bb)
    {
      bb_pos = _i;
      bb = _bb;
      return this;
    }

    public int RoomId
    {
      get
      {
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

    public ArraySegment<byte>? GetRoomNameBytes()
    {
      return __vector_as_arraysegment(6);
    }

    public byte MaxPlayerNumber
    {
      get
      {
        var o = __offset(8);
        // Offset 8 is slot 2 here, while slot 2 in RoomInfo is the current player count, so
        // neither layout can be read through the other's class.
        return o != 0 ? bb.Get(o + bb_pos) : (byte) 0;
      }
    }

    public string GameName
    {
      get
      {
        var o = __offset(10);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    public ArraySegment<byte>? GetGameNameBytes()
    {
      return __vector_as_arraysegment(10);
    }

    public string GameVersion
    {
      get
      {
        var o = __offset(12);
        return o != 0 ? __string(o + bb_pos) : null;
      }
    }

    public ArraySegment<byte>? GetGameVersionBytes()
    {
      return __vector_as_arraysegment(12);
    }

    public int CreatorPlayerId
    {
      get
      {
        var o = __offset(14);
        return o != 0 ? bb.GetInt(o + bb_pos) : 0;
      }
    }

    public static Offset<RoomSettingsInfo> CreateRoomSettingsInfo(FlatBufferBuilder builder,
      int roomId = 0,
      StringOffset roomNameOffset = default(StringOffset),
      byte maxPlayerNumber = 0,
      StringOffset gameNameOffset = default(StringOffset),
      StringOffset gameVersionOffset = default(StringOffset),
      int creatorPlayerId = 0)
    {
      // Six slots are reserved; the one-byte maximum is added last so the wider fields go first.
      builder.StartObject(6);
      AddCreatorPlayerId(builder, creatorPlayerId);
      AddGameVersion(builder, gameVersionOffset);
      AddGameName(builder, gameNameOffset);
      AddRoomName(builder, roomNameOffset);
      AddRoomId(builder, roomId);
      AddMaxPlayerNumber(builder, maxPlayerNumber);
      return EndRoomSettingsInfo(builder);
    }

    public static void StartRoomSettingsInfo(FlatBufferBuilder builder)
    {
      builder.StartObject(6);
    }

    public static void AddRoomId(FlatBufferBuilder builder, int roomId)
    {
      builder.AddInt(0, roomId, 0);
    }

    public static void AddRoomName(FlatBufferBuilder builder, StringOffset roomNameOffset)
    {
      builder.AddOffset(1, roomNameOffset.Value, 0);
    }

    public static void AddMaxPlayerNumber(FlatBufferBuilder builder, byte maxPlayerNumber)
    {
      // Stored as one byte, so only counts from 0 to 255 fit.
      builder.AddByte(2, maxPlayerNumber, 0);
    }

    public static void AddGameName(FlatBufferBuilder builder, StringOffset gameNameOffset)
    {
      builder.AddOffset(3, gameNameOffset.Value, 0);
    }

    public static void AddGameVersion(FlatBufferBuilder builder, StringOffset gameVersionOffset)
    {
      builder.AddOffset(4, gameVersionOffset.Value, 0);
    }

    public static void AddCreatorPlayerId(FlatBufferBuilder builder, int creatorPlayerId)
    {
      // 0 is the default, so a creator id of 0 is omitted and reads back as 0.
      builder.AddInt(5, creatorPlayerId, 0);
    }

    public static Offset<RoomSettingsInfo> EndRoomSettingsInfo(FlatBufferBuilder builder)
    {
      var o = builder.EndObject();
      return new Offset<RoomSettingsInfo>(o);
    }
  }
}
