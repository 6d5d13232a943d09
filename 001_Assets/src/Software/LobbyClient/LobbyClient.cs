/*
 * Wraps a SuperSocket EasyClient for the lobby connection. BeginConnect builds a new client with
 * LobbyReceiveFilter and forwards its connect, close and error events. Each received package's
 * Message is routed by id to a handler registered earlier, and then MessageReceived fires. Sending
 * serializes a body, wraps it in a Message, packs it and sends it, but only while connected. Close
 * and Dispose close the underlying client, and disposal runs only once.
 */
namespace Cynelor.LorviRex.Client
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Reflection;
    using SuperSocket.ClientEngine;
    using Cynelor.LorviRex.Client.Core;
    using Cynelor.LorviRex.Messages;
    using Cynelor.LorviRex.Proto;

    [DebuggerDisplay("RemoteEndPoint = {RemoteEndPoint}, IsConnected = {IsConnected}")]
    internal sealed class LobbyClient : IDisposable
    {
        private EasyClient<LobbyPackageInfo> client;
        private bool isDisposed;
        private EndPoint remoteEndPoint;
        /// <summary>
        /// Holds one handler per MessageId. The first registration for an id wins.
        /// </summary>
        private readonly Dictionary<MessageId, IMessageHandler> messageHandlers = new Dictionary<MessageId, IMessageHandler>();

        public LobbyClient(LobbySystem lobbySystem)
        {
            this.LobbySystem = lobbySystem;
        }

        public event EventHandler Connected;
        public event EventHandler Closed;
        public event EventHandler<ErrorEventArgs> ErrorOccurred;
        public event EventHandler<LobbyEventArgs> MessageReceived;

        public bool IsConnected => this.client != null && this.client.IsConnected;

        public EndPoint RemoteEndPoint
        {
            [DebuggerStepThrough]
            get { return this.remoteEndPoint; }
            [DebuggerStepThrough]
            private set { this.remoteEndPoint = value; }
        }
        
        public LobbySystem LobbySystem { get; private set; }

        internal void RegisterMessageHandler(MessageId messageId, Action<Message> handler)
        {
            // Wraps the delegate so that it fits the IMessageHandler table.
            this.RegisterMessageHandler(messageId, new MessageHandler(handler));
        }

        internal void RegisterMessageHandler(MessageId messageId, IMessageHandler messageHandler)
        {
            if (messageHandler == null) return;
            // A duplicate id is silently ignored. It does not replace the existing handler.
            if (this.messageHandlers.ContainsKey(messageId)) return;

            this.messageHandlers.Add(messageId, messageHandler);
        }

        ~LobbyClient()
        {
            this.Dispose(false);
        }

        public void BeginConnect(EndPoint remoteEndPoint)
        {
            if (remoteEndPoint == null)
            {
                throw new ArgumentNullException("remoteEndPoint");
            }

            // Only a live connection blocks this call. A disconnected earlier client is replaced
            // by a new one, not reused.
            if (this.IsConnected)
            {
                throw new InvalidOperationException("The connection is already connecting.");
            }

            this.client = new EasyClient<LobbyPackageInfo>();
            this.client.Initialize(new LobbyReceiveFilter());
            this.client.Connected += this.Client_OnConnected;
            this.client.NewPackageReceived += this.Client_OnNewPackageReceived;
            this.client.Closed += this.Client_OnClosed;
            this.client.Error += this.Client_OnError;
            // RemoteEndPoint is set before connecting, so it is already visible to the debugger
            // display and to Connected handlers.
            this.RemoteEndPoint = remoteEndPoint;
            this.client.BeginConnect(remoteEndPoint);
        }

        private void Client_OnConnected(object sender, EventArgs e)
        {
            if (this.Connected != null)
            {
                this.Connected(this, e);
            }
        }

        private void Client_OnNewPackageReceived(object sender, PackageEventArgs<LobbyPackageInfo> e)
        {
            this.DispatchPackage(e.Package);
        }

        private void Client_OnClosed(object sender, EventArgs e)
        {
            if (this.Closed != null)
            {
                this.Closed(this, e);
            }
        }

        private void Client_OnError(object sender, ErrorEventArgs e)
        {
            if (this.ErrorOccurred != null)
            {
                this.ErrorOccurred(this, e);
            }
        }

        private void DispatchPackage(LobbyPackageInfo packageInfo)
        {
            if (packageInfo == null) return;

            this.DispatchMessage(packageInfo.Body);
        }

        private void DispatchMessage(Message message)
        {
            if (message == null) return;

            var header = message.Header;
            // The raw header id is cast to MessageId. Ids with no registered handler are dropped
            // without raising MessageReceived.
            var messageId = (MessageId)header.MessageId;

            if (this.messageHandlers.TryGetValue(messageId, out var messageHandler)
                && messageHandler != null)
            {
                messageHandler.OnMessage(message);

                // MessageReceived fires only after the handler returns, and only for ids that were
                // handled.
                this.OnMessageReceived(messageId);
            }
        }

        private void OnMessageReceived(MessageId messageId)
        {
            if (this.MessageReceived != null)
            {
                this.MessageReceived(this, new LobbyEventArgs(messageId));
            }
        }

        /// <summary>
        /// The body is serialized before CheckConnectionState runs, so calling this while not
        /// connected still serializes the body and then throws InvalidOperationException.
        /// </summary>
        public void SendMessage(MessageId messageId, IBinarySerializable body)
        {
            if (body == null) throw new ArgumentNullException("body");

            var data = body.Serialize();

            var message = Message.Create((int)messageId, data);

            this.SendMessageCore(message);
        }

        public void SendMessage(IProtoSerializable proto)
        {
            if (proto == null) throw new ArgumentNullException("proto");

            // The proto supplies its own MessageId and is passed on as the body to serialize.
            this.SendMessage(proto.MessageId, proto);
        }

        private void SendMessageCore(Message message)
        {
            this.CheckConnectionState();

            var data = message.Pack();

            this.client.Send(data);
        }

        private void CheckConnectionState()
        {
            if (this.IsConnected) return;

            throw new InvalidOperationException("Not connected.");
        }

        public void Close()
        {
            if (this.client != null)
            {
                // Looks up EasyClient's public instance Close method by reflection and calls it
                // with no arguments.
                var type = this.client.GetType();
                type.GetMethod("Close", BindingFlags.Instance | BindingFlags.Public).Invoke(this.client, new object[] { });
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The isDisposed guard turns repeat calls, from Dispose or the finalizer, into no-ops.
            if (this.isDisposed) return;

            this.Close();

            this.isDisposed = true;
        }

        /// <summary>
        /// Adapts a plain delegate to IMessageHandler. A null delegate makes OnMessage do nothing.
        /// </summary>
        private sealed class MessageHandler : IMessageHandler
        {
            private readonly Action<Message> handler;

            public MessageHandler(Action<Message> handler)
            {
                this.handler = handler;
            }

            public void OnMessage(Message message)
            {
                if (this.handler != null)
                {
                    this.handler(message);
                }
            }
        }
    }
}
