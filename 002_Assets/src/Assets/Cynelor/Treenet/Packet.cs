/*
 * Encodes and decodes Treenet frames: FromCmd turns an INetCmd into a Packet, ToBytes lays it out
 * as header plus body, and Read rebuilds Packets from a stream, as Connection does in its receive
 * loop.
 */
using System;
using System.IO;
using Cynelor.Treenet.Interface;

namespace Cynelor.Treenet {
    // Frame: [int32 LE body length][byte PacketFlags][byte PacketType][uint16 LE command type][body]
    public class Packet : IPacket {
        public const int HeaderSize = 8;

        public PacketFlags Flags { get; private set; }
        public PacketType Type { get; private set; }
        public ushort Cmd { get; private set; }
        public byte[] Body { get; private set; }

        public Packet(PacketType type, ushort cmd, byte[] body, PacketFlags flags = PacketFlags.None) {
            Type = type;
            Cmd = cmd;
            Body = body;
            Flags = flags;
        }

        public static Packet FromCmd(INetCmd cmd) {
            // Copies only the first Length bytes of Content; such packets are always KeyValue with
            // no flags.
            var body = new byte[cmd.Length];
            Array.Copy(cmd.Content, body, cmd.Length);
            return new Packet(PacketType.KeyValue, Convert.ToUInt16(cmd.Protocol), body);
        }

        public static byte[] ToBytes(IPacket packet) {
            var frame = new byte[HeaderSize + packet.Body.Length];
            // Example: a 3-byte body with Cmd 5 gives an 11-byte frame, with 3 in bytes 0-3 and 5
            // in bytes 6-7.
            Array.Copy(BitConverter.GetBytes(packet.Body.Length), 0, frame, 0, 4);
            frame[4] = (byte)packet.Flags;
            frame[5] = (byte)packet.Type;
            Array.Copy(BitConverter.GetBytes(packet.Cmd), 0, frame, 6, 2);
            Array.Copy(packet.Body, 0, frame, HeaderSize, packet.Body.Length);
            return frame;
        }

        // null at the end of the stream
        public static Packet Read(Stream stream) {
            var header = new byte[HeaderSize];
            // A stream that ends inside the header or body gives null, the same as a clean end.
            if (!ReadAll(stream, header)) return null;
            var body = new byte[BitConverter.ToInt32(header, 0)];
            if (!ReadAll(stream, body)) return null;
            return new Packet((PacketType)header[5], BitConverter.ToUInt16(header, 6), body, (PacketFlags)header[4]);
        }

        static bool ReadAll(Stream stream, byte[] buffer) {
            int read = 0;
            while (read < buffer.Length) {
                // Read may return fewer bytes than asked, so this loops until the buffer is full;
                // 0 means the stream ended.
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }
    }
}
