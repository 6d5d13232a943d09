// Stand-in for the FlatBuffers 1.x C# runtime's FlatBufferBuilder (class style); the byte work is done by the package Google.FlatBuffers.
namespace FlatBuffers {
    public class FlatBufferBuilder {
        private readonly Google.FlatBuffers.FlatBufferBuilder m_fbb;

        public FlatBufferBuilder(int initialSize) { m_fbb = new Google.FlatBuffers.FlatBufferBuilder(initialSize); }

        /// <summary>
        /// Each read wraps the builder's buffer in a new ByteBuffer object, where the FlatBuffers
        /// builder hands back its one buffer every time.
        /// </summary>
        public ByteBuffer DataBuffer { get { return new ByteBuffer(m_fbb.DataBuffer); } }

        public StringOffset CreateString(string s) { return new StringOffset(s == null ? 0 : m_fbb.CreateString(s).Value); }

        public void StartObject(int numFields) { m_fbb.StartTable(numFields); }
        public int EndObject() { return m_fbb.EndTable(); }

        public void AddOffset(int off) { m_fbb.AddOffset(off); }
        public void AddOffset(int o, int x, int d) { m_fbb.AddOffset(o, x, d); }
        public void AddByte(byte x) { m_fbb.AddByte(x); }
        public void AddByte(int o, byte x, byte d) { m_fbb.AddByte(o, x, d); }
        public void AddBool(int o, bool x, bool d) { m_fbb.AddBool(o, x, d); }
        public void AddUshort(int o, ushort x, ushort d) { m_fbb.AddUshort(o, x, d); }
        public void AddInt(int o, int x, int d) { m_fbb.AddInt(o, x, d); }
        public void AddFloat(int o, float x, double d) { m_fbb.AddFloat(o, x, d); }

        public void StartVector(int elemSize, int count, int alignment) { m_fbb.StartVector(elemSize, count, alignment); }
        public VectorOffset EndVector() { return new VectorOffset(m_fbb.EndVector().Value); }

        public void Finish(int rootTable) { m_fbb.Finish(rootTable); }
    }
}
