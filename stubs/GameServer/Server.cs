// Stand-in for the SpeedRunning game server (not rebuilt): Treenet frames over TCP on 127.0.0.1, JSON commands answered by Game.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        const ushort CmdJSon = 6;    // CmdTypeC.JSon
        const byte KeyValue = 1;     // PacketType.KeyValue
        readonly TcpListener m_listener;
        public readonly Game Game;
        public int Port { get; private set; }

        // dataDir: the game's tables (default: 002_Assets/Resources/Json above this program or the current folder); fileVersion: Game.FileVersion
        public Server(int port, string dataDir = null, int fileVersion = 0)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            Game = new Game(dataDir) { FileVersion = fileVersion };
        }

        public static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 7350, args.Length > 1 ? args[1] : null, args.Length > 2 ? int.Parse(args[2]) : 0);
            server.Start();
            Console.WriteLine("GameServer on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = m_listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        // Frame: [int32 LE body length][byte flags][byte packet type][uint16 LE command type][body]
        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var header = new byte[8];
                while (ReadAll(stream, header))
                {
                    var body = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadAll(stream, body)) break;
                    if (BitConverter.ToUInt16(header, 6) != CmdJSon) continue;
                    string reply;
                    lock (Game) reply = Game.Handle(Encoding.UTF8.GetString(body));
                    var data = Encoding.UTF8.GetBytes(reply);
                    var frame = new byte[8 + data.Length];
                    BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
                    frame[5] = KeyValue;
                    BitConverter.GetBytes(CmdJSon).CopyTo(frame, 6);
                    data.CopyTo(frame, 8);
                    stream.Write(frame, 0, frame.Length);
                }
            }
        }

        static bool ReadAll(Stream stream, byte[] buffer)
        {
            int read = 0;
            try
            {
                while (read < buffer.Length)
                {
                    int n = stream.Read(buffer, read, buffer.Length - read);
                    if (n <= 0) return false;
                    read += n;
                }
            }
            catch (IOException) { return false; }
            return true;
        }
    }
}
