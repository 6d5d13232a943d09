// Stand-in for SuperSocket.ProtoBase (package info, fixed-header receive filter, buffer stream), written from its callers.
using System;

namespace SuperSocket.ProtoBase
{
    public interface IPackageInfo
    {
    }

    public class PackageInfo<TKey, TBody> : IPackageInfo
    {
        public PackageInfo(TKey key, TBody body)
        {
            Key = key;
            Body = body;
        }

        public TKey Key { get; private set; }
        public TBody Body { get; private set; }
    }

    public interface IBufferStream
    {
        long Length { get; }
        int ReadInt32(bool littleEndian);
        int Read(byte[] buffer, int offset, int count);
    }

    /// <summary>
    /// The library's interface filters a BufferList, reports the bytes left over through rest, and
    /// also has NextReceiveFilter, State and Reset. This one takes a single contiguous segment and
    /// reports the bytes consumed.
    /// </summary>
    public interface IReceiveFilter<TPackageInfo> where TPackageInfo : IPackageInfo
    {
        // Takes one package from the front of data; returns null with consumed 0 while the package is incomplete.
        TPackageInfo Filter(ArraySegment<byte> data, out int consumed);
    }

    public abstract class FixedHeaderReceiveFilter<TPackageInfo> : IReceiveFilter<TPackageInfo>
        where TPackageInfo : class, IPackageInfo
    {
        protected FixedHeaderReceiveFilter(int headerSize)
        {
            HeaderSize = headerSize;
        }

        public int HeaderSize { get; private set; }

        public TPackageInfo Filter(ArraySegment<byte> data, out int consumed)
        {
            consumed = 0;
            if (data.Count < HeaderSize) return null;
            var bodyLength = GetBodyLengthFromHeader(new BufferStream(data.Array, data.Offset, HeaderSize), HeaderSize);
            if (data.Count - HeaderSize < bodyLength) return null;
            consumed = HeaderSize + bodyLength;
            return ResolvePackage(new BufferStream(data.Array, data.Offset, consumed));
        }

        public abstract TPackageInfo ResolvePackage(IBufferStream bufferStream);

        protected abstract int GetBodyLengthFromHeader(IBufferStream bufferStream, int length);
    }

    internal sealed class BufferStream : IBufferStream
    {
        private readonly byte[] m_buffer;
        private readonly int m_end;
        private int m_position;

        public BufferStream(byte[] buffer, int offset, int length)
        {
            m_buffer = buffer;
            m_position = offset;
            m_end = offset + length;
            Length = length;
        }

        public long Length { get; private set; }

        public int ReadInt32(bool littleEndian)
        {
            if (m_end - m_position < 4) throw new IndexOutOfRangeException();
            var b = m_buffer;
            var p = m_position;
            m_position += 4;
            return littleEndian
                ? b[p] | (b[p + 1] << 8) | (b[p + 2] << 16) | (b[p + 3] << 24)
                : (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3];
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            count = Math.Min(count, m_end - m_position);
            Buffer.BlockCopy(m_buffer, m_position, buffer, offset, count);
            m_position += count;
            return count;
        }
    }
}
