/*
 * Wraps a message and its id in a PassToRoomMembers FlatBuffers envelope and unwraps it again.
 * Unlike PassToGamePlayersRequestProxy, it carries no target name.
 */
using System;
using System.Linq;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	// Represents the "PassToRoomMembers" request.
	public sealed class PassToRoomMembersRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public PassToRoomMembersRequestProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.PassToRoomMembers; } }
		/// <summary>
		/// This is the id of the carried message, stored in the table's MessageId field.
		/// </summary>
		public MessageId PassingMessageId { get; set; }
		public ArraySegment<byte> MessageBody { get; set;	}

		public ArraySegment<byte> Serialize()
		{
			// 2048 is a starting capacity, and the builder grows for larger bodies.
			FlatBufferBuilder builder = new FlatBufferBuilder(2048);

			// Only the segment's Count bytes starting at Offset are copied. For example, Offset 4
			// and Count 10 send bytes 4 through 13 of the array.
			var messageBody = new byte[MessageBody.Count];
			Buffer.BlockCopy(MessageBody.Array, MessageBody.Offset, messageBody, 0, MessageBody.Count);
			var messageBodyOffset = PassToRoomMembersRequest.CreateMessageBodyVector(builder, messageBody);

			PassToRoomMembersRequest.StartPassToRoomMembersRequest(builder);
			PassToRoomMembersRequest.AddMessageBody(builder, messageBodyOffset);
			PassToRoomMembersRequest.AddMessageId(builder, PassingMessageId);
			var request = PassToRoomMembersRequest.EndPassToRoomMembersRequest(builder);
			builder.Finish(request.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var request = PassToRoomMembersRequest.GetRootAsPassToRoomMembersRequest(bb);
			this.PassingMessageId = request.MessageId;
			// If there is no body vector, MessageBody keeps its prior value.
			if (request.GetMessageBodyBytes().HasValue)
				this.MessageBody = request.GetMessageBodyBytes().Value;
		}
	}
}
