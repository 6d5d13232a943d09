/*
 * Turns a registration response into FlatBuffers bytes and back; the response holds a result code,
 * the assigned player id and an access token. The token string is written before the table opens.
 * Deserialize reads all three fields back from a private copy of the received bytes.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;
using ResultCode = Cynelor.LorviRex.Messages.ResultCode;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class RegisterTempPlayerResponseProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            // This proxy shares the RegisterTempPlayer id with the request proxy, so the id alone
            // does not distinguish a request from a response.
            get { return MessageId.RegisterTempPlayer; }
        }

        public ResultCode ResultCode { get; set; }
        public int PlayerId { get; set; }
        public string PlayerAccessToken { get; set; }

        public ArraySegment<byte> Serialize() {
            var fbb = new FlatBufferBuilder(512);

            var playerAccessTokenOffset = fbb.CreateString(PlayerAccessToken);

            RegisterTempPlayerResponse.StartRegisterTempPlayerResponse(fbb);
            RegisterTempPlayerResponse.AddPlayerAccessToken(fbb, playerAccessTokenOffset);
            RegisterTempPlayerResponse.AddPlayerId(fbb, PlayerId);
            RegisterTempPlayerResponse.AddResult(fbb, ResultCode);
            var responseOffset = RegisterTempPlayerResponse.EndRegisterTempPlayerResponse(fbb);
            fbb.Finish(responseOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var response = RegisterTempPlayerResponse.GetRootAsRegisterTempPlayerResponse(bufferSegment);

            // Fields absent from the buffer read back as their FlatBuffers defaults instead of
            // failing.
            ResultCode = response.Result;
            PlayerId = response.PlayerId;
            PlayerAccessToken = response.PlayerAccessToken;
        }
    }
}
