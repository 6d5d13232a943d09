/*
 * IConnectionSubject and IConnectionObserver form an observer pair: the arguments of Notify match
 * the parameters of GetConnectionEvent. IService declares Start, Setup, Update and Stop, plus an
 * IsWorking flag.
 */
using System;

namespace Cynelor.Treenet.Interface {
    public interface IConnectionObserver {
        void GetConnectionEvent(IConnection connection, bool isConnected);
    }

    public interface IConnectionSubject {
        void Register(IConnectionObserver observer);
        void Unregister(IConnectionObserver observer);
        void Notify(IConnection connection, bool isConnected);
    }

    public interface INullObj {
        bool IsNull { get; }
    }

    public interface IPacketProcessor {
        void Process(IPacket packet);
    }

    public interface IService {
        void Start();
        /// <summary>
        /// Setup takes a base EventArgs, so each service must cast the argument to its own settings
        /// type.
        /// </summary>
        void Setup(EventArgs configArgs);
        void Update();
        void Stop();
        bool IsWorking { get; }
    }
}
