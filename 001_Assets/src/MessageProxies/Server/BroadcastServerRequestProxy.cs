/*
 * Wraps one payload for a server-wide broadcast in a FlatBuffers table and reads it back. The
 * table holds only the data vector. On serialize, the vector is copied out of the Data segment; on
 * deserialize, it is viewed as a segment over the copied buffer.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class BroadcastServerRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.BroadcastServer; }
        }

        public ArraySegment<byte> Data { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            var dataArray = this.Data.ToArray();
            // The vector is written before StartBroadcastServerRequest, because a table cannot be
            // open while vectors are being built.
            var dataOffset = BroadcastServerRequest.CreateDataVector(fbb, dataArray);

            BroadcastServerRequest.StartBroadcastServerRequest(fbb);
            BroadcastServerRequest.AddData(fbb, dataOffset);
            var responseOffset = BroadcastServerRequest.EndBroadcastServerRequest(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = BroadcastServerRequest.GetRootAsBroadcastServerRequest(bufferSegment);

            var dataNullable = request.GetDataBytes();
            if (dataNullable.HasValue) {
                Data = dataNullable.Value;
            }
        }
    }
}
