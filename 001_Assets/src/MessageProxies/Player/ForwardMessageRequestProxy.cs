/*
 * Packs a payload addressed to one target player into a FlatBuffers table and unpacks it again.
 * Serialize copies the Data segment into a standalone array for the byte vector. Deserialize takes
 * the vector back as a segment when it is present.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class ForwardMessageRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.ForwardMessage; }
        }

        public int TargetPlayerId { get; set; }
        public ArraySegment<byte> Data { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            // A default ArraySegment has a null Array, so Data must be set before Serialize is
            // called, or BlockCopy throws.
            byte[] dataArray = new byte[this.Data.Count];
            Buffer.BlockCopy(Data.Array, Data.Offset, dataArray, 0, Data.Count);
            var dataOffset = ForwardMessageRequest.CreateDataVector(fbb, dataArray);

            ForwardMessageRequest.StartForwardMessageRequest(fbb);
            ForwardMessageRequest.AddData(fbb, dataOffset);
            ForwardMessageRequest.AddTargetPlayerId(fbb, TargetPlayerId);
            var responseOffset = ForwardMessageRequest.EndForwardMessageRequest(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = ForwardMessageRequest.GetRootAsForwardMessageRequest(bufferSegment);

            TargetPlayerId = request.TargetPlayerId;
            // The returned segment points into the copy made by ToByteBuffer, not into the
            // caller's buffer; when the vector is absent, Data keeps its previous value.
            var dataNullable = request.GetDataBytes();
            if (dataNullable.HasValue) {
                Data = dataNullable.Value;
            }
        }
    }
}
