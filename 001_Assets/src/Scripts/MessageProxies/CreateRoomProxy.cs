/*
 * Converts create-room messages to and from FlatBuffers bytes. The request carries the room name,
 * password, player limit, game name and version. The response carries a result code, the new
 * room's settings and its member list. Serialize builds from the innermost pieces outward: every
 * display name string, then one member table per entry, then the members vector, then the settings
 * strings and table, and last the response table that points at them. Deserialize walks the same
 * structure back from the root table, rebuilding the proxy objects and the member array.
 */
using System;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	// Represents the "CreateRoom" request.
	public sealed class CreateRoomRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public CreateRoomRequestProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.CreateRoom; } }
		public string RoomName { get; set; }
		public string RoomPassword { get; set; }
		public byte MaxPlayerNumber { get; set; }
		public string GameName { get; set; }
		public string GameVersion { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			// All four strings are created before StartCreateRoomRequest, because no object may be
			// created while the table is open.
			StringOffset gameVersionOffset = builder.CreateString(GameVersion);
			StringOffset gameNameOffset = builder.CreateString(GameName);
			StringOffset passwordOffset = builder.CreateString(RoomPassword);
			StringOffset roomNameOffset = builder.CreateString(RoomName);
			
			CreateRoomRequest.StartCreateRoomRequest(builder);
			CreateRoomRequest.AddGameVersion(builder, gameVersionOffset);
			CreateRoomRequest.AddGameName(builder, gameNameOffset);
			CreateRoomRequest.AddMaxPlayerNumber(builder, MaxPlayerNumber);
			CreateRoomRequest.AddRoomPassword(builder, passwordOffset);
			CreateRoomRequest.AddRoomName(builder, roomNameOffset);
			var createRoomRequest = CreateRoomRequest.EndCreateRoomRequest(builder);
			builder.Finish(createRoomRequest.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var request = CreateRoomRequest.GetRootAsCreateRoomRequest(bb);
			this.RoomName = request.RoomName;
			this.RoomPassword = request.RoomPassword;
			this.MaxPlayerNumber = request.MaxPlayerNumber;
			this.GameName = request.GameName;
			this.GameVersion = request.GameVersion;
		}
	}

	// Represents the response to CreateRoomRequestProxy.
	public sealed class CreateRoomResponseProxy : IBinarySerializable, IProtoSerializable
	{
		public CreateRoomResponseProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.CreateRoom; } }
		public ResultCode ResultCode { get; set; }
		public RoomSettingsInfoProxy RoomSettings { get; set; }
		public RoomMemberInfoProxy[] Members { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			// Members must be non-null, and an empty array yields an empty members vector. Display
			// names are built in this first pass because they must exist before any member table
			// starts.
			var memberArray = new StringOffset[this.Members.Length];
			// The loop runs from the last index down, but each offset lands at its own index i, so
			// the names stay in the order of Members.
			for (int i = this.Members.Length - 1; i >= 0; i--)
			{
				RoomMemberInfoProxy member = this.Members[i];
				var displayNameOffset = member.DisplayName;
				var displayName = builder.CreateString(displayNameOffset);
				memberArray[i] = displayName;
			}
			Offset<RoomMemberInfo>[] rmio = new Offset<RoomMemberInfo>[this.Members.Length];
			// In this second pass, one RoomMemberInfo table is built per member, and each is
			// closed before the next starts. memberArray[i] pairs each table with the name built
			// for the same index.
			for (int i = this.Members.Length - 1; i >= 0; i--)
			{
				RoomMemberInfoProxy member = this.Members[i];
				RoomMemberInfo.StartRoomMemberInfo(builder);
				RoomMemberInfo.AddDisplayName(builder, memberArray[i]);
				RoomMemberInfo.AddPlayerId(builder, member.PlayerId);
				var rmi = RoomMemberInfo.EndRoomMemberInfo(builder);
				rmio[i] = rmi;
			}
			// The vector stores the table offsets in rmio order; for example, members [A, B] give
			// a vector whose element 0 is A.
			var membersOffset = CreateRoomResponse.CreateMembersVector(builder, rmio);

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
			var roomSettingsInfo = RoomSettingsInfo.EndRoomSettingsInfo(builder);

			// The members vector and the settings table are already finished above, so only their
			// offsets are added here.
			CreateRoomResponse.StartCreateRoomResponse(builder);
			CreateRoomResponse.AddMembers(builder, membersOffset);
			CreateRoomResponse.AddRoomSettings(builder, roomSettingsInfo);
			CreateRoomResponse.AddResult(builder, ResultCode);
			var response = CreateRoomResponse.EndCreateRoomResponse(builder);
			builder.Finish(response.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var response = CreateRoomResponse.GetRootAsCreateRoomResponse(bb);
			this.ResultCode = response.Result;

			var rs = response.RoomSettings;
			this.RoomSettings = new RoomSettingsInfoProxy
			{
				RoomId = rs.RoomId,
				RoomName = rs.RoomName,
				MaxPlayerNumber = rs.MaxPlayerNumber,
				GameName = rs.GameName,
				GameVersion = rs.GameVersion,
				CreatorPlayerId = rs.CreatorPlayerId
			};
			// The array size comes from the vector length, so a response with no members yields an
			// empty array rather than null.
			this.Members = new RoomMemberInfoProxy[response.MembersLength];
			for (int j = 0; j < this.Members.Length; j++)
			{
				var member = response.GetMembers(j);
				this.Members[j] = new RoomMemberInfoProxy
				{
					PlayerId = member.PlayerId,
					DisplayName = member.DisplayName
				};
			}
		}
	}


}
