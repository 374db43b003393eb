/*
 * Delegate signatures for hub callbacks, each receiving the Hub first: one for a server method
 * call as a whole message, one with the method name and loose arguments, and three that pair the
 * sent ClientMessage with its failure, progress or result reply.
 */
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs {
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);

    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);

    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
}
