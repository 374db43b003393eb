// Declarations only, for BestHTTP's SignalR, SignalR Core, Socket.IO, WebSocket, connection and TLS parts: names the src/BestHTTP and src/Org fragments use, so they compile; nothing in src uses these parts.
namespace BestHTTP
{
    abstract class ConnectionBase { }
}

namespace BestHTTP.SignalR
{
    public class Connection { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public enum MessageTypes { }
    public struct ClientMessage { }
    public class MethodCallMessage { }
    public class ResultMessage { }
    public class FailureMessage { }
    public class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates { }
    public abstract class TransportBase { }
}

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalRCore.Messages
{
    public enum MessageTypes { }
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket { }
    public sealed class Packet { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket { }
    public sealed class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public sealed class WebSocketFrame { }
    public sealed class WebSocketFrameReader { }
}

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1.X509
{
    public class X509CertificateStructure { }
}

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Crypto.Tls
{
    public interface TlsContext { }
    public interface TlsCredentials { }
    public class CertificateRequest { }
}
