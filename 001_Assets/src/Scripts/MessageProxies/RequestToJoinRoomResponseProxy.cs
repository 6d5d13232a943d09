/*
 * Converts the reply to a join request, made of a result code, optional room settings and the
 * member list, to and from a FlatBuffers message. Serialize creates the display-name strings
 * first, then the member tables and their vector, then the optional settings table. Only after
 * that does it open the response table, because the builder can hold one open object at a time.
 * Deserialize rebuilds proxies from the buffer: a new RoomSettingsInfoProxy when settings are
 * present, and a new member array on each call.
 */
using System;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
  public sealed class RequestToJoinRoomResponseProxy : IBinarySerializable, IProtoSerializable
  {
    public RequestToJoinRoomResponseProxy()
    {
    }

    public MessageId MessageId
    {
      get { return MessageId.RequestToJoinRoom; }
    }

    /// <summary>
    ///   Gets or sets the result code.
    /// </summary>
    /// <value>The result.</value>
    public ResultCode ResultCode { get; set; }

    public RoomSettingsInfoProxy RoomSettings { get; set; }

    public RoomMemberInfoProxy[] Members { get; set; }

    public ArraySegment<byte> Serialize()
    {
      var builder = new global::FlatBuffers.FlatBufferBuilder(512);

      // A null Members array is sent as an empty vector.
      var members = Members ?? new RoomMemberInfoProxy[0];
      var nameOffsets = new global::FlatBuffers.StringOffset[members.Length];
      // Display names are written in a first pass because strings cannot be created while a
      // RoomMemberInfo table is open; nameOffsets[i] carries each one into the second pass.
      for (var i = members.Length - 1; i >= 0; i--)
      {
        var member = members[i];
        var displayName = member.DisplayName;
        var nameOffset = builder.CreateString(displayName);
        nameOffsets[i] = nameOffset;
      }

      var memberOffsets = new global::FlatBuffers.Offset<RoomMemberInfo>[members.Length];
      // Both passes store by index i, so member order matches the input array whatever direction
      // the loops run.
      for (var i = members.Length - 1; i >= 0; i--)
      {
        var member = members[i];
        RoomMemberInfo.StartRoomMemberInfo(builder);
        RoomMemberInfo.AddDisplayName(builder, nameOffsets[i]);
        RoomMemberInfo.AddPlayerId(builder, member.PlayerId);
        var memberOffset = RoomMemberInfo.EndRoomMemberInfo(builder);
        memberOffsets[i] = memberOffset;
      }

      var membersOffset = RequestToJoinRoomResponse.CreateMembersVector(builder, memberOffsets);

      // This offset stays at its default when RoomSettings is null, and it is then never added, so
      // the field is absent from the message.
      var roomSettingsInfoOffset = default(global::FlatBuffers.Offset<RoomSettingsInfo>);
      if (RoomSettings != null)
      {
        var gameVersionOffset = builder.CreateString(RoomSettings.GameVersion);
        var gameNameOffset = builder.CreateString(RoomSettings.GameName);
        var roomNameOffset = builder.CreateString(RoomSettings.RoomName);
        RoomSettingsInfo.StartRoomSettingsInfo(builder);
        RoomSettingsInfo.AddCreatorPlayerId(builder, RoomSettings.CreatorPlayerId);
        RoomSettingsInfo.AddGameVersion(builder, gameVersionOffset);
        RoomSettingsInfo.AddGameName(builder, gameNameOffset);
        RoomSettingsInfo.AddMaxPlayerNumber(builder, RoomSettings.MaxPlayerNumber);
        RoomSettingsInfo.AddRoomName(builder, roomNameOffset);
        RoomSettingsInfo.AddRoomId(builder, RoomSettings.RoomId);
        roomSettingsInfoOffset = RoomSettingsInfo.EndRoomSettingsInfo(builder);
      }

      RequestToJoinRoomResponse.StartRequestToJoinRoomResponse(builder);
      RequestToJoinRoomResponse.AddMembers(builder, membersOffset);
      if (RoomSettings != null)
      {
        RequestToJoinRoomResponse.AddRoomSettings(builder, roomSettingsInfoOffset);
      }
      RequestToJoinRoomResponse.AddResult(builder, ResultCode);
      var responseOffset = RequestToJoinRoomResponse.EndRequestToJoinRoomResponse(builder);
      builder.Finish(responseOffset.Value);

      return builder.ToArraySegment();
    }

    public void Deserialize(ArraySegment<byte> buffer)
    {
      var byteBuffer = buffer.ToByteBuffer();
      var messageContainer = RequestToJoinRoomResponse.GetRootAsRequestToJoinRoomResponse(byteBuffer);

      ResultCode = messageContainer.Result;

      var roomSettingsInfo = messageContainer.RoomSettings;
      // When the buffer has no settings, RoomSettings is not assigned, so a reused proxy keeps its
      // earlier value.
      if (roomSettingsInfo != null)
      {
        RoomSettings = new RoomSettingsInfoProxy
          {
            RoomId = roomSettingsInfo.RoomId,
            RoomName = roomSettingsInfo.RoomName,
            MaxPlayerNumber = roomSettingsInfo.MaxPlayerNumber,
            GameName = roomSettingsInfo.GameName,
            GameVersion = roomSettingsInfo.GameVersion,
            CreatorPlayerId = roomSettingsInfo.CreatorPlayerId
          };
      }

      // Members is always replaced with a fresh array sized from the vector length.
      Members = new RoomMemberInfoProxy[messageContainer.MembersLength];
      for (var i = 0; i < Members.Length; i++)
      {
        var memberInfo = messageContainer.GetMembers(i);
        Members[i] = new RoomMemberInfoProxy
          {
            PlayerId = memberInfo.PlayerId,
            DisplayName = memberInfo.DisplayName
          };
      }
    }
  }
}
