// Stand-in for the maker's match relay client (Renromex.EldeRix: IEldeRixConnection, EldeRixGameInterface,
// LatencyMeasurements), the parts that src/Renromex/EldeRix doesn't hold. EldeRixGameInterface links one player
// of an online match to the match relay stand-in (stubs/Servers/MatchRelay.cs, in this process) through
// RelayConnection, joins the match, sends and receives messages, and measures latency with ECHO messages.
using System;
using System.Collections.Generic;
using RSG;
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

    public class EldeRixGameInterface
    {
        public delegate void LatencyUpdateEventHandler(LatencyMeasurements latencyMeasurements);

        /// <summary>The latency histograms of the open interfaces.</summary>
        public static List<LatencyHistogram> histograms = new List<LatencyHistogram>();

        public event LatencyUpdateEventHandler LatencyUpdateEvent;

        public float LatencyCheckFrequencySeconds = 1f;

        readonly string host;
        readonly int port;
        readonly string matchID;
        readonly int peerID;
        readonly LatencyHistogram histogram = new LatencyHistogram();
        IEldeRixConnection connection;
        float latencyCheckCountdown;

        public EldeRixGameInterface(string host, int port, string matchID, int peerID)
        {
            this.host = host;
            this.port = port;
            this.matchID = matchID;
            this.peerID = peerID;
        }

        public bool IsConnected { get { return connection != null; } }

        /// <summary>Connects to the relay and joins the match.</summary>
        public IPromise Connect()
        {
            var promise = new Promise();
            try
            {
                connection = new RelayConnection(MatchRelay.Connect(host, port));
                histograms.Add(histogram);
                Send(new JoinMessage(matchID, peerID));
                promise.Resolve();
            }
            catch (Exception e)
            {
                promise.Reject(e);
            }
            return promise;
        }

        public void Send(Message message)
        {
            connection.SendQueue.Enqueue(message);
            connection.Send();
        }

        /// <summary>Sends a latency test when one is due, and gives the messages received since the last call.
        /// An ECHO of this peer's own test is its answer: the round trip goes into the histogram.</summary>
        public Message[] Update(float deltaTime)
        {
            latencyCheckCountdown -= deltaTime;
            if (latencyCheckCountdown <= 0f)
            {
                latencyCheckCountdown = LatencyCheckFrequencySeconds;
                Send(new LatencyTestMessage(peerID, DateTime.UtcNow.Ticks));
            }

            connection.Receive();
            var received = new List<Message>();
            while (connection.ReceiveQueue.Count > 0)
            {
                Message message = connection.ReceiveQueue.Dequeue();
                var test = message as LatencyTestMessage;
                if (test != null && test.PeerID == peerID) MeasuredLatency(test.Timestamp);
                received.Add(message);
            }
            return received.ToArray();
        }

        void MeasuredLatency(long sent)
        {
            long now = DateTime.UtcNow.Ticks;
            var measurements = new LatencyMeasurements { Latest = (int)((now - sent) / TimeSpan.TicksPerMillisecond), Timestamp = now };
            histogram.AddLatencyMeasurement(measurements);
            if (LatencyUpdateEvent != null) LatencyUpdateEvent(measurements);
        }

        public void Disconnect()
        {
            if (connection == null) return;
            connection.Dispose();
            connection = null;
            histograms.Remove(histogram);
        }
    }
}
