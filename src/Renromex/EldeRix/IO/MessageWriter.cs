/*
 * Frames messages directly onto a stream the caller supplies, in the same layout the web-socket
 * writers use. The head is a five-character ASCII marker, the version and the body length. The
 * body is the code length, the code characters and the payload. The tail is two ASCII characters.
 * Write emits bytes as it goes, and Flush pushes any buffered writer data through to the stream.
 */
using System;
using System.IO;
using Renromex.EldeRix.Transfer;

namespace Renromex.EldeRix.IO
{
	public class MessageWriter : IDisposable {
		
		//---------------------------------------------------------------------
		//------------------------Member Fields--------------------------------
		//---------------------------------------------------------------------
		
		/// <summary>
		/// The underlying stream we will be writing to.
		/// </summary>
		private Stream stream;
		
		/// <summary>
		/// The binary writer writing to the stream.
		/// </summary>
		private BinaryWriter writer;
		
		private RelayMessageFactory relayMessageFactory;
		
		//---------------------------------------------------------------------
		//------------------------Static Methods-------------------------------
		//---------------------------------------------------------------------
		
		//---------------------------------------------------------------------
		//-------------------------------Constructors--------------------------
		//---------------------------------------------------------------------
		public MessageWriter(Stream output)
		{
			stream = output;
			// ASCII encoding keeps every char at one byte, so each int count written below matches
			// the number of character bytes that follow it.
			writer = new BinaryWriter(output, System.Text.Encoding.ASCII);
			relayMessageFactory = new RelayMessageFactory();
		}
		
		
		//---------------------------------------------------------------------
		//------------------------Public Methods-------------------------------
		//---------------------------------------------------------------------
		
		public void Write (Message message)
		{
			// The factory supplies the head values. Its body length must match the bytes written
			// below, because readers take exactly that many bytes before expecting the tail.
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
			// BinaryWriter.Flush also flushes the stream it wraps.
			writer.Flush();
		}
		
		public void Dispose() 
		{
			// Disposing the writer closes the stream it was given, so this object owns the stream
			// once it is passed in.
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
