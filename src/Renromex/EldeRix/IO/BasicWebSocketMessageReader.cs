/*
 * Reassembles relay messages from binary chunks pulled off a BasicWebSocket. Each Read polls the
 * socket once, queues any chunk, and feeds one chunk, or the leftover of the previous one, through
 * three parts in turn: an 8-byte head, a body whose length comes from that head, and a 2-byte
 * tail. Progress on the current part lives in fields, so a part split across chunks is finished on
 * a later call. At most one message is returned per call, and any bytes after it are kept for the
 * next call.
 */
using System;
using System.Collections;
using System.IO;
using Renromex.EldeRix.Transfer;
using System.Collections.Generic;

namespace Renromex.EldeRix.IO
{
	public class BasicWebSocketMessageReader : IDisposable {

		//---------------------------------------------------------------------
		//------------------------Member Fields--------------------------------
		//---------------------------------------------------------------------

		/// <summary>
		/// The socket that the reader is reading from.
		/// </summary>
		private BasicWebSocket socket;

		/// <summary>
		/// Assembly area for the current part, filled from offset 0. The part's bytes so far occupy
		/// 0 up to currentPartBytesRead.
		/// </summary>
		private MessageBuffer buffer;
		private Renromex.EldeRix.Transfer.RelayMessage currentRelayMessage;
		private Part currentPart;
		/// <summary>
		/// Together with currentPartBytesRead, this records how much of the current part has
		/// arrived; the difference is what the next read asks for.
		/// </summary>
		private int currentPartBytesNeeded;
		private int currentPartBytesRead;

		/// <summary>
		/// Bytes left after a completed message. They are taken ahead of the queue on the next
		/// Read, so order is kept.
		/// </summary>
		private byte[] unprocessedBytes;

		//---------------------------------------------------------------------
		//------------------------Static Methods-------------------------------
		//---------------------------------------------------------------------

		//---------------------------------------------------------------------
		//-------------------------------Constructors--------------------------
		//---------------------------------------------------------------------
		private Queue<byte[]> m_Messages = new Queue<byte[]>();

		public BasicWebSocketMessageReader(BasicWebSocket socket)
		{
			this.socket = socket;
			//buffer size not really relevant as this class handles it differently to a basic
			//message reader
			buffer = new MessageBuffer();
			currentRelayMessage = new Transfer.RelayMessage();
			currentPart = Part.Head;
			currentPartBytesNeeded = bytesNeeded();
			currentPartBytesRead = 0;
		}



		//---------------------------------------------------------------------
		//------------------------Public Methods-------------------------------
		//---------------------------------------------------------------------
		public Message Read()
		{
			// Get the web socket messages
			byte[] thisData = socket.Recv();
			// The socket is polled only here, one chunk per call, so chunks are received only
			// while the caller keeps calling Read.
			if(thisData != null)
				m_Messages.Enqueue(thisData);

			// Check if there are any messages to read
			if(m_Messages.Count == 0 && unprocessedBytes == null)
				return null;

			// Get the next message to read
			byte[] data = null;
			if(unprocessedBytes != null) {
				data = unprocessedBytes;
				unprocessedBytes = null;
			} else {
				data = m_Messages.Dequeue();
			}

			//read the data into the required parts
			//store length of message
			int length = data.Length;
			int numRead = 0;
			using (MemoryStream ms = new MemoryStream(data)) {
				using (BinaryReader reader = new BinaryReader(ms)) {
					//read the whole receiveBuffer of data until there is nothing left
					do {
						//calc the bytes still needed for the current part and try and read them
						//the amount required might be larger than the buffer data returned
						//will keep track of the amount read so far for the current part
						//(see how this is used when reading data into buffer to see why tracking
						//current amount read is required)
						int bytesStillNeededForCurrentPart = currentPartBytesNeeded - currentPartBytesRead;
						// Reading at offset currentPartBytesRead appends to what earlier chunks
						// delivered. A 20-byte body arriving as 12 and then 8 bytes fills 0–11 and
						// then 12–19.
						numRead = reader.Read(buffer.ByteArray, currentPartBytesRead, bytesStillNeededForCurrentPart);
						currentPartBytesRead += numRead;

						//if we have read all bytes for the current part, move to the next part
						if(currentPartBytesRead >= currentPartBytesNeeded) {
							//finish off the current part so it is ready to use straight away
							createPart();

							//move to the next part
							moveToNextPart();

							//a part longer than the buffer can hold cannot be read, drop the rest of this data
							if(!currentPartFitsBuffer()) {
								// The rest of this chunk is discarded, and parsing restarts at a
								// head with the next chunk.
								resetToHead();
								return null;
							}

							//if part is head, we have a complete message
							if(currentPart == Part.Head) {

								//find and reset any little amount of remaining bytes to process
								unprocessedBytes = reader.ReadBytes(length -  numRead);

								//return the message
								return currentRelayMessage.Message;
							}
						}

					} while(numRead > 0 || ms.Position < length);
					// making sure we didn't read zero bytes
					return null;
				}
			}
		}

		public void Dispose() 
		{
			// Releases only the buffer; the socket stays with the caller.
			using(buffer) {}
		}

		//---------------------------------------------------------------------
		//------------------------Private Methods------------------------------
		//---------------------------------------------------------------------

		//check that the bytes needed for the current part fit into the buffer
		private bool currentPartFitsBuffer() {
			// Rejects a negative or oversized length taken from a head before any body bytes are
			// read into the buffer.
			return currentPartBytesNeeded >= 0 && currentPartBytesNeeded <= buffer.ByteArray.Length;
		}

		//start over with a new head and forget any remaining bytes
		private void resetToHead() {
			currentPart = Part.Head;
			currentPartBytesNeeded = bytesNeeded();
			currentPartBytesRead = 0;
			unprocessedBytes = null;
		}

		//get the number of bytes we need for the current part
		private int bytesNeeded() {
			switch(currentPart) {
			// The head and tail sizes are fixed. The body size comes from the last parsed head, so
			// this must run after createPart has stored that head.
			case Part.Head: return 8;
			case Part.Message: return currentRelayMessage.Head.MessageLength;
			default: return 2;
			}
		}

		//read data into new part
		private void createPart() {
			switch(currentPart) {
			case Part.Head:
				currentRelayMessage.Head = buffer.ReadHead();
				break;
			case Part.Message:
				// Passes the body length so the buffer knows how many assembled bytes make up the
				// message.
				currentRelayMessage.Message = buffer.ReadMessage(bytesNeeded());
				break;
			case Part.Tail:
				currentRelayMessage.Tail = buffer.ReadTail();
				break;
			}
		}
		
		//move to the next part
		private void moveToNextPart() {
			// The cycle runs Head, Message, Tail, then Head again; Read treats the return to Head
			// as a complete message.
			switch(currentPart) {
			case Part.Head: currentPart = Part.Message; break;
			case Part.Message: currentPart = Part.Tail; break;
			case Part.Tail: currentPart = Part.Head; break;
			}
			//update the new part to know how many bytes are needed to be read and
			//reset the amount already read back to 0.
			currentPartBytesNeeded = bytesNeeded();
			currentPartBytesRead = 0;
		}
		
		//---------------------------------------------------------------------
		//------------------------Subtypes-------------------------------------
		//---------------------------------------------------------------------
		private enum Part {
			Head,
			Message,
			Tail
		}
	}
}
