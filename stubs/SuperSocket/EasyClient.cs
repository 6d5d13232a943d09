// Stand-in for SuperSocket.ClientEngine's EasyClient: frames packages with a receive filter over the package's AsyncTcpSession.
using System;
using System.Net;
using SuperSocket.ProtoBase;

namespace SuperSocket.ClientEngine
{
    public class PackageEventArgs<TPackageInfo> : EventArgs
    {
        public PackageEventArgs(TPackageInfo package)
        {
            Package = package;
        }

        public TPackageInfo Package { get; private set; }
    }

    public class EasyClient<TPackageInfo> where TPackageInfo : IPackageInfo
    {
        private AsyncTcpSession m_session;
        private IReceiveFilter<TPackageInfo> m_filter;
        private byte[] m_buffer = new byte[4096];
        private int m_count;

        public event EventHandler Connected;
        public event EventHandler Closed;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<PackageEventArgs<TPackageInfo>> NewPackageReceived;

        public bool IsConnected
        {
            get { return m_session != null && m_session.IsConnected; }
        }

        public void Initialize(IReceiveFilter<TPackageInfo> receiveFilter)
        {
            m_filter = receiveFilter;
        }

        public void BeginConnect(EndPoint remoteEndPoint)
        {
            m_session = new AsyncTcpSession();
            // Every connect goes through SocketConnector's pool-thread connect. The library's
            // EasyClient gives the session a proxy connector only when one is configured.
            m_session.Proxy = new SocketConnector();
            m_session.Connected += (s, e) => { if (Connected != null) Connected(this, e); };
            m_session.Closed += (s, e) => { if (Closed != null) Closed(this, e); };
            m_session.Error += (s, e) => OnError(e);
            m_session.DataReceived += OnDataReceived;
            m_session.Connect(remoteEndPoint);
        }

        public void Send(ArraySegment<byte> data)
        {
            m_session.Send(data);
        }

        public void Close()
        {
            if (m_session != null) m_session.Close();
        }

        private void OnError(ErrorEventArgs e)
        {
            if (Error != null) Error(this, e);
        }

        private void OnDataReceived(object sender, DataEventArgs e)
        {
            if (m_buffer.Length - m_count < e.Length)
            {
                Array.Resize(ref m_buffer, Math.Max(m_buffer.Length * 2, m_count + e.Length));
            }
            Buffer.BlockCopy(e.Data, e.Offset, m_buffer, m_count, e.Length);
            m_count += e.Length;

            var start = 0;
            while (true)
            {
                int consumed;
                TPackageInfo package;
                try
                {
                    package = m_filter.Filter(new ArraySegment<byte>(m_buffer, start, m_count - start), out consumed);
                }
                catch (Exception ex)
                {
                    m_count = 0;
                    OnError(new ErrorEventArgs(ex));
                    Close();
                    return;
                }
                if (package == null) break;
                start += consumed;
                if (NewPackageReceived != null) NewPackageReceived(this, new PackageEventArgs<TPackageInfo>(package));
            }
            Buffer.BlockCopy(m_buffer, start, m_buffer, 0, m_count - start);
            m_count -= start;
        }
    }
}
