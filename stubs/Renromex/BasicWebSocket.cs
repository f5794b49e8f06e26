// Stand-in for the maker's polled web socket (Renromex.EldeRix.BasicWebSocket, the browser-build socket that
// src/Renromex/EldeRix's BasicWebSocket connector, reader and writer use), handed on to
// System.Net.WebSockets: Connect starts connecting, IsConnecting tells when that is over (error says whether it
// failed), Send sends one binary message and Recv gives the next received one, or null.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Renromex.EldeRix
{
    public class BasicWebSocket
    {
        readonly Uri url;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
        Task connecting;

        public string error;

        public BasicWebSocket(Uri url)
        {
            this.url = url;
        }

        /// <summary>Starts connecting; with receive set, received messages are queued for Recv from then on.</summary>
        public void Connect(bool receive)
        {
            connecting = socket.ConnectAsync(url, CancellationToken.None).ContinueWith(t =>
            {
                if (t.Exception != null) error = t.Exception.GetBaseException().Message;
                else if (receive) ReceiveLoop();
            });
        }

        public bool IsConnecting()
        {
            return connecting != null && !connecting.IsCompleted;
        }

        public void Send(byte[] data)
        {
            socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
        }

        public byte[] Recv()
        {
            byte[] data;
            return received.TryDequeue(out data) ? data : null;
        }

        async void ReceiveLoop()
        {
            var chunk = new byte[8192];
            var message = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    message.Write(chunk, 0, result.Count);
                    if (!result.EndOfMessage) continue;
                    received.Enqueue(message.ToArray());
                    message.SetLength(0);
                }
            }
            catch (WebSocketException e)
            {
                error = e.Message;
            }
        }
    }
}
