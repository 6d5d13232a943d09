/*
 * Carries the filter for a room-list query between its property form and a FlatBuffers byte
 * message. Serialize writes the four strings first, then opens the request table, adds the
 * numeric, enum and string-offset fields, and finishes the buffer. Deserialize reads the root
 * table of a finished buffer and copies each field back into the properties. The two methods
 * mirror each other field for field, so values set before Serialize come back after Deserialize on
 * another instance.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class FetchRoomListRequestProxy : IBinarySerializable, IProtoSerializable
  {
    public FetchRoomListRequestProxy()
    {
    }

    /// <summary>
    /// This is the same id the response proxy returns, so the id alone does not tell the request
    /// from the reply; the proxy type does.
    /// </summary>
    public MessageId MessageId
    {
      get { return MessageId.FetchRoomList; }
    }

    public string GameName { get; set; }

    public string GameVersion { get; set; }

    public string RoomName { get; set; }

    public StringMatchType RoomNameMatchType { get; set; }

    public string RoomNameRegex { get; set; }

    public int CurrentPlayerNumber { get; set; }

    public RelationalOperator CurrentPlayerNumberOperator { get; set; }
    public int MaxPlayerNumber { get; set; }

    public RelationalOperator MaxPlayerNumberOperator { get; set; }

    public int QuerySize { get; set; }

    public ArraySegment<byte> Serialize()
    {
      // 512 is only a starting capacity; the builder enlarges its buffer when the strings need
      // more room.
      var builder = new global::FlatBuffers.FlatBufferBuilder(512);

      // Strings must be written before StartFetchRoomListRequest, because the builder cannot
      // create a string while a table is open; only their offsets go into the table.
      var roomNameRegexOffset = builder.CreateString(RoomNameRegex);
      var roomNameOffset = builder.CreateString(RoomName);
      var gameVersionOffset = builder.CreateString(GameVersion);
      var gameNameOffset = builder.CreateString(GameName);
      FetchRoomListRequest.StartFetchRoomListRequest(builder);
      FetchRoomListRequest.AddQuerySize(builder, QuerySize);
      FetchRoomListRequest.AddMaxPlayerNumberOperator(builder, MaxPlayerNumberOperator);
      FetchRoomListRequest.AddMaxPlayerNumber(builder, MaxPlayerNumber);
      FetchRoomListRequest.AddCurrentPlayerNumberOperator(builder, CurrentPlayerNumberOperator);
      FetchRoomListRequest.AddCurrentPlayerNumber(builder, CurrentPlayerNumber);
      FetchRoomListRequest.AddRoomNameRegex(builder, roomNameRegexOffset);
      FetchRoomListRequest.AddRoomNameMatchType(builder, RoomNameMatchType);
      FetchRoomListRequest.AddRoomName(builder, roomNameOffset);
      FetchRoomListRequest.AddGameVersion(builder, gameVersionOffset);
      FetchRoomListRequest.AddGameName(builder, gameNameOffset);
      var requestOffset = FetchRoomListRequest.EndFetchRoomListRequest(builder);
      // Finish writes the root offset that GetRootAsFetchRoomListRequest reads back in
      // Deserialize.
      builder.Finish(requestOffset.Value);

      return builder.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var requestContainer = FetchRoomListRequest.GetRootAsFetchRoomListRequest(byteBuffer);

      GameName = requestContainer.GameName;
      GameVersion = requestContainer.GameVersion;
      RoomName = requestContainer.RoomName;
      RoomNameMatchType = requestContainer.RoomNameMatchType;
      RoomNameRegex = requestContainer.RoomNameRegex;
      CurrentPlayerNumber = requestContainer.CurrentPlayerNumber;
      CurrentPlayerNumberOperator = requestContainer.CurrentPlayerNumberOperator;
      MaxPlayerNumber = requestContainer.MaxPlayerNumber;
      MaxPlayerNumberOperator = requestContainer.MaxPlayerNumberOperator;
      QuerySize = requestContainer.QuerySize;
    }
  }
}
