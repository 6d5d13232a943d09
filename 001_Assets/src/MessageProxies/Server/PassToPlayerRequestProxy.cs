/*
 * Packs a message meant for a given player into a FlatBuffers table and back; the table holds the
 * inner message id and its body bytes. The inner id is stored in its own table field, apart from
 * this proxy's PassToPlayer id. Deserialize restores all three values, taking the body only when
 * it is present.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class PassToPlayerRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.PassToPlayer; }
        }

        public int TargetPlayerId { get; set; }
        public MessageId PassingMessageId { get; set; }
        public ArraySegment<byte> MessageBody { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            // MessageBody is copied into its own array because CreateMessageBodyVector takes a
            // whole array rather than an offset and a count; for example, a segment at Offset 4
            // with Count 10 becomes a 10-byte array.
            byte[] bodyArray = new byte[MessageBody.Count];
            Buffer.BlockCopy(MessageBody.Array, MessageBody.Offset, bodyArray, 0, MessageBody.Count);
            var msgBodyOffset = PassToPlayerRequest.CreateMessageBodyVector(fbb, bodyArray);

            PassToPlayerRequest.StartPassToPlayerRequest(fbb);
            PassToPlayerRequest.AddMessageBody(fbb, msgBodyOffset);
            // Field order inside the table does not affect reading, because each Add call writes
            // to that field's own slot.
            PassToPlayerRequest.AddMessageId(fbb, PassingMessageId);
            PassToPlayerRequest.AddTargetPlayerId(fbb, TargetPlayerId);
            var requestOffset = PassToPlayerRequest.EndPassToPlayerRequest(fbb);
            fbb.Finish(requestOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = PassToPlayerRequest.GetRootAsPassToPlayerRequest(bufferSegment);

            TargetPlayerId = request.TargetPlayerId;
            PassingMessageId = request.MessageId;
            var msgBodyNullable = request.GetMessageBodyBytes();
            if (msgBodyNullable.HasValue) {
                MessageBody = msgBodyNullable.Value;
            }
        }
    }
}
