/*
 * An echo message whose payload is 16 little-endian bytes: an 8-byte timestamp, a 4-byte peer ID,
 * then a 4-byte flag written as 1 or 0 for a reply.
 */
using System.IO;
using System.Text;

namespace Renromex.EldeRix
{
    public class LatencyTestMessage : Message
    {
        public const string CODE = "ECHO";

        public readonly int PeerID;
        
        public readonly long Timestamp;

        public readonly bool IsReply;

        /// <summary>
        /// Parsing keeps the received bytes as the payload, so GetBytes returns them unchanged; any
        /// positive flag value counts as a reply.
        /// </summary>
        public LatencyTestMessage(byte[] data) : base(CODE, data)
        {
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.ASCII))
            {
                this.Timestamp = reader.ReadInt64();
                this.PeerID = reader.ReadInt32();
                this.IsReply = reader.ReadInt32() > 0;
            }
        }

        /// <summary>
        /// Leaves the payload unset so createBytes builds it on the first GetBytes call.
        /// </summary>
        public LatencyTestMessage(int peerID, long timestamp, bool isReply = false) : base(CODE)
        {
            this.PeerID = peerID;
            this.Timestamp = timestamp;
            this.IsReply = isReply;
        }

        protected override byte[] createBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.ASCII))
            {
                writer.Write(this.Timestamp);
                writer.Write(this.PeerID);
                writer.Write(this.IsReply ? 1 : 0);

                return stream.ToArray();
            }
        }
    }

}
