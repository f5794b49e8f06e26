// Stand-in for the maker's match relay client (Renromex.EldeRix: IEldeRixConnection, EldeRixGameInterface,
// LatencyMeasurements), the parts that src/Renromex/EldeRix doesn't hold. EldeRixGameInterface links one player
// of an online match to the match relay stand-in (stubs/Servers/MatchRelay.cs, in this process) through
// RelayConnection, joins the match, sends and receives messages, and measures latency with ECHO messages.
using System;
using System.Collections.Generic;
using Servers;

namespace Renromex.EldeRix
{
    /// <summary>A connection to the relay: Send transmits the send queue, Receive fills the receive queue.</summary>
    public interface IEldeRixConnection : IDisposable
    {
        Queue<Message> SendQueue { get; }
        Queue<Message> ReceiveQueue { get; }
        void Send();
        void Receive();
    }

    /// <summary>One round-trip measurement: Latest in milliseconds, Timestamp in ticks (UTC) when it was taken.</summary>
    public struct LatencyMeasurements
    {
        public int Latest;
        public long Timestamp;
    }

    /// <summary>The connection to the in-process match relay.</summary>
    public class RelayConnection : IEldeRixConnection
    {
        readonly MatchRelay.Link link;
        readonly Queue<Message> sendQueue = new Queue<Message>();
        readonly Queue<Message> receiveQueue = new Queue<Message>();

        public RelayConnection(MatchRelay.Link link)
        {
            this.link = link;
        }

        public Queue<Message> SendQueue { get { return sendQueue; } }
        public Queue<Message> ReceiveQueue { get { return receiveQueue; } }

        public void Send()
        {
            while (sendQueue.Count > 0)
            {
                Message message = sendQueue.Dequeue();
                link.Send(message.Code, message.GetBytes());
            }
        }

        public void Receive()
        {
            string code;
            byte[] data;
            while (link.Take(out code, out data)) receiveQueue.Enqueue(MessageFactory.Create(code, data));
        }

        public void Dispose()
        {
            link.Close();
        }
    }
}
