// Stand-in for the maker's match-relay wire format readers (Renromex.EldeRix.IO: MessageBuffer, MessageReader)
// that src/Renromex/EldeRix/IO's readers and writers build on. A relay message is a head ("NKMlt", a version
// byte, a 16-bit body length), a body (32-bit code length, the code's ASCII characters, the payload) and a
// tail ("Fn"), all little-endian, as src's writers write them.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Renromex.EldeRix.Transfer;

namespace Renromex.EldeRix.IO
{
    /// <summary>The assembly area for one part of a relay message, and the decoding of the part held in it.</summary>
    public class MessageBuffer : IDisposable
    {
        public readonly byte[] ByteArray;

        /// <summary>Large enough for any body: the head gives its length as a 16-bit number.</summary>
        public MessageBuffer() : this(short.MaxValue) { }

        public MessageBuffer(int size)
        {
            ByteArray = new byte[size];
        }

        public Head ReadHead()
        {
            return new Head(ByteArray[5], BitConverter.ToInt16(ByteArray, 6));
        }

        public Message ReadMessage(int length)
        {
            int codeLength = BitConverter.ToInt32(ByteArray, 0);
            string code = Encoding.ASCII.GetString(ByteArray, 4, codeLength);
            byte[] data = new byte[length - 4 - codeLength];
            Buffer.BlockCopy(ByteArray, 4 + codeLength, data, 0, data.Length);
            return MessageFactory.Create(code, data);
        }

        public Tail ReadTail()
        {
            return new Tail();
        }

        public void Dispose() { }
    }

    /// <summary>Reads relay messages off a stream without waiting: Read gives the next whole message, or null
    /// while the bytes of one haven't all arrived.</summary>
    public class MessageReader : IDisposable
    {
        readonly Stream stream;
        readonly MessageBuffer buffer = new MessageBuffer();
        readonly MemoryStream pending = new MemoryStream();
        readonly byte[] chunk = new byte[4096];

        public MessageReader(Stream input)
        {
            stream = input;
        }

        public Message Read()
        {
            var network = stream as NetworkStream;
            while (network == null || network.DataAvailable)
            {
                int read = stream.Read(chunk, 0, chunk.Length);
                if (read <= 0) break;
                pending.Write(chunk, 0, read);
            }

            byte[] bytes = pending.GetBuffer();
            int available = (int)pending.Length;
            if (available < 8) return null;
            short bodyLength = BitConverter.ToInt16(bytes, 6);
            if (available < 8 + bodyLength + 2) return null;

            Buffer.BlockCopy(bytes, 8, buffer.ByteArray, 0, bodyLength);
            Message message = buffer.ReadMessage(bodyLength);

            int used = 8 + bodyLength + 2;
            byte[] rest = new byte[available - used];
            Buffer.BlockCopy(bytes, used, rest, 0, rest.Length);
            pending.SetLength(0);
            pending.Write(rest, 0, rest.Length);
            return message;
        }

        public void Dispose()
        {
            pending.Dispose();
        }
    }
}
