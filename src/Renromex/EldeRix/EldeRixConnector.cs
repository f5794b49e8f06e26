using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// An EldeRixConnector object is responsible for creating TCP socket
    /// connections to an EldeRixMaster server. Connection are created via TCP sockets
    /// (see EldeRixConnection).
    /// </summary>
    public class EldeRixConnector
    {


        /// <summary>
        /// The hostname of the server to create connections against.
        /// </summary>
        public readonly string Host;



        /// <summary>
        /// The port number used when connecting to the EldeRixMaster.
        /// </summary>
        public int Port;



        // Callback delegate definition called when a matchmkaing server
        // connection attempt has completed (successfully or otherwise).
        public delegate void OnConnected(string error, EldeRixConnection connection);



        /// <summary>
        /// Constructs new EldeRixConnector instances.
        /// </summary>
        /// <param name="host">Hostname of the server to create connections against.</param>
        /// <param name="port">Port number the server is listening on.</param>
        public EldeRixConnector(string host, int port)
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
                        // Resolve the DNS lookup into IP addresses.
                        IPAddress[] hostAddresses = System.Net.Dns.EndGetHostAddresses(asyncDnsResult);

                        if (hostAddresses.Length == 0)
                        {
                            // No addresses were provided for the host :(
                            // Inform callee and bail.
                            onConnected("DNS lookup failed for '" + this.Host + "'", null);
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

                            // Construct a new endpoint using the IP address and port.
                            IPEndPoint endpoint = new IPEndPoint(serverAddress, this.Port);

                            // Create a new TCP socket object.
                            var socket = new Socket(serverAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                            // Disable NAGAL delay algorythm on the socket to ensure
                            // messaging latency is as small as possible.
                            socket.NoDelay = true;

                            // Attempt to connect the socket to the endpoint using
                            // a callback method to catch when the connection
                            // attempt has completed.
                            socket.BeginConnect(endpoint, delegate(IAsyncResult asyncConnectResult)
                            {

                                try
                                {
                                    // Connection attempt has completed.
                                    socket.EndConnect(asyncConnectResult);

                                    // Good to go. Create a new connection object
                                    // and pass to the callee.
                                    var connection = new EldeRixConnection (socket);
                                    onConnected(null, connection);


                                } catch (System.Exception ex)
                                {

                                    // Something's up with the connection attempt.
                                    // Release the socket and return a message to the callee.
                                    socket.Close();
                                    onConnected(ex.Message, null);
                                }
                            }, null);

                        }

                    } catch (System.Exception ex)
                    {

                        // Something's up with the DNS resolution. Inform the
                        // callee.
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
