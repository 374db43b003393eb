/*
 * A mutable struct carrying one invocation; assigning it copies every field, but the arguments
 * array reference is shared between copies.
 */
namespace BestHTTP.SignalRCore.Messages {
    public struct InvocationMessage {
        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}
