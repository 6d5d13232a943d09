/*
 * Turns a temporary-player registration request (username, password and display name) into
 * FlatBuffers bytes and back. Serialize builds the table in a fresh builder and returns a segment
 * over that builder's buffer. Deserialize copies the incoming segment and reads the three strings
 * from its root table.
 */
using System;
using FlatBuffers;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Messages;
using Cynelor.LorviRex.Messages.Proto;
using MessageId = Cynelor.LorviRex.Messages.MessageId;

namespace Cynelor.LorviRex.MessageProxies {
    public sealed class RegisterTempPlayerRequestProxy : IBinarySerializable, IProtoSerializable {
        public MessageId MessageId {
            get { return MessageId.RegisterTempPlayer; }
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string DisplayName { get; set; }

        public ArraySegment<byte> Serialize() {
            // 512 bytes is only the starting capacity; the builder grows its buffer when the
            // strings need more space.
            var fbb = new FlatBufferBuilder(512);

            // The strings must be created before StartRegisterTempPlayerRequest, because
            // FlatBuffers forbids building nested objects while a table is open.
            var displayNameOffset = fbb.CreateString(DisplayName);
            var passwordOffset = fbb.CreateString(Password);
            var usernameOffset = fbb.CreateString(Username);

            RegisterTempPlayerRequest.StartRegisterTempPlayerRequest(fbb);
            RegisterTempPlayerRequest.AddDisplayName(fbb, displayNameOffset);
            RegisterTempPlayerRequest.AddPassword(fbb, passwordOffset);
            RegisterTempPlayerRequest.AddUsername(fbb, usernameOffset);
            var requestOffset = RegisterTempPlayerRequest.EndRegisterTempPlayerRequest(fbb);
            fbb.Finish(requestOffset.Value);

            return fbb.ToArraySegment();
        }

        public void Deserialize(ArraySegment<byte> buffer) {
            var bufferSegment = buffer.ToByteBuffer();
            var request = RegisterTempPlayerRequest.GetRootAsRegisterTempPlayerRequest(bufferSegment);

            Username = request.Username;
            Password = request.Password;
            DisplayName = request.DisplayName;
        }
    }
}
