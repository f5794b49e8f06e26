// Stands in for BestHTTP's Socket.IO client (BestHTTP.SocketIO: SocketManager, Socket, SocketOptions, Packet,
// Error, SocketIOEventTypes) and the PlatformSupport ObservableDictionary its options hold. It speaks Engine.IO 3 /
// Socket.IO 2 text packets over the WebSocket transport only ("<uri>?EIO=3&transport=websocket&<extra params>"):
// "0{sid,pingInterval}" opens, "2"/"3" ping and pong, "40/nsp," connects a namespace, "42/nsp,[name,args...]"
// is an event, "44" an error. Callbacks run on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BestHTTP.Extensions;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlatformSupport.Collections.ObjectModel
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public void Add(KeyValuePair<TKey, TValue> item) { Add(item.Key, item.Value); }
    }
}

namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4 }

    public class SocketOptions
    {
        public PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string> AdditionalQueryParams;
        public bool AutoConnect = true;
        /// <summary>Only the WebSocket transport is spoken.</summary>
        public TransportTypes ConnectWith;
    }

    public class HandshakeData
    {
        public string Sid;
        public TimeSpan PingInterval;
    }

    public class Packet
    {
        public SocketIOEventTypes SocketIOEvent;
        public string Namespace, Payload;
    }

    public class Error
    {
        public SocketIOErrors Code;
        public string Message;

        public Error(SocketIOErrors code, string msg) { Code = code; Message = msg; }

        public override string ToString() { return Code + ": " + Message; }
    }

    public class Socket
    {
        readonly Dictionary<string, SocketIOCallback> callbacks = new Dictionary<string, SocketIOCallback>();

        public SocketManager Manager { get; private set; }
        public string Namespace { get; private set; }
        public bool IsOpen { get; internal set; }

        internal Socket(string nsp, SocketManager manager) { Namespace = nsp; Manager = manager; }

        public void On(string eventName, SocketIOCallback callback)
        {
            SocketIOCallback c;
            callbacks.TryGetValue(eventName, out c);
            callbacks[eventName] = c + callback;
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(type.ToString().ToLowerInvariant(), callback); }

        public Socket Emit(string eventName, params object[] args)
        {
            var list = new List<object> { eventName };
            list.AddRange(args);
            Manager.Send(SocketIOEventTypes.Event, Namespace, JsonConvert.SerializeObject(list));
            return this;
        }

        public void Disconnect()
        {
            if (!IsOpen) return;
            Manager.Send(SocketIOEventTypes.Disconnect, Namespace, "");
            Closed();
        }

        internal void Call(string eventName, Packet packet, object[] args)
        {
            SocketIOCallback c;
            if (callbacks.TryGetValue(eventName, out c) && c != null) c(this, packet, args);
        }

        internal void Closed()
        {
            IsOpen = false;
            Call("disconnect", null, null);
        }

        internal void OnPacket(Packet packet)
        {
            switch (packet.SocketIOEvent)
            {
                case SocketIOEventTypes.Connect:
                    IsOpen = true;
                    Call("connect", packet, null);
                    break;
                case SocketIOEventTypes.Disconnect:
                    Closed();
                    break;
                case SocketIOEventTypes.Event:
                    var list = (List<object>)Decode(JToken.Parse(packet.Payload));
                    Call((string)list[0], packet, list.Skip(1).ToArray());
                    break;
                case SocketIOEventTypes.Error:
                    Call("error", packet, new object[] { new Error(SocketIOErrors.Custom, packet.Payload) });
                    break;
            }
        }

        /// <summary>JSON as plain objects: dictionaries, lists, strings, numbers, bools.</summary>
        static object Decode(JToken token)
        {
            if (token is JObject) return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Decode(p.Value));
            if (token is JArray) return token.Select(Decode).ToList();
            return ((JValue)token).Value;
        }
    }

    public class SocketManager : IHeartbeat
    {
        readonly Dictionary<string, Socket> sockets = new Dictionary<string, Socket>();
        BestHTTP.WebSocket.WebSocket transport;
        bool open;
        TimeSpan sincePing;

        public Uri Uri { get; private set; }
        public SocketOptions Options { get; private set; }
        public HandshakeData Handshake { get; private set; }

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Options = options;
            if (options.AutoConnect) Open();
        }

        /// <summary>The root namespace's socket.</summary>
        public Socket Socket { get { return GetSocket("/"); } }

        public Socket GetSocket(string nsp)
        {
            Socket s;
            if (sockets.TryGetValue(nsp, out s)) return s;
            s = sockets[nsp] = new Socket(nsp, this);
            if (open && nsp != "/") Send(SocketIOEventTypes.Connect, nsp, "");
            return s;
        }

        public void Open()
        {
            if (transport != null) return;
            Handshake = new HandshakeData();
            var query = new StringBuilder("EIO=3&transport=websocket");
            if (Options.AdditionalQueryParams != null)
                foreach (var p in Options.AdditionalQueryParams)
                    query.Append('&').Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value));
            var url = new UriBuilder(Uri) { Scheme = Uri.Scheme == "https" || Uri.Scheme == "wss" ? "wss" : "ws", Query = query.ToString() };
            var ws = transport = new BestHTTP.WebSocket.WebSocket(url.Uri, null, null);
            ws.OnMessage = (w, message) => { if (w == transport) OnMessage(message); };
            ws.OnErrorDesc = (w, reason) => { if (w == transport) Lost(new Error(SocketIOErrors.Internal, reason)); };
            ws.OnClosed = (w, code, reason) => { if (w == transport) Lost(null); };
            HTTPManager.Heartbeats.Add(this);
            ws.Open();
        }

        public void Close()
        {
            if (transport == null) return;
            transport.Close();
            Lost(null);
        }

        internal void Send(SocketIOEventTypes type, string nsp, string payload)
        {
            if (transport != null) transport.Send("4" + (int)type + (nsp == "/" ? "" : nsp + ",") + payload);
        }

        void OnMessage(string message)
        {
            switch (message[0])
            {
                case '0':
                    var handshake = JObject.Parse(message.Substring(1));
                    Handshake.Sid = (string)handshake["sid"];
                    Handshake.PingInterval = TimeSpan.FromMilliseconds((double?)handshake["pingInterval"] ?? 25000);
                    open = true;
                    foreach (string nsp in sockets.Keys.Where(n => n != "/").ToList()) Send(SocketIOEventTypes.Connect, nsp, "");
                    break;
                case '1':
                    Lost(null);
                    break;
                case '2':
                    transport.Send("3" + message.Substring(1));
                    break;
                case '4':
                    var packet = new Packet { SocketIOEvent = (SocketIOEventTypes)(message[1] - '0'), Namespace = "/" };
                    int i = 2;
                    if (i < message.Length && message[i] == '/')
                    {
                        int comma = message.IndexOf(',', i);
                        packet.Namespace = comma < 0 ? message.Substring(i) : message.Substring(i, comma - i);
                        i = comma < 0 ? message.Length : comma + 1;
                    }
                    while (i < message.Length && char.IsDigit(message[i])) i++;
                    packet.Payload = message.Substring(i);
                    Socket s;
                    if (sockets.TryGetValue(packet.Namespace, out s)) s.OnPacket(packet);
                    break;
            }
        }

        /// <summary>The connection is gone: an error (if any) and a disconnect go to every socket.</summary>
        void Lost(Error error)
        {
            transport = null;
            open = false;
            HTTPManager.Heartbeats.Remove(this);
            foreach (Socket s in sockets.Values.ToList())
            {
                if (error != null) s.Call("error", null, new object[] { error });
                if (s.IsOpen) s.Closed();
            }
        }

        void IHeartbeat.OnHeartbeatUpdate(TimeSpan dif)
        {
            if (!open) return;
            sincePing += dif;
            if (sincePing < Handshake.PingInterval) return;
            sincePing = TimeSpan.Zero;
            transport.Send("2");
        }
    }
}
