/*
 * Frames the lobby byte stream into packets. Each packet is an 8-byte header of two int32 values,
 * the message id and then the body length, followed by the body. SuperSocket calls
 * GetBodyLengthFromHeader to learn how many body bytes to wait for, then calls ResolvePackage on
 * the complete packet to build the header and Message.
 */
using System.IO;
using Cynelor.LorviRex.Proto;
using SuperSocket.ProtoBase;

namespace Cynelor.LorviRex.Client.Core
{
    public class LobbyReceiveFilter : FixedHeaderReceiveFilter<LobbyPackageInfo>
    {
        public LobbyReceiveFilter()
            : base(8)
        {
        }

        public override LobbyPackageInfo ResolvePackage(IBufferStream bufferStream)
        {
            var messageId = bufferStream.ReadInt32(true);
            var bodyLength = bufferStream.ReadInt32(true);

            // A length larger than the buffered bytes is rejected rather than read. For example, a
            // 20-byte buffer allows a body of at most 12 bytes.
            if (bodyLength < 0 || bodyLength > bufferStream.Length - HeaderSize)
            {
                throw new InvalidDataException("Invalid message body length.");
            }

            var bodyData = new byte[bodyLength];
            bufferStream.Read(bodyData, 0, bodyLength);

            var header = new MessageHeader(messageId, bodyLength);
            var message = Message.Create(messageId, bodyData);
            return new LobbyPackageInfo(header, message);
        }

        protected override int GetBodyLengthFromHeader(IBufferStream bufferStream, int length)
        {
            // The message id is read only to move past it to the length field.
            bufferStream.ReadInt32(true);
            var bodyLength = bufferStream.ReadInt32(true);

            // A negative length is rejected before the framework uses it as a byte count.
            if (bodyLength < 0)
            {
                throw new InvalidDataException("Invalid message body length.");
            }

            return bodyLength;
        }
    }
}
