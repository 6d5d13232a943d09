/*
 * Byte-sized packet kinds, plus a bitwise flag set whose Compressed flag is the lowest bit.
 */
using System;

namespace Cynelor.Treenet {
    [Flags]
    public enum PacketFlags : byte {
        None = 0,
        Compressed = 1,
    }

    public enum PacketType : byte {
        Echo,
        KeyValue,
        Stream,
    }
}
