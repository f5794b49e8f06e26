/*
 * Frames outgoing messages into an in-memory stream and sends the collected bytes as one binary
 * WebSocket message on Flush. Write wraps each Message through RelayMessageFactory and appends a
 * head, a body and a two-character tail. Several Writes before one Flush therefore travel
 * together, and the readers split them apart again through their leftover bytes.
 */
using System;
using System.IO;
using Renromex.EldeRix.Transfer;
using BestHTTP.WebSocket;

namespace Renromex.EldeRix.IO
{
	public class WebSocketMessageWriter : IDisposable {

		//---------------------------------------------------------------------
		//------------------------Member Fields--------------------------------
		//---------------------------------------------------------------------
		
		/// <summary>
		/// The underlying web socket to write to.
		/// </summary>
		private WebSocket socket;
		
		/// <summary>
		/// The binary writer writing to the socket.
		/// </summary>
		private BinaryWriter writer;

		private RelayMessageFactory relayMessageFactory;

		private MemoryStream stream;
		
		//---------------------------------------------------------------------
		//------------------------Static Methods-------------------------------
		//---------------------------------------------------------------------
		
		//---------------------------------------------------------------------
		//-------------------------------Constructors--------------------------
		//---------------------------------------------------------------------
		public WebSocketMessageWriter(WebSocket socket)
		{
			this.socket = socket;
			stream = new MemoryStream();
			// With ASCII encoding each char is one byte, so the five marker characters and the two
			// tail characters take exactly 5 and 2 bytes.
			writer = new BinaryWriter(stream, System.Text.Encoding.ASCII);
			relayMessageFactory = new RelayMessageFactory();
		}
		
		
		
		//---------------------------------------------------------------------
		//------------------------Public Methods-------------------------------
		//---------------------------------------------------------------------
		
		public void Write (Message message)
		{
			RelayMessage relayMessage = relayMessageFactory.Create(message);
			
			//send head
			writer.Write("NKMlt".ToCharArray());
			writer.Write(relayMessage.Head.Version);
			writer.Write(relayMessage.Head.MessageLength);
			
			//send message
			writer.Write(relayMessage.Message.Code.Length);
			// The code length, written as a 4-byte int just before these characters, tells a
			// receiver where the code ends and the payload begins.
			writer.Write(relayMessage.Message.Code.ToCharArray());
			writer.Write(relayMessage.Message.GetBytes());
			
			//send tail
			writer.Write("Fn".ToCharArray());
		}
		
		public void Flush() {
			// Nothing reaches the socket before this point; Write alone only grows the stream.
			writer.Flush();

			// Send the data to the socket
			long streamLength = stream.Length;
			// GetBuffer returns the whole internal array, which can be longer than the data, so
			// exactly stream.Length bytes are copied out.
			byte[] buffer = stream.GetBuffer();
			byte[] bytes = new byte[streamLength];
			Buffer.BlockCopy(buffer, 0, bytes, 0, (int)streamLength);

			socket.Send(bytes);

			// Reset the stream size
			stream.SetLength(0);
		}
		
		public void Dispose() 
		{
			// Disposing the writer also closes the stream; the outer using then disposes the
			// already closed MemoryStream, which is allowed. The socket is not closed here.
			using(stream) {
				using(writer) {}
			}
		}
		
		//---------------------------------------------------------------------
		//------------------------Private Methods------------------------------
		//---------------------------------------------------------------------
		
		//---------------------------------------------------------------------
		//------------------------Subtypes-------------------------------------
		//---------------------------------------------------------------------
		
	}
}
