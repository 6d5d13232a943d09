// Stand-in for the FlatBuffers 1.x C# runtime's Table base class; the reads are done by the package Google.FlatBuffers.
using System;

namespace FlatBuffers {
    public abstract class Table {
        protected int bb_pos;
        protected ByteBuffer bb;

        private Google.FlatBuffers.Table T { get { return new Google.FlatBuffers.Table(bb_pos, bb.m_bb); } }

        protected int __offset(int vtableOffset) { return T.__offset(vtableOffset); }
        protected int __indirect(int offset) { return T.__indirect(offset); }
        protected string __string(int offset) { return T.__string(offset); }
        protected int __vector_len(int offset) { return T.__vector_len(offset); }
        protected int __vector(int offset) { return T.__vector(offset); }
        protected ArraySegment<byte>? __vector_as_arraysegment(int offset) { return T.__vector_as_arraysegment(offset); }
    }
}
