/*
 * Two Socket.IO callback delegates with identical signatures; being distinct delegate types, one
 * cannot be assigned to the other directly.
 */
namespace BestHTTP.SocketIO.Events {
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
