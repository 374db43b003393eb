/*
 * WebSocket event delegates each receive the WebSocket first: open, text message, binary data,
 * close with a ushort code and message, errors as either an Exception or a string reason, and
 * incomplete frames via a WebSocketFrameReader. WebSocketStates is byte-sized, numbered 0 to 4,
 * with Connecting as the zero default.
 */
using System;
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket {
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public enum WebSocketStates : byte {
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
        Unknown = 4
    }
}
