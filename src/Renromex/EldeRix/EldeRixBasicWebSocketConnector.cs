using System;
using BestHTTP.WebSocket;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// An EldeRixBasicWebSocketConnector object is responsible for creating
    /// connections to an EldeRixMaster server. Connection are created via web-sockets (see
    /// EldeRixConnection).
    /// </summary>
    public class EldeRixBasicWebSocketConnector
    {


        /// <summary>
        /// The hostname of the server to create connections against.
        /// </summary>
        public readonly string Host;



        /// <summary>
        /// The port number used when connecting to the EldeRixMaster.
        /// </summary>
        /// <remarks>This value, by default, is 443.</remarks>
        public int Port;



        // Callback delegate definition called when a matchmkaing server
        // connection attempt has completed (successfully or otherwise).
        public delegate void OnConnected(string error, EldeRixBasicWebSocketConnection connection);



        // OnConnected callback reference.
        OnConnected onConnected;


        BasicWebSocket ws;


        /// <summary>
        /// Constructs new EldeRixConnector instances.
        /// </summary>
        /// <param name="host">Hostname of the server to create connections against.</param>
        /// <param name="port">Port number the server is listening on.</param>
        public EldeRixBasicWebSocketConnector(string host, int port)
        {
            this.Host = host;
            this.Port = port;
        }

        public void WebGLUpdate()
        {
            if (this.onConnected != null && this.ws != null && this.ws.IsConnecting() == false)
            {
                if (this.ws.error == null)
                {
                    EldeRixBasicWebSocketConnection connection =  new EldeRixBasicWebSocketConnection(this.ws);

                    this.onConnected(null, connection);
                }
                else
                {
                    this.onConnected(this.ws.error, null);
                }
                
                this.ws = null;
                this.onConnected = null;
                
            }
        }

        /// <summary>
        /// Attempts an asynchronous connection against an EldeRixMaster.
        /// </summary>
        /// <param name="onConnected">
        /// Callback method triggered when the connection attempt has completed.
        /// </param>
        /// <remarks>
        /// Calling this method does not block execution, but instead performs
        /// an asynchronous request to a matchmaking server. Upon connecting, the
        /// supplied callback method will be triggered with either a non-null
        /// connection object and null error string, or a non-null error string
        /// and null connection object in the event of failure.
        /// </remarks>
        public void Connect(OnConnected onConnected)
        {

            try
            {
                this.onConnected = onConnected;
                string host = this.Host;



                Debug.Log("Host: " + this.Host + " (relay-host.example)");
                Debug.Log("Port: " + this.Port + " (443)");

                
                System.UriBuilder uriBuilder = new System.UriBuilder("wss", host, this.Port);
                Uri uri = uriBuilder.Uri;


                this.ws = new BasicWebSocket(uri);

                this.ws.Connect(true);


            }
            catch (System.Exception ex)
            {
                this.onConnected(ex.Message, null);
            }
        }
    }

}
