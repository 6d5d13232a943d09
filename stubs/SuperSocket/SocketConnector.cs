// Stand-in for the connect step of SuperSocket.ClientEngine.Core 0.9.0, whose own connect on .NET 10 now and then (about 1 in 25 on
// loopback) never completes: connects the socket on a pool thread and hands it to the session through the package's IProxyConnector hook.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SuperSocket.ClientEngine
{
    public sealed class SocketConnector : IProxyConnector
    {
        public event EventHandler<ProxyEventArgs> Completed;

        public void Connect(EndPoint remoteEndPoint)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    socket.Connect(remoteEndPoint);
                }
                catch (Exception ex)
                {
                    socket.Dispose();
                    Completed(this, new ProxyEventArgs(ex));
                    return;
                }
                Completed(this, new ProxyEventArgs(socket, remoteEndPoint.ToString()));
            });
        }
    }
}
