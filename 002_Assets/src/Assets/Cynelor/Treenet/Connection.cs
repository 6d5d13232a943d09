/*
 * Open starts a thread whose Run connects, reports true, and feeds each frame from Packet.Read to
 * the packet callback until the stream ends or a read throws, then closes the client and reports
 * false; Send writes frames from the caller's thread under a lock.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Cynelor.Treenet.Interface;

namespace Cynelor.Treenet {
    // One TCP connection; connects and reads on its own thread, reports through the callbacks (from that thread).
    public class Connection : IConnection {
        readonly TcpClient m_client = new TcpClient();
        readonly object m_sendLock = new object();
        NetworkStream m_stream;
        Action<Connection, bool> m_onState;
        Action<IPacket> m_onPacket;

        public bool IsConnected { get; private set; }

        public Connection(Action<Connection, bool> onState, Action<IPacket> onPacket) {
            m_onState = onState;
            m_onPacket = onPacket;
        }

        public void Open(ClientConfig config) {
            // A BufferSize of 0 or less keeps the client's default buffer sizes.
            if (config.BufferSize > 0) {
                m_client.ReceiveBufferSize = config.BufferSize;
                m_client.SendBufferSize = config.BufferSize;
            }
            var thread = new Thread(() => Run(config.Address, config.Port));
            thread.IsBackground = true;
            thread.Start();
        }

        void Run(string address, int port) {
            try {
                m_client.Connect(address, port);
                m_stream = m_client.GetStream();
                IsConnected = true;
                m_onState(this, true);
                IPacket packet;
                // Packet.Read returns null when the server closes the stream, which ends the loop
                // normally.
                while ((packet = Packet.Read(m_stream)) != null) {
                    m_onPacket(packet);
                }
            } catch (Exception e) {
                // Errors before the connection is up, such as a refused connect, are not logged,
                // yet the false report below still fires.
                if (IsConnected) UnityEngine.Debug.Log("Treenet: " + e.Message);
            }
            IsConnected = false;
            m_client.Close();
            m_onState(this, false);
        }

        public void Send(IPacket packet) {
            var frame = Packet.ToBytes(packet);
            try {
                // The lock keeps frames written from different threads from interleaving on the
                // stream.
                lock (m_sendLock) {
                    m_stream.Write(frame, 0, frame.Length);
                }
            } catch (Exception e) {
                UnityEngine.Debug.Log("Treenet: " + e.Message);
                // Close does not call the state callback; the false report comes from Run.
                Close();
            }
        }

        public void Close() {
            IsConnected = false;
            m_client.Close();
        }
    }
}
