using Renromex.EldeRix.IO;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// /// Encapsulates a socket connection to an EldeRixMaster. Instances of this
    /// class will control sending and receiving messages over a web-socket
    /// connection (see the EldeRixMaster/master.js file). The class is initialised
    /// with the web-socket responsible for the connection.
    /// </summary>
    public class EldeRixBasicWebSocketConnection : System.IDisposable, IEldeRixConnection
    {
        // The web-socket associated with the connection.
        BasicWebSocket socket;


        // Used to read messages in from the socket.
        BasicWebSocketMessageReader reader;


        // Used to write messages out to the socket.
        BasicWebSocketMessageWriter writer;

        /// <summary>
        /// Constructs a new EldeRixConnection object.
        /// </summary>
        /// <param name="socket">The socket associated with the connection.</param>
        public EldeRixBasicWebSocketConnection(BasicWebSocket socket)
        {
            this.socket = socket;

            this.reader = new BasicWebSocketMessageReader(socket);
            this.writer = new BasicWebSocketMessageWriter(socket);
        }



        // Backing variable for SendQueue queue property.
        readonly Queue<Message> _SendQueue = new Queue<Message> ();

        /// <summary>
        /// A reference to the queue of messages which have been enqueued to
        /// be transmitted by calling the send() method. See the example code
        /// in the class description.
        /// </summary>
        /// <returns>The send queue.</returns>
        public Queue<Message> SendQueue
        {
            get { return this._SendQueue; }
        }



        // Backing variable for ReceiveQueue queue property.
        readonly Queue<Message> _ReceiveQueue = new Queue<Message> ();

        /// <summary>
        /// A reference to the queue of messages which have been received
        /// via calls to the receive() method. See the example code in the
        /// class description.
        /// </summary>
        /// <returns>The receive queue.</returns>
        public Queue<Message> ReceiveQueue
        {
            get { return this._ReceiveQueue; }
        }



        /// <summary>
        /// Called to transmit the messages queued in the send queue.
        /// </summary>
        /// <remarks>
        /// The send queue is concumed in this method, so once called, the
        /// send queue will be empty.
        /// </remarks>
        public void Send()
        {

            bool isMessage = this.SendQueue.Count > 0;

            while (this.SendQueue.Count > 0)
            {
                this.writer.Write(this.SendQueue.Dequeue ());
            }

            if (isMessage)
            {
                this.writer.Flush();
            }
        }



        /// <summary>
        /// Called to fill the receive queue with received messages.
        /// </summary>
        /// <remarks> Calling this method grows the receive queue.</remarks>
        public void Receive()
        {
            Message message;

            while ((message = this.reader.Read ()) != null)
            {
                this.ReceiveQueue.Enqueue (message);
            }
        }



        /// <summary>
        /// Releases the socket, reader and writer associated with the
        /// connection.
        /// </summary>
        public void Dispose()
        {
            using (this.reader)
            using (this.writer)
            {

            }
        }
    }
}
