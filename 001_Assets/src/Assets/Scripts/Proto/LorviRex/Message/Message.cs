/*
 * Builds lobby frames: Create takes the header's length from the body's Count, and Pack copies
 * header and body into one new array of MessageHeader.Size plus body length bytes.
 */
using System;

namespace Cynelor.LorviRex.Proto {
	// A frame of the lobby protocol: [int32 LE message id][int32 LE body length][body].
	public sealed class Message {
		private Message(MessageHeader header, ArraySegment<byte> body) {
			Header = header;
			Body = body;
		}

		public MessageHeader Header { get; private set; }
		public ArraySegment<byte> Body { get; private set; }

		public static Message Create(int messageId, ArraySegment<byte> body) {
			return new Message(new MessageHeader(messageId, body.Count), body);
		}

		public static Message Create(int messageId, byte[] body) {
			return Create(messageId, new ArraySegment<byte>(body));
		}

		public ArraySegment<byte> Pack() {
			var buffer = new byte[MessageHeader.Size + Body.Count];
			WriteInt32(buffer, 0, Header.MessageId);
			WriteInt32(buffer, 4, Body.Count);
			// A zero-length body skips the copy, so even a segment with no array packs to the bare
			// 8-byte header.
			if (Body.Count > 0) {
				Buffer.BlockCopy(Body.Array, Body.Offset, buffer, MessageHeader.Size, Body.Count);
			}
			return new ArraySegment<byte>(buffer);
		}

		/// <summary>
		/// Least significant byte first on every platform; e.g. 258 is written as 02 01 00 00.
		/// </summary>
		private static void WriteInt32(byte[] buffer, int offset, int value) {
			buffer[offset] = (byte)value;
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 3] = (byte)(value >> 24);
		}
	}
}
