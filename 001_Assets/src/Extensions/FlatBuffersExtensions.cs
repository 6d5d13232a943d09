/*
 * Converts FlatBuffers builder output into an ArraySegment view, and copies a segment into a new
 * ByteBuffer for reading.
 */
using System;
using FlatBuffers;

namespace Cynelor.LorviRex.Extensions {
    public static class FlatBuffersExtensions {
        public static ArraySegment<byte> ToArraySegment(this FlatBufferBuilder fbb) {
            #region Parameter Validation

            if (fbb == null) {
                throw new ArgumentNullException("fbb");
            }

            #endregion

            var buf = fbb.DataBuffer;
            byte[] data = buf.Data;
            int offset = buf.Position;
            // The builder fills its buffer from the end toward the front, so the finished bytes
            // run from Position to the array's end; for example, a 512-byte buffer at Position 480
            // yields a 32-byte segment.
            int count = data.Length - offset;

            return new ArraySegment<byte>(data, offset, count);
        }

        public static ByteBuffer ToByteBuffer(this ArraySegment<byte> buffer) {
            // The copy gives the ByteBuffer its own array starting at index zero, so the segment's
            // Offset does not carry over.
            var newBuf = new byte[buffer.Count];
            Buffer.BlockCopy(buffer.Array, buffer.Offset, newBuf, 0, buffer.Count);

            var byteBuf = new ByteBuffer(newBuf);
            return byteBuf;
        }
    }
}
