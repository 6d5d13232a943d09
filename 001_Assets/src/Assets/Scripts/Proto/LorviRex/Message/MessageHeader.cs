/*
 * Id and body length of one lobby message; Size is the encoded header's byte count.
 */
namespace Cynelor.LorviRex.Proto {
	public sealed class MessageHeader {
		public const int Size = 8;

		public MessageHeader(int messageId, int bodyLength) {
			MessageId = messageId;
			BodyLength = bodyLength;
		}

		public int MessageId { get; private set; }
		public int BodyLength { get; private set; }
	}
}
