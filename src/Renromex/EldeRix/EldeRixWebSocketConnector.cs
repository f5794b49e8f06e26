using BestHTTP.WebSocket;
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// An EldeRixWebSocketConnector object is responsible for creating
    /// connections to an EldeRixMaster server. Connection are created via web-sockets (see
    /// EldeRixConnection).
    /// </summary>
    public class EldeRixWebSocketConnector
    {


        /// <summary>
        /// The hostname of the server to create connections against.
        /// </summary>
        public readonly string Host;



        /// <summary>
        /// The port number used when connecting to the EldeRixMaster.
        /// </summary>
        /// <remarks>This value is set by the constructor.</remarks>
        public int Port;



        // Callback delegate definition called when a matchmkaing server
        // connection attempt has completed (successfully or otherwise).
        public delegate void OnConnected(string error, EldeRixWebSocketConnection connection);



        /// <summary>
        /// Constructs new EldeRixConnector instances.
        /// </summary>
        /// <param name="host">Hostname of the server to create connections against.</param>
        /// <param name="port">Port number the server is listening on.</param>
        public EldeRixWebSocketConnector(string host, int port)
        {
            this.Host = host;
            this.Port = port;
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
                // Trigger a DNS lookup using the supplied Host name. A
                // callback method is used when the lookup succeeds.
                // The following lambda code will execute when the lookup
                // has completed.
                System.Net.Dns.BeginGetHostAddresses(this.Host, delegate(IAsyncResult asyncDnsResult)
                {

                    try
                    {
                        // The 'real' host obtained from the dns lookup.
                        IPAddress[] hostAddresses = System.Net.Dns.EndGetHostAddresses(asyncDnsResult);

                        // The direct string conversion of the web-socket hostname.
                        string serverHostname = this.Host;

                        if (hostAddresses.Length == 0)
                        {
                            onConnected("DNS lookup failed for '" + serverHostname + "'", null);
                            return;

                        } else
                        {
                            // Attempt to find an IPV6 address.
                            IPAddress serverAddress = null;

                            foreach (IPAddress address in hostAddresses)
                            {

                                if (address.AddressFamily == AddressFamily.InterNetworkV6)
                                {

                                    serverAddress = address;
                                    break;

                                } else
                                {

                                    // Latch onto a default one in case no IPV6
                                    // addresses are provided.
                                    if (serverAddress == null) serverAddress = address;
                                }
                            }

                            // Convert the resolved DNS address to a string
                            string serverAddressStr = serverAddress.ToString();

                            // Construct a URI for the web-socket.
                            UriBuilder uriBuilder = new UriBuilder("ws", serverAddressStr, this.Port);
                            Uri uri = uriBuilder.Uri;

                            // Create a new  web-socket.
                            WebSocket socket = new WebSocket(uri, null, "binary");

                            socket.OnOpen += delegate(WebSocket webSocket) {

                                var connection = new EldeRixWebSocketConnection (socket);
                                onConnected(null, connection);

                            };

                            socket.OnErrorDesc += delegate(WebSocket ws, string error) {
                                Debug.LogError("Web socket: " + error);
                                var connection = new EldeRixWebSocketConnection (socket);
                                onConnected(error, null);
                            };




                            socket.Open();
                        }


                    } catch (System.Exception ex)
                    {
                        onConnected(ex.Message, null);
                    }
                }, null);


            } catch (System.Exception ex)
            {
                onConnected(ex.Message, null);
            }
        }
    }

}
