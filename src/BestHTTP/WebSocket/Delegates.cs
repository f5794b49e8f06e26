/*
 * Callback signatures for a WebSocket: open, text and binary messages, incomplete frames, errors
 * given as an exception or as text, and close.
 */
using System;
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    /// <summary>
    /// The close callback carries a ushort status code and the message text.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
