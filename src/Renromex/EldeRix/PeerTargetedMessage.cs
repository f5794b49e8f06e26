using Renromex.EldeRix.IO;
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Renromex.EldeRix
{
    /// <summary>
    /// A PeerTargetedMessage object is used to transmit a message to a particular
    /// peer. The peer that the message is being sent to is identified by the PeerID
    /// property. The Message property contains a value of type Message which will
    /// be received by the targeted peer.
    /// </summary>
    public class PeerTargetedMessage : Message
    {
        public const string CODE = "TRG";

        public int PeerID;

        public Message Message;

        public PeerTargetedMessage(byte[] data) : base(CODE, data)
        {
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.ASCII))
            {
                this.PeerID = reader.ReadInt32();
                int messageLength = reader.ReadInt32();

                using (var bufferedReader = new MessageBuffer(messageLength))
                {
                    



                    reader.ReadBytes(messageLength).CopyTo(bufferedReader.ByteArray, 0);




                    this.Message = bufferedReader.ReadMessage(messageLength);
                }


            }
        }

        public PeerTargetedMessage(int peerID, Message message) : base(CODE)
        {
            this.PeerID = peerID;
            this.Message = message;
        }

        protected override byte[] createBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.ASCII))
            {
                writer.Write(this.PeerID);

                int messageLength = 4 + this.Message.Code.Length + this.Message.GetBytes().Length;

                writer.Write(messageLength);
                writer.Write(this.Message.Code.Length);
                writer.Write(this.Message.Code.ToCharArray());
                writer.Write(this.Message.GetBytes());

                return stream.ToArray();
            }
        }
    }

}
