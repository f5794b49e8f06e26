/*
 * BestHTTP socket.io backend for the chat connection. BestHttpFactory lazily creates a single
 * ServerConnection, which owns one SocketManager and hands out a ServerClient per namespace;
 * routers talk to these clients through ISocketClient. Outgoing events are sent as a timestamp,
 * recipient and message array. Incoming argument arrays are wrapped in Message or ErrorMessage, or
 * passed to raw error callbacks. Connection query parameters live on the manager's options and are
 * replaced key by key.
 */
using BestHTTP.SocketIO;
using Konversi;
using Renromex.Chat.Source;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils = Renromex.Util;

namespace Renromex.Chat.Implementations.BestHTTP {

    [ListedFactory(typeof(BestHttpFactory))]

    public class BestHttpFactory : AbstractConnectionFactory {
        /// <summary>
        /// Static, so all factory instances share the first connection created, and host, port and
        /// path are read only on that first call.
        /// </summary>
        private static ServerConnection _Instance;

        public override AbstractConnection GetConnectionInstance() {

            if(_Instance == null) {
                this.config = new ConnectionOptions(
                    this.host,
                    this.port,
                    this.path
                );

                _Instance = new ServerConnection(this.config);

            }
            return _Instance;
        }

        private ConnectionOptions config;
    }

    public struct ConnectionOptions {

        public string host;
        public string port;
        public string path;

        internal SocketOptions options;

        /// <summary>
        /// default(ConnectionOptions) skips this constructor and leaves options null, so the
        /// options object exists only when this constructor runs.
        /// </summary>
        public ConnectionOptions(string host = "", string port = "80", string path = "/socket.io") {
            this.host = host;
            this.port = port;
            this.path = path;
            this.options = new SocketOptions();

            this.options.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>();
            // Sockets are not connected on creation; ServerConnection.Open opens the manager.
            this.options.AutoConnect = false;
        }

        public Uri Uri() {
            // Joins host, a colon, port, path and a trailing slash into one address.
            return new Uri(host + ":" + port + path + "/");
        }
	}

    public static class EventTypes {
        public static string Connect    = "connect";
        public static string Connecting = "connecting";
        public static string Event      = "event";
        public static string Disconnect = "disconnect";
        public static string Reconnect  = "reconnect";
        public static string Reconnecting = "reconnecting"; //socket.io-client
        public static string ReconnectAttempt = "reconnect_attempt"; //socket.io-client
        public static string ReconnectFailed = "reconnect_failed"; //socket.io-client
        public static string Error      = "error";
    }

    public class ServerClient : ISocketClient {

        private static readonly Utils.Yeast Yeast = Renromex.Util.Yeast.Instance;

        protected Socket socket;

        protected internal ServerClient(Socket socket) {
            this.socket = socket;
        }

        public string sessionID {
            // Read from the manager's handshake, so every namespace client of one manager reports
            // the same ID.
            get { return this.socket.Manager.Handshake.Sid; }
        }

        public bool IsOpen {
            get { return this.socket.IsOpen; }
        }

        public void Close() {
            this.socket.Disconnect();
        }

        public string Emit(string name, string to, string message) {
            // Returns null without sending when the socket is closed; otherwise the returned
            // timestamp identifies the emit.
            if (!this.socket.IsOpen)
                return null;

            ulong timestamp = Utils.Date.Now();
            this.socket.Emit(name, new object[] { timestamp, to, message });

            return timestamp.ToString();
        }

        public void On<T>(string name, OnEventCallback<T> callback) {
            this.socket.On(name, delegate (Socket s, Packet p, object[] args) {
                // Events without arguments reach the callback with a null message.
                if (args == null) {
                    callback(name, null);
                }
                else {
                    callback(name, new Message<T>(name, args));
                }
            });
        }

        public void OnError(string name, OnErrorEventCallback callback) {
            this.socket.On(name, delegate (Socket s, Packet p, object[] args) {
                if (args == null) {
                    callback(name, null);
                }
                else {
                    callback(name, new ErrorMessage(name, args));
                }
            });
        }

        public void OnTechError(OnTechErrorCallback callback) {
            // Listens to the socket's error event, ignoring any event name; args[0] is expected to
            // be a BestHTTP Error.
            this.socket.On(SocketIOEventTypes.Error, delegate(Socket s, Packet p, object[] args) {
                global::BestHTTP.SocketIO.Error err = args[0] as global::BestHTTP.SocketIO.Error;
                callback((int)err.Code, err.Message);
            });
        }
    }

    public class ServerConnection : AbstractConnection {

        private const string QPARAM_RECONNECT = "reconnection";

        public delegate void OptionsVisitor(SocketOptions o);

        private SocketManager io;

        public ServerConnection(ConnectionOptions config) {
            Debug.Log("config url: " + config.Uri());
            this.io = new SocketManager(config.Uri(), config.options);

            // The reconnection parameter is N until Open runs, and Open sets it to Y after the
            // manager has been opened.
            this.SetConnectionQueryParams(new KeyValuePair<string, string>(QPARAM_RECONNECT, "N"));
        }

        public override void Open() {
            base.Open();
            this.io.Open();

            this.SetConnectionQueryParams(new KeyValuePair<string, string>(QPARAM_RECONNECT, "Y"));
        }

        /**
         * invokes the given callback and passes the socket manager's options
         * to enable manipulation of these options.
         */
        public void updateQueryParams(OptionsVisitor fnc) {
            fnc(this.io.Options);
        }

        public override void Close() {
            base.Close();
            this.io.Close();
        }

        public override ISocketClient GetNamespace(string path) {
            // in order to use namespaces we must force websocket
            this.io.Options.ConnectWith = global::BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
            // The root path maps to the manager's default socket; any other name gets a leading
            // slash, so "rooms" becomes "/rooms".
            Socket socket = path.Equals("/") ? this.io.Socket : this.io.GetSocket("/" + path);

            return new ServerClient(socket);
        }

        public override void SetConnectionQueryParams(params KeyValuePair<string, string>[] args) {
            this.updateQueryParams(delegate (SocketOptions opt) {
                var queryParams = opt.AdditionalQueryParams;
                foreach (var q in args) {
                    // An existing key is removed first so the new value replaces it; within one
                    // call, a later pair with the same key wins.
                    if (queryParams.ContainsKey(q.Key))
                        queryParams.Remove(q.Key);
    
                    queryParams.Add(q);
                }
            });
        }
    }
}
