/*
 * Turns room-settings messages into FlatBuffers bytes and back. There are three messages: a
 * request to change the room name, password and player limit, a reply carrying a result code, and
 * a notice carrying the full room settings. Each Serialize builds every string first, then opens
 * the table, adds its fields, closes it and finishes the buffer. Each Deserialize reads the root
 * table and copies each field into the proxy's properties. The proxies keep no state beyond their
 * properties, and each Serialize call creates its own builder.
 */
using System;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	// Represents the "ChangeRoomSettings" request.
	public sealed class ChangeRoomSettingsRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public ChangeRoomSettingsRequestProxy()
		{
		}

		/// <summary>
		/// This is fixed per type, and the request and its response both report ChangeRoomSettings,
		/// so the id alone does not tell them apart.
		/// </summary>
		public MessageId MessageId { get { return MessageId.ChangeRoomSettings; } }
		public string RoomName { get; set;	}
		public string RoomPassword { get; set; }
		public byte MaxPlayerNumber { get; set; }

		public ArraySegment<byte> Serialize()
		{
			// 512 is only the starting capacity; FlatBufferBuilder grows its buffer when the
			// message is larger.
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			// Both strings must be written before StartChangeRoomSettingsRequest, because
			// FlatBuffers does not allow creating an object while a table is open.
			StringOffset passwordOffset = builder.CreateString(RoomPassword);
			StringOffset roomNameOffset = builder.CreateString(RoomName);

			ChangeRoomSettingsRequest.StartChangeRoomSettingsRequest(builder);
			// Fields may be added in any order inside the table, since the reader finds each field
			// through the vtable rather than by position.
			ChangeRoomSettingsRequest.AddMaxPlayerNumber(builder, MaxPlayerNumber);
			ChangeRoomSettingsRequest.AddRoomPassword(builder, passwordOffset);
			ChangeRoomSettingsRequest.AddRoomName(builder, roomNameOffset);
			var request = ChangeRoomSettingsRequest.EndChangeRoomSettingsRequest(builder);
			// Finish records the root offset, which GetRootAsChangeRoomSettingsRequest later reads
			// to locate the table.
			builder.Finish(request.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var request = ChangeRoomSettingsRequest.GetRootAsChangeRoomSettingsRequest(bb);
			this.RoomName = request.RoomName;
			this.RoomPassword = request.RoomPassword;
			this.MaxPlayerNumber = request.MaxPlayerNumber;
		}
	}

	// Represents the response to ChangeRoomSettingsRequestProxy.
	public sealed class ChangeRoomSettingsResponseProxy : IBinarySerializable, IProtoSerializable
	{
		public ChangeRoomSettingsResponseProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.ChangeRoomSettings; } }
		public ResultCode ResultCode { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			ChangeRoomSettingsResponse.StartChangeRoomSettingsResponse(builder);
			ChangeRoomSettingsResponse.AddResult(builder, ResultCode);
			var response = ChangeRoomSettingsResponse.EndChangeRoomSettingsResponse(builder);
			builder.Finish(response.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var response = ChangeRoomSettingsResponse.GetRootAsChangeRoomSettingsResponse(bb);
			this.ResultCode = response.Result;
		}
	}

	// Response to RoomSettingsChanged event.
	public sealed class RoomSettingsChangedResponseProxy : IBinarySerializable, IProtoSerializable
	{
		public RoomSettingsChangedResponseProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.RoomSettingsChanged; } }
		public ResultCode ResultCode { get; set; }
		public RoomSettingsInfoProxy RoomSettings { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			// RoomSettings must be set before Serialize is called. Its three strings are built
			// before the nested RoomSettingsInfo table is opened.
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

			// The settings table is closed before the outer response table starts, because tables
			// cannot be nested while building. Only its offset goes into the response.
			RoomSettingsChangedResponse.StartRoomSettingsChangedResponse(builder);
			RoomSettingsChangedResponse.AddRoomSettings(builder, roomSettingsInfo);
			RoomSettingsChangedResponse.AddResult(builder, ResultCode);
			var response = RoomSettingsChangedResponse.EndRoomSettingsChangedResponse(builder);
			builder.Finish(response.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var response = RoomSettingsChangedResponse.GetRootAsRoomSettingsChangedResponse(bb);
			this.ResultCode = response.Result;
			var rs = response.RoomSettings;
			// A new RoomSettingsInfoProxy is made on every call, so any RoomSettings object held
			// earlier is replaced rather than updated.
			this.RoomSettings = new RoomSettingsInfoProxy
			{
				RoomId = rs.RoomId,
				RoomName = rs.RoomName,
				MaxPlayerNumber = rs.MaxPlayerNumber,
				GameName = rs.GameName,
				GameVersion = rs.GameVersion,
				CreatorPlayerId = rs.CreatorPlayerId
			};
		}
	}
}
