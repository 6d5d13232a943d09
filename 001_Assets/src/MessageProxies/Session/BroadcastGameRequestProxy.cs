/*
 * Encodes a broadcast addressed to a game by name, together with a payload, as a FlatBuffers table
 * and decodes it. The data vector and the name string are both built before the table opens. The
 * table then refers to each of them by offset.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class BroadcastGameRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.BroadcastGame; }
        }

        public string GameName { get; set; }
        public ArraySegment<byte> Data { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(1 << 11);

            var dataArray = this.Data.ToArray();
            var dataOffset = BroadcastGameRequest.CreateDataVector(fbb, dataArray);

            // The string is created after the vector; either order works as long as both come
            // before StartBroadcastGameRequest.
            var gameNameOffset = fbb.CreateString(GameName);

            BroadcastGameRequest.StartBroadcastGameRequest(fbb);
            BroadcastGameRequest.AddData(fbb, dataOffset);
            BroadcastGameRequest.AddGameName(fbb, gameNameOffset);
            var responseOffset = BroadcastGameRequest.EndBroadcastGameRequest(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = BroadcastGameRequest.GetRootAsBroadcastGameRequest(bufferSegment);

            // GameName comes back as a new string decoded from the buffer, while Data views the
            // copied bytes.
            GameName = request.GameName;
            var dataNullable = request.GetDataBytes();
            if (dataNullable.HasValue) {
                Data = dataNullable.Value;
            }
        }
    }
}
