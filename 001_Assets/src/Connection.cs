using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using SuperSocket.ClientEngine;
using Cynelor.LorviRex.Extensions;
using Cynelor.LorviRex.Proto;

namespace Cynelor.LorviRex.Client.Networking
{
    /// <summary>
    /// 서비스 서버와의 연결을 수행하는 클래스입니다.
    /// </summary>
    public class Connection : IDisposable
    {
        /// <summary>
        /// 성능 향상을 위하여 사용되는 비어있는 바이트 배열입니다.
        /// </summary>
        private static readonly byte[] EmptyBuffer = new byte[0];

        /// <summary>
        /// 연결에 사용하는 세션
        /// </summary>
        private TcpClientSession clientSession;

        /// <summary>
        /// disposed가 수행되었는지 나타내는 값
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// 연결에 대한 이벤트
        /// </summary>
        private readonly AutoResetEvent connectEvent = new AutoResetEvent(false);

        /// <summary>
        /// 연결이 맺어졌을 때 발생하는 이벤트
        /// </summary>
        public event EventHandler Connected;

        /// <summary>
        /// 데이터가 도착했을 때 발생하는 이벤트
        /// </summary>
        public event EventHandler<DataEventArgs> DataReceived;

        /// <summary>
        /// 연결이 종료되었을 때 발생하는 이벤트
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// 연결에서 에러가 발생되었을 때 발생하는 이벤트
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        /// <summary>
        /// 원격 단말 정보를 가져옵니다.
        /// </summary>
        public EndPoint RemoteEndPoint { get; private set; }

        /// <summary>
        /// 수신 버퍼의 바이트 단위 크기를 가져오거나 설정합니다.
        /// </summary>
        public int ReceiveBufferSize { get; set; }

        /// <summary>
        /// 연결 상태를 나타내는 값을 가져옵니다.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// 지정된 수신 버퍼 바이트 크기를 가지고 초기화한 객체로 <see cref="Connection"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="receiveBufferSize">수신 버퍼 바이트 크기</param>
        public Connection(int receiveBufferSize = 4096)
        {
            // Only copied into the session inside Connect, so changing ReceiveBufferSize after
            // connecting does not affect the current session.
            this.ReceiveBufferSize = receiveBufferSize;
        }

        /// <summary>
        /// <see cref="Connection"/> 객체를 정리하기 위한 소멸자
        /// </summary>
        ~Connection()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// 지정된 원격 단말에 연결하고, 연결이 맺어지거나 실패할 때까지 기다립니다.
        /// </summary>
        /// <param name="remoteEndPoint">원격 단말 정보</param>
        /// <returns>연결 상태</returns>
        public bool Connect(EndPoint remoteEndPoint)
        {
            this.RemoteEndPoint = remoteEndPoint;
            // Each call builds a fresh session. All handlers are attached before Connect runs, so
            // no early Connected or Error event is missed.
            this.clientSession = new AsyncTcpSession { Proxy = new SocketConnector() };
            this.clientSession.ReceiveBufferSize = this.ReceiveBufferSize;
            this.clientSession.Connected += this.ClientSession_OnConnected;
            this.clientSession.DataReceived += this.ClientSession_OnDataReceived;
            this.clientSession.Closed += this.ClientSession_OnClosed;
            this.clientSession.Error += this.ClientSession_OnError;
            // Clears any signal left by an earlier close or error, which would otherwise let
            // WaitOne return at once with a stale IsConnected.
            this.connectEvent.Reset();
            this.clientSession.Connect(remoteEndPoint);
            // Blocks with no timeout until the connected handler, the closed handler or an error
            // before connection signals the event. The result is whatever IsConnected those
            // handlers left.
            this.connectEvent.WaitOne();
            return this.IsConnected;
        }

        /// <summary>
        /// 이 단말로 데이터를 전송합니다.
        /// </summary>
        /// <param name="segment">정해진 범위의 버퍼</param>
        /// <remarks>
        /// 단말이 연결이 안된 상태에서 함수 호출을 수행하면 <see cref="InvalidOperationException"/>를 유발합니다.
        /// </remarks>
        /// <exception cref="InvalidOperationException">단말에 연결되지 않은 상태로 데이터 전송을 시도할 때</exception>
        /// <exception cref="NullReferenceException">에러가 포함된 연결 객체는 <paramref name="segment"/>를 null 값으로 보낼 수 없습니다.</exception>
        public void Send(ArraySegment<byte> segment)
        {
            this.VerifyConnectionState();
            this.clientSession.Send(segment);
        }

        /// <summary>
        /// 이 단말로 데이터를 전송합니다.
        /// </summary>
        /// <param name="segments">정해진 범위의 버퍼 연속열</param>
        /// <remarks>
        /// 단말이 연결이 안된 상태에서 함수 호출을 수행하면 <see cref="InvalidOperationException"/>를 유발합니다.
        /// </remarks>
        /// <exception cref="InvalidOperationException">단말에 연결되지 않은 상태로 데이터 전송을 시도할 때</exception>
        /// <exception cref="NullReferenceException">에러가 포함된 연결 객체는 <paramref name="segments"/> 내의 항목을 null 값으로 보낼 수 없습니다.</exception>
        public void Send(IList<ArraySegment<byte>> segments)
        {
            this.VerifyConnectionState();
            this.clientSession.Send(segments);
        }

        /// <summary>
        /// 이 단말로 데이터를 전송합니다.
        /// </summary>
        /// <param name="buffer">바이트 버퍼</param>
        /// <remarks>
        /// 단말이 연결이 안된 상태에서 함수 호출을 수행하면 <see cref="InvalidOperationException"/>를 유발합니다.
        /// </remarks>
        /// <exception cref="InvalidOperationException">단말에 연결되지 않은 상태로 데이터 전송을 시도할 때</exception>
        public void Send(byte[] buffer)
        {
            // A null buffer becomes a zero-length send. It still throws InvalidOperationException
            // when not connected.
            var data = buffer ?? EmptyBuffer;
            this.Send(data, 0, data.Length);
        }

        /// <summary>
        /// 이 단말로 데이터를 전송합니다.
        /// </summary>
        /// <param name="buffer">바이트 버퍼</param>
        /// <param name="offset">바이트 버퍼에서 전송을 시작하는 오프셋</param>
        /// <param name="length">보낼 데이터의 바이트 단위 길이</param>
        /// <remarks>
        /// 단말이 연결이 안된 상태에서 함수 호출을 수행하면 <see cref="InvalidOperationException"/>를 유발합니다.
        /// </remarks>
        /// <exception cref="InvalidOperationException">단말에 연결되지 않은 상태로 데이터 전송을 시도할 때</exception>
        public void Send(byte[] buffer, int offset, int length)
        {
            this.VerifyConnectionState();
            this.clientSession.Send(buffer, offset, length);
        }
        
        public void Send(IProtoSerializable proto)
        {
            // The message id and the serialized body are packed into one frame. The frame goes
            // through Send(ArraySegment), so the connection check still applies.
            var protoMsg = Message.Create((int)proto.MessageId, proto.Serialize());
            var segBuffer = protoMsg.Pack();
            this.Send(segBuffer);
        }

        /// <summary>
        /// 연결 상태가 유효하지 않은지를 검토합니다.
        /// </summary>
        /// <exception cref="InvalidOperationException">연결 상태가 유효하지 않을때</exception>
        private void VerifyConnectionState()
        {
            // Both checks are needed. clientSession is null before the first Connect, and
            // IsConnected is cleared once the session closes.
            if (!this.IsConnected || this.clientSession == null)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        ///  연결시 발생하는 이벤트를 처리하기 위한 오버로딩 가능한 함수입니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체</param>
        /// <param name="e">이벤트 인수</param>
        protected virtual void ClientSession_OnConnected(object sender, EventArgs e)
        {
            // IsConnected must be set before the event is signalled, or Connect could wake up and
            // return false.
            this.IsConnected = true;
            this.connectEvent.Set();

            if (this.Connected != null)
            {
                this.Connected(sender, e);
            }
        }

        /// <summary>
        ///  데이터 수신 이벤트를 처리하기 위한 오버로딩 가능한 함수입니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체</param>
        /// <param name="e">이벤트 인수</param>
        protected virtual void ClientSession_OnDataReceived(object sender, DataEventArgs e)
        {
            if (this.DataReceived != null)
            {
                this.DataReceived(sender, e);
            }
        }

        /// <summary>
        ///  연결 종료에 따른 이벤트를 처리하기 위한 오버로딩 가능한 함수입니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체</param>
        /// <param name="e">이벤트 인수</param>
        protected virtual void ClientSession_OnClosed(object sender, EventArgs e)
        {
            // Cleared before Disconnected fires, so subscribers see the connection as already
            // down.
            this.IsConnected = false;

            if (this.Disconnected != null)
            {
                this.Disconnected(sender, e);
            }

            // Signalled last, so a Connect still waiting returns false only after Disconnected
            // subscribers have run.
            this.connectEvent.Set();
        }

        /// <summary>
        /// 에러 메시지 수신에 대한 이벤트를 처리하기 위한 오버로딩 가능한 함수입니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체</param>
        /// <param name="e">이벤트 인수</param>
        protected virtual void ClientSession_OnError(object sender, ErrorEventArgs e)
        {
            // Only an error before connection releases the Connect wait. Errors on a live
            // connection reach ErrorOccurred only.
            if (!this.IsConnected)
            {
                this.connectEvent.Set();
            }

            if (this.ErrorOccurred != null)
            {
                this.ErrorOccurred(sender, e);
            }
        }

        /// <summary>
        /// 연결을 닫아 더 이상 사용하지 못하도록 합니다.
        /// </summary>
        public void Close()
        {
            // Does nothing unless connected. IsConnected is cleared later by the closed handler,
            // not here.
            if (this.clientSession != null && this.IsConnected)
            {
                this.clientSession.Close();
            }
        }

        /// <summary>
        /// 관리되지 않는 자원을 정리하거나 해제하는 메서드입니다.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already closed the connection, so the finalizer need not run
            // again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 관리되지 않는 자원을 정리하거나 해제하는 메서드입니다.
        /// </summary>
        /// <param name="disposing">이 객체가 정리되었는지 나타내는 값</param>
        protected virtual void Dispose(bool disposing)
        {
            // Both Dispose() and the finalizer reach this point. Repeated calls return here.
            if (this.isDisposed)
            {
                return;
            }

            this.Close();

            this.isDisposed = true;
        }
    }
}
