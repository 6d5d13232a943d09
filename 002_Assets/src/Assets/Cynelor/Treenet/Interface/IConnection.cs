namespace Cynelor.Treenet.Interface {
    public interface IConnection {
        bool IsConnected { get; }
        void Send(IPacket packet);
        void Close();
    }

    public interface IPacket {
        PacketFlags Flags { get; }
        PacketType Type { get; }
        ushort Cmd { get; }
        byte[] Body { get; }
    }
}
