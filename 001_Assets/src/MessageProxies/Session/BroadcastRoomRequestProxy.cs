/*
 * Wraps a payload for a broadcast within a room in a FlatBuffers table that holds only a data
 * vector, and reads it back. Serialize copies Data, writes the vector, opens and closes the table,
 * and finishes the buffer. Deserialize restores Data only when the vector exists.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class BroadcastRoomRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.BroadcastRoom; }
        }

        public ArraySegment<byte> Data { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            var dataArray = this.Data.ToArray();
            var dataOffset = BroadcastRoomRequest.CreateDataVector(fbb, dataArray);

            BroadcastRoomRequest.StartBroadcastRoomRequest(fbb);
            BroadcastRoomRequest.AddData(fbb, dataOffset);
            // The End call returns the table offset that Finish needs to record the root position
            // at the front of the buffer.
            var responseOffset = BroadcastRoomRequest.EndBroadcastRoomRequest(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = BroadcastRoomRequest.GetRootAsBroadcastRoomRequest(bufferSegment);

            var dataNullable = request.GetDataBytes();
            if (dataNullable.HasValue) {
                Data = dataNullable.Value;
            }
        }
    }
}
