/*
 * Base class holding a FlatBuffers ByteBuffer and a position within it, plus the 4-byte file
 * identifier length.
 */
namespace FlatBuffers {
    public abstract class Struct {
        protected int bb_pos;
        protected ByteBuffer bb;
    };

    public static class FlatBufferConstants {
        public const int FileIdentifierLength = 4;
    }
}
