/*
 * Converts a room-list reply, made of a result code and an array of room summaries, to and from a
 * FlatBuffers message. Serialize builds one RoomInfo table per room, collects their offsets into a
 * vector, and then writes the response table around that vector. Deserialize walks the vector and
 * creates a new RoomInfoProxy for each entry. A null RoomInfos is sent as an empty vector, and
 * reading always assigns a non-null array.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class FetchRoomListResponseProxy : IBinarySerializable, IProtoSerializable
  {
    public FetchRoomListResponseProxy()
    {
    }

    public MessageId MessageId
    {
      get { return MessageId.FetchRoomList; }
    }

    public ResultCode ResultCode { get; set; }

    public RoomInfoProxy[] RoomInfos { get; set; }

    public ArraySegment<byte> Serialize()
    {
      var roomInfos = RoomInfos ?? new RoomInfoProxy[0];
      // The capacity grows with the room count; three rooms start at 512 + 3 × 512 = 2048 bytes,
      // and the builder still grows past that if needed.
      var builder = new global::FlatBuffers.FlatBufferBuilder(512 + roomInfos.Length * 512);

      var roomInfoOffsets = new global::FlatBuffers.Offset<RoomInfo>[roomInfos.Length];

      // The loop runs from the last room down, but each offset is stored at its own index i, so
      // the vector keeps the array's order.
      for (var i = roomInfos.Length - 1; i >= 0; i--)
      {
        var roomInfo = roomInfos[i];
        var creatorPlayerDisplayNameOffset = builder.CreateString(roomInfo.CreatorPlayerDisplayName);
        var gameVersionOffset = builder.CreateString(roomInfo.GameVersion);
        var gameNameOffset = builder.CreateString(roomInfo.GameName);
        var roomNameOffset = builder.CreateString(roomInfo.RoomName);
        RoomInfo.StartRoomInfo(builder);
        RoomInfo.AddCreatorPlayerDisplayName(builder, creatorPlayerDisplayNameOffset);
        RoomInfo.AddCreatorPlayerId(builder, roomInfo.CreatorPlayerId);
        RoomInfo.AddGameVersion(builder, gameVersionOffset);
        RoomInfo.AddGameName(builder, gameNameOffset);
        // Both count fields are one byte in the schema, so only counts from 0 to 255 come back
        // unchanged.
        RoomInfo.AddMaxPlayerNumber(builder, (byte) roomInfo.MaxPlayerNumber);
        RoomInfo.AddCurrentPlayerNumber(builder, (byte) roomInfo.CurrentPlayerNumber);
        RoomInfo.AddRoomName(builder, roomNameOffset);
        RoomInfo.AddRoomId(builder, roomInfo.RoomId);
        var roomInfoOffset = RoomInfo.EndRoomInfo(builder);

        roomInfoOffsets[i] = roomInfoOffset;
      }

      // The vector must be created after all RoomInfo tables are ended and before the response
      // table is started.
      var roomsOffset = FetchRoomListResponse.CreateRoomInfosVector(builder, roomInfoOffsets);

      FetchRoomListResponse.StartFetchRoomListResponse(builder);
      FetchRoomListResponse.AddRoomInfos(builder, roomsOffset);
      FetchRoomListResponse.AddResult(builder, ResultCode);
      var responseOffset = FetchRoomListResponse.EndFetchRoomListResponse(builder);
      builder.Finish(responseOffset.Value);

      return builder.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var responseContainer = FetchRoomListResponse.GetRootAsFetchRoomListResponse(byteBuffer);

      ResultCode = responseContainer.Result;

      // The array is replaced on every call, never merged with earlier contents.
      RoomInfos = new RoomInfoProxy[responseContainer.RoomInfosLength];

      for (var i = 0; i < RoomInfos.Length; i++)
      {
        var roomInfo = responseContainer.GetRoomInfos(i);
        RoomInfos[i] = new RoomInfoProxy
          {
            RoomId = roomInfo.RoomId,
            RoomName = roomInfo.RoomName,
            GameName = roomInfo.GameName,
            GameVersion = roomInfo.GameVersion,
            CurrentPlayerNumber = roomInfo.CurrentPlayerNumber,
            MaxPlayerNumber = roomInfo.MaxPlayerNumber,
            CreatorPlayerId = roomInfo.CreatorPlayerId,
            CreatorPlayerDisplayName = roomInfo.CreatorPlayerDisplayName
          };
      }
    }
  }
}
