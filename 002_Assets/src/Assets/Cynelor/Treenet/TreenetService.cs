/*
 * Owns at most one Connection and moves its callbacks from the network thread to Update: OnState
 * and OnPacket wrap work in closures, Post queues them under a lock, and Update runs them in
 * order. Setup must supply the ClientConfig before Start or Connect, since Connection.Open reads
 * host, port and buffer size from it.
 */
using System;
using System.Collections.Generic;
using Cynelor.Treenet;
using Cynelor.Treenet.Interface;
using UnityEngine;

// The game server client (global: ServerRequest reaches it without importing Cynelor.Treenet).
// Address/Port/BufferSize are scene-serialized settings; connection events and replies reach
// the observers and the packet processors on the main thread, in Update.
public class TreenetService : UnitySingleton<TreenetService>, IService, IConnectionSubject {
    public string Address = "127.0.0.1";
    public int Port = 7350;
    public int BufferSize = 8192;

    ClientConfig m_config;
    Connection m_connection;
    readonly List<IConnectionObserver> m_observers = new List<IConnectionObserver>();
    readonly List<IPacketProcessor> m_processors = new List<IPacketProcessor>();
    readonly Queue<Action> m_events = new Queue<Action>();

    /// <summary>
    /// True from Connect until the disconnect event has run in Update, including while still
    /// connecting.
    /// </summary>
    public bool IsWorking { get { return m_connection != null; } }

    public void Setup(EventArgs configArgs) {
        m_config = (ClientConfig)configArgs;
    }

    void IService.Start() { Connect(); }

    void IService.Stop() { DisConnect(); }

    public void Connect() {
        // A closed connection stays in the field until its false report is handled, and until then
        // Connect does nothing.
        if (m_connection != null) return;
        m_connection = new Connection(OnState, OnPacket);
        m_connection.Open(m_config);
    }

    public void DisConnect() {
        if (m_connection != null) m_connection.Close();
    }

    public void Send(INetCmd cmd) {
        // Commands sent while not connected are dropped without notice.
        if (m_connection != null && m_connection.IsConnected) m_connection.Send(Packet.FromCmd(cmd));
    }

    void OnState(Connection connection, bool isConnected) {
        Post(() => {
            // Clears the field only for the current connection, so a late report from another one
            // leaves it alone.
            if (!isConnected && m_connection == connection) m_connection = null;
            Notify(connection, isConnected);
        });
    }

    void OnPacket(IPacket packet) {
        Post(() => {
            // Iterating a snapshot lets handlers register while the loop runs; Notify does the
            // same for observers.
            foreach (var processor in m_processors.ToArray()) processor.Process(packet);
        });
    }

    void Post(Action action) {
        lock (m_events) m_events.Enqueue(action);
    }

    public void Update() {
        while (true) {
            Action action;
            lock (m_events) {
                // Each action runs outside the lock, so the network thread can keep posting and an
                // action may post more.
                if (m_events.Count == 0) return;
                action = m_events.Dequeue();
            }
            action();
        }
    }

    void OnDestroy() {
        DisConnect();
    }

    public void Register(IConnectionObserver observer) {
        if (!m_observers.Contains(observer)) m_observers.Add(observer);
    }

    public void Unregister(IConnectionObserver observer) {
        m_observers.Remove(observer);
    }

    public void Notify(IConnection connection, bool isConnected) {
        foreach (var observer in m_observers.ToArray()) observer.GetConnectionEvent(connection, isConnected);
    }

    public void Register(IPacketProcessor processor) {
        if (!m_processors.Contains(processor)) m_processors.Add(processor);
    }
}
