/*
 * Carries a result code and a forwarded payload as a FlatBuffers table in both directions.
 * Serialize copies Data with the ToArray extension and writes the vector before opening the table.
 * Deserialize restores the result and, if present, the payload.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;
using ResultCode = Cynelor.LorviRex.Messages.ResultCode;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class OnForwardMessageResponseProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.OnForwardMessage; }
        }

        public ResultCode ResultCode { get; set; }
        public ArraySegment<byte> Data { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            // Data's Array must not be null here; an empty segment over an array gives a
            // zero-length vector.
            var dataArray = this.Data.ToArray();
            var dataOffset = OnForwardMessageResponse.CreateDataVector(fbb, dataArray);

            OnForwardMessageResponse.StartOnForwardMessageResponse(fbb);
            OnForwardMessageResponse.AddData(fbb, dataOffset);
            OnForwardMessageResponse.AddResult(fbb, ResultCode);
            var responseOffset = OnForwardMessageResponse.EndOnForwardMessageResponse(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = OnForwardMessageResponse.GetRootAsOnForwardMessageResponse(bufferSegment);

            ResultCode = request.Result;
            var dataNullable = request.GetDataBytes();
            // Data then views the private copy made in ToByteBuffer, so later changes to the
            // incoming buffer do not affect it.
            if (dataNullable.HasValue) {
                Data = dataNullable.Value;
            }
        }
    }
}
