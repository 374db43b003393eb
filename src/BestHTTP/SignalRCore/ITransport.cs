/*
 * Transport contract for SignalRCore: it reports its transfer mode, type, state and an error
 * reason, raises OnStateChanged with two TransportStates, and is driven by StartConnect,
 * StartClose and Send of raw bytes. The enums below give it binary or text modes, six states with
 * Initial as the zero default, and WebSocket as the only transport type.
 */
using System;

namespace BestHTTP.SignalRCore {
    public interface ITransport {
        TransferModes TransferMode { get; }
        TransportTypes TransportType { get; }
        TransportStates State { get; }
        string ErrorReason { get; }

        event Action<TransportStates, TransportStates> OnStateChanged;

        void StartConnect();
        void StartClose();
        void Send(byte[] msg);
    }

    public enum TransferModes {
        Binary = 0,
        Text = 1
    }

    public enum TransportStates {
        Initial = 0,
        Connecting = 1,
        Connected = 2,
        Closing = 3,
        Failed = 4,
        Closed = 5
    }

    public enum TransportTypes {
        WebSocket = 0
    }
}
