// Stand-in for the match relay server behind EldeRix (the EldeRixMaster that two players of an online match
// connect to): an in-process relay. A link joins a match by sending JSM (its peer id and the match id); when a
// second peer joins, every peer of the match gets PCM (peer connected). Every other message goes on to the other
// peers of the match, but ECHO (a latency test), which goes back to its sender. When a link closes, the others
// get DC (peer disconnected). Messages travel as their code and bytes; each link keeps its own in a queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Servers
{
    public static class MatchRelay
    {
        public class Link
        {
            internal string matchID;
            internal int peerID;
            readonly Queue<KeyValuePair<string, byte[]>> inbox = new Queue<KeyValuePair<string, byte[]>>();

            public void Send(string code, byte[] data) { Relay(this, code, data); }

            /// <summary>The next message for this link, or false when none waits.</summary>
            public bool Take(out string code, out byte[] data)
            {
                code = null;
                data = null;
                if (inbox.Count == 0) return false;
                var message = inbox.Dequeue();
                code = message.Key;
                data = message.Value;
                return true;
            }

            public void Close() { Leave(this); }

            internal void Deliver(string code, byte[] data) { inbox.Enqueue(new KeyValuePair<string, byte[]>(code, data)); }
        }

        static readonly Dictionary<string, List<Link>> matches = new Dictionary<string, List<Link>>();

        /// <summary>A new link to the relay; the relay runs in this process, whatever host and port the match names.</summary>
        public static Link Connect(string host, int port)
        {
            Debug.Log("Match relay: connection for " + host + ":" + port);
            return new Link();
        }

        static void Relay(Link from, string code, byte[] data)
        {
            if (code == "JSM")
            {
                Join(from, data);
                return;
            }
            if (code == "ECHO")
            {
                from.Deliver(code, data);
                return;
            }
            List<Link> peers;
            if (from.matchID == null || !matches.TryGetValue(from.matchID, out peers)) return;
            foreach (var peer in peers.ToArray())
                if (peer != from) peer.Deliver(code, data);
        }

        static void Join(Link link, byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data), Encoding.ASCII))
            {
                link.peerID = reader.ReadInt32();
                link.matchID = new string(reader.ReadChars(reader.ReadInt32()));
            }
            List<Link> peers;
            if (!matches.TryGetValue(link.matchID, out peers)) matches[link.matchID] = peers = new List<Link>();
            peers.Add(link);
            Debug.Log("Match relay: peer " + link.peerID + " joined match " + link.matchID + " (" + peers.Count + " in it)");
            if (peers.Count < 2) return;
            foreach (var peer in peers) peer.Deliver("PCM", BitConverter.GetBytes(link.peerID));
        }

        static void Leave(Link link)
        {
            List<Link> peers;
            if (link.matchID == null || !matches.TryGetValue(link.matchID, out peers) || !peers.Remove(link)) return;
            foreach (var peer in peers) peer.Deliver("DC", BitConverter.GetBytes(link.peerID));
            if (peers.Count == 0) matches.Remove(link.matchID);
        }
    }
}
