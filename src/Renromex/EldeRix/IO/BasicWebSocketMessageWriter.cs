using System;
using System.IO;
using Renromex.EldeRix.Transfer;

namespace Renromex.EldeRix.IO
{
	public class BasicWebSocketMessageWriter : IDisposable {

		//---------------------------------------------------------------------
		//------------------------Member Fields--------------------------------
		//---------------------------------------------------------------------

		/// <summary>
		/// The underlying web socket to write to.
		/// </summary>
		private BasicWebSocket socket;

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
		public BasicWebSocketMessageWriter(BasicWebSocket socket)
		{
			this.socket = socket;
			stream = new MemoryStream();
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
			writer.Write(relayMessage.Message.Code.ToCharArray());
			writer.Write(relayMessage.Message.GetBytes());

			//send tail
			writer.Write("Fn".ToCharArray());
		}

		public void Flush() {
			writer.Flush();

			// Send the data to the socket
			long streamLength = stream.Length;
			byte[] buffer = stream.GetBuffer();
			byte[] bytes = new byte[streamLength];
			Buffer.BlockCopy(buffer, 0, bytes, 0, (int)streamLength);

			socket.Send(bytes);

			// Reset the stream size
			stream.SetLength(0);
		}

		public void Dispose() 
		{
			using(stream) {
				using(writer) {
					#if !(UNITY_WSA || UNITY_WSA_10_0)
					using(writer) {}
					#endif
				}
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
