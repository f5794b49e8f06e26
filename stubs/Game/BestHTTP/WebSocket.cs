// Stands in for BestHTTP's WebSocket (BestHTTP.WebSocket.WebSocket, WebSocketResponse, and the Frames types
// the delegates in src/BestHTTP name): the connection goes through System.Net.WebSockets.ClientWebSocket; whole
// messages and errors are handed to the callbacks on the main loop (EngineLoop.Post).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

        readonly Uri uri;
        readonly ClientWebSocket client = new ClientWebSocket();
        Task sending = Task.CompletedTask;

        public WebSocket(Uri uri, string origin, string protocol)
        {
            this.uri = uri;
            if (!string.IsNullOrEmpty(origin)) client.Options.SetRequestHeader("Origin", origin);
            if (!string.IsNullOrEmpty(protocol)) client.Options.AddSubProtocol(protocol);
        }

        public void Open() { Task.Run(Receive); }

        async Task Receive()
        {
            try
            {
                await client.ConnectAsync(uri, CancellationToken.None);
                EngineLoop.Post(() => { if (OnOpen != null) OnOpen(this); });
                var buffer = new byte[8192];
                var message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult r = await client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        if (client.State == WebSocketState.CloseReceived)
                            await client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = r.CloseStatusDescription;
                        EngineLoop.Post(() => { if (OnClosed != null) OnClosed(this, code, reason); });
                        return;
                    }
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Text)
                        EngineLoop.Post(() => { if (OnMessage != null) OnMessage(this, Encoding.UTF8.GetString(data)); });
                    else
                        EngineLoop.Post(() => { if (OnBinary != null) OnBinary(this, data); });
                }
            }
            catch (Exception ex)
            {
                string reason = ex.Message;
                EngineLoop.Post(() => { if (OnErrorDesc != null) OnErrorDesc(this, reason); });
            }
        }

        public void Send(string message) { Send(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text); }

        public void Send(byte[] buffer) { Send(buffer, WebSocketMessageType.Binary); }

        void Send(byte[] data, WebSocketMessageType type)
        {
            lock (client) sending = sending.ContinueWith(_ => client.SendAsync(new ArraySegment<byte>(data), type, true, CancellationToken.None)).Unwrap();
        }

        public void Close()
        {
            lock (client) sending = sending.ContinueWith(_ => client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None)).Unwrap();
        }
    }

    public class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame { }

    public class WebSocketFrameReader { }
}
