/*
 * Callback raised with the transport together with its old and new TransportStates.
 */
namespace BestHTTP.SignalR.Transports {
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
