/*
 * Wraps another message's bytes, together with that message's id, into a PassToServerPlayers
 * FlatBuffers envelope, and unwraps it again. Serialize copies the body into a byte vector before
 * the table starts. Deserialize restores the id and, when present, the body.
 */
using System;
using System.Linq;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	// Represents the "PassToServerPlayers" request.
	public sealed class PassToServerPlayersRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public PassToServerPlayersRequestProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.PassToServerPlayers; } }
		/// <summary>
		/// This is the id of the carried message, separate from MessageId, which names the envelope
		/// itself.
		/// </summary>
		public MessageId PassingMessageId { get; set; }
		public ArraySegment<byte> MessageBody { get; set;	}

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(2048);

			// MessageBody must wrap an array. Exactly Count bytes starting at Offset are copied,
			// so bytes outside the segment are not sent.
			var messageBody = new byte[MessageBody.Count];
			Buffer.BlockCopy(MessageBody.Array, MessageBody.Offset, messageBody, 0, MessageBody.Count);
			var messageBodyOffset = PassToServerPlayersRequest.CreateMessageBodyVector(builder, messageBody);

			PassToServerPlayersRequest.StartPassToServerPlayersRequest(builder);
			PassToServerPlayersRequest.AddMessageBody(builder, messageBodyOffset);
			PassToServerPlayersRequest.AddMessageId(builder, PassingMessageId);
			var request = PassToServerPlayersRequest.EndPassToServerPlayersRequest(builder);
			builder.Finish(request.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var request = PassToServerPlayersRequest.GetRootAsPassToServerPlayersRequest(bb);
			this.PassingMessageId = request.MessageId;
			// If the message has no body vector, MessageBody is left unchanged, which for a new
			// proxy is the default segment.
			if (request.GetMessageBodyBytes().HasValue)
				this.MessageBody = request.GetMessageBodyBytes().Value;
		}
	}
}
