/*
 * Seven Socket.IO error kinds numbered 0 to 6, with UnknownTransport as the zero default.
 */
namespace BestHTTP.SocketIO {
    public enum SocketIOErrors {
        UnknownTransport = 0,
        UnknownSid = 1,
        BadHandshakeMethod = 2,
        BadRequest = 3,
        Internal = 4,
        User = 5,
        Custom = 6
    }
}
