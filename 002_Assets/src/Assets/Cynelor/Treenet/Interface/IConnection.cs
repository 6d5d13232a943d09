/*
 * An empty connection marker and a read-only view of one Treenet frame.
 */
namespace Cynelor.Treenet.Interface {
    public interface IConnection {
    }

    public interface IPacket {
        PacketFlags Flags { get; }
        PacketType Type { get; }
        ushort Cmd { get; }
        byte[] Body { get; }
    }
}
