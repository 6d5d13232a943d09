// Stand-in for the FlatBuffers 1.x C# runtime's ByteBuffer (class style); the byte work is done by the package Google.FlatBuffers.
namespace FlatBuffers {
    public class ByteBuffer {
        internal readonly Google.FlatBuffers.ByteBuffer m_bb;

        public ByteBuffer(byte[] buffer) : this(new Google.FlatBuffers.ByteBuffer(buffer)) { }

        internal ByteBuffer(Google.FlatBuffers.ByteBuffer bb) { m_bb = bb; }

        public int Position { get { return m_bb.Position; } }

        // The whole backing array; the data starts at Position.
        public byte[] Data { get { return m_bb.ToArraySegment(0, m_bb.Length).Array; } }

        public byte Get(int index) { return m_bb.Get(index); }
        public ushort GetUshort(int offset) { return m_bb.GetUshort(offset); }
        public int GetInt(int offset) { return m_bb.GetInt(offset); }
        public float GetFloat(int offset) { return m_bb.GetFloat(offset); }
    }
}
