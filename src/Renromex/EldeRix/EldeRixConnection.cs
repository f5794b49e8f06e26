using Renromex.EldeRix.IO;
using System.Collections;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// /// Encapsulates a socket connection to an EldeRixMaster. Instances of this
    /// class will control sending and receiving messages over a TCP socket connection (see
    /// the EldeRixMaster/README.md file). The class is initialised with the TCP socket
    /// responsible for the connection.
    /// </summary>
    public class EldeRixConnection : System.IDisposable, IEldeRixConnection
    {
        // The TCP socket associated with the connection.
        Socket socket;


        // The stream used to encapsulate the socket for reading/writing.
        NetworkStream networkStream;
        

        // Used to read messages in from the TCP socket.
        MessageReader reader;


        // Used to write messages out to the TCP socket.
        MessageWriter writer;

        /// <summary>
        /// Constructs a new EldeRixConnection object.
        /// </summary>
        /// <param name="socket">The TCP socket associated with the connection.</param>
        public EldeRixConnection(System.Net.Sockets.Socket socket)
        {
            this.socket = socket;

            this.networkStream = new NetworkStream(socket);
            this.reader = new MessageReader(this.networkStream);
            this.writer = new MessageWriter(this.networkStream);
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
        /// The send queue is consumed in this method, so once called, the
        /// send queue will be empty.
        /// </remarks>
        public void Send()
        {
            while (this.SendQueue.Count > 0)
            {
                this.writer.Write(this.SendQueue.Dequeue ());
            }

            this.writer.Flush();
        }





        public void Receive()
        {
            Message message;

            while ((message = this.reader.Read ()) != null)
            {
                this.ReceiveQueue.Enqueue (message);
            }
        }



        /// <summary>
        /// Releases the socket, networkStream, reader and writer associated
        /// with the connection.
        /// </summary>
        public void Dispose()
        {
            using (this.socket)
            using (this.networkStream) 
            using (this.reader) 
            using (this.writer)
            {
                
            }
        }


    }
}
