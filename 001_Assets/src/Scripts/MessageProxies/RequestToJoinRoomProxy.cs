/*
 * Encodes and decodes, as a FlatBuffers table, a request to join an existing room by id. The
 * request gives the room password plus the game name and version.
 */
using System;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	public sealed class RequestToJoinRoomRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public RequestToJoinRoomRequestProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.RequestToJoinRoom; } }
		/// <summary>
		/// RoomId is a plain int field, so it needs no offset and is added directly inside the
		/// table.
		/// </summary>
		public int RoomId { get; set; }
		public string RoomPassword { get; set; }
		public string GameName { get; set; }
		public string GameVersion { get; set; }

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(512);

			// The three strings are built before StartRequestToJoinRoomRequest, since nothing may
			// be created while the table is open.
			StringOffset gameVersionOffset = builder.CreateString(GameVersion);
			StringOffset gameNameOffset = builder.CreateString(GameName);
			StringOffset passwordOffset = builder.CreateString(RoomPassword);

			RequestToJoinRoomRequest.StartRequestToJoinRoomRequest(builder);
			RequestToJoinRoomRequest.AddGameVersion(builder, gameVersionOffset);
			RequestToJoinRoomRequest.AddGameName(builder, gameNameOffset);
			RequestToJoinRoomRequest.AddRoomPassword(builder, passwordOffset);
			RequestToJoinRoomRequest.AddRoomId(builder, RoomId);
			var createRoomRequest = RequestToJoinRoomRequest.EndRequestToJoinRoomRequest(builder);
			builder.Finish(createRoomRequest.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			// Every property is overwritten from the buffer, so any earlier values on this proxy
			// are lost.
			var request = RequestToJoinRoomRequest.GetRootAsRequestToJoinRoomRequest(bb);
			this.RoomId = request.RoomId;
			this.RoomPassword = request.RoomPassword;
			this.GameName = request.GameName;
			this.GameVersion = request.GameVersion;
		}
	}
}
