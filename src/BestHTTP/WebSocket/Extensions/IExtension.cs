/*
 * WebSocket extension contract: it adds negotiation to the outgoing HTTPRequest, parses the
 * server's answer into a bool, adjusts a frame header byte, encodes frames to bytes and decodes
 * received bytes using header and length.
 */
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions {
    public interface IExtension {
        void AddNegotiation(HTTPRequest request);
        bool ParseNegotiation(WebSocketResponse resp);
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);
        byte[] Encode(WebSocketFrame writer);
        byte[] Decode(byte header, byte[] data, int length);
    }
}
