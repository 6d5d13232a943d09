/*
 * Packs a message meant for the players of a named game into a PassToGamePlayers FlatBuffers
 * envelope and reads it back out. The envelope holds the game name, the id of the carried message
 * and the message's raw bytes.
 */
using System;
using System.Linq;
using FlatBuffers;

using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;

namespace Cynelor.LorviRex.MessageProxies
{
	public sealed class PassToGamePlayersRequestProxy : IBinarySerializable, IProtoSerializable
	{
		public PassToGamePlayersRequestProxy()
		{
		}

		public MessageId MessageId { get { return MessageId.PassToGamePlayers; } }
		public string GameName { get; set; }
		/// <summary>
		/// This is the id of the wrapped message, while MessageId stays PassToGamePlayers.
		/// </summary>
		public MessageId PassingMessageId { get; set; }
		public ArraySegment<byte> MessageBody { get; set;	}

		public ArraySegment<byte> Serialize()
		{
			FlatBufferBuilder builder = new FlatBufferBuilder(2048);

			// Only the Count bytes inside the segment are copied into a new array, which becomes
			// the body vector. MessageBody must wrap an array.
			var messageBody = new byte[MessageBody.Count];
			Buffer.BlockCopy(MessageBody.Array, MessageBody.Offset, messageBody, 0, MessageBody.Count);
			var messageBodyOffset = PassToGamePlayersRequest.CreateMessageBodyVector(builder, messageBody);

			// The game name string, like the body vector, is created before
			// StartPassToGamePlayersRequest opens the table.
			StringOffset gameNameOffset = builder.CreateString(GameName);

			PassToGamePlayersRequest.StartPassToGamePlayersRequest(builder);
			PassToGamePlayersRequest.AddMessageBody(builder, messageBodyOffset);
			PassToGamePlayersRequest.AddMessageId(builder, PassingMessageId);
			PassToGamePlayersRequest.AddGameName(builder, gameNameOffset);
			var request = PassToGamePlayersRequest.EndPassToGamePlayersRequest(builder);
			builder.Finish(request.Value);

			return builder.ToArraySegment();
		}

		public void Deserialize(ArraySegment<byte> buffer)
		{
			var bb = buffer.ToByteBuffer();

			var request = PassToGamePlayersRequest.GetRootAsPassToGamePlayersRequest(bb);
			this.GameName = request.GameName;
			this.PassingMessageId = request.MessageId;
			// If the body is absent, MessageBody keeps whatever value it had.
			if (request.GetMessageBodyBytes().HasValue)
				this.MessageBody = request.GetMessageBodyBytes().Value;
		}
	}
}
