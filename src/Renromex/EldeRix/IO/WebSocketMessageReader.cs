/*
 * Reassembles relay messages from binary frames that a BestHTTP WebSocket delivers through its
 * OnBinary event. The handler only queues each frame. The caller's Read takes one frame, or the
 * leftover of the previous one, and runs it through a head, body and tail sequence tracked in
 * fields, so a message may span frames or share a frame with others. Each Read returns at most one
 * finished message, or null when more bytes are needed or a bad length was seen.
 */
using System;
using System.Collections;
using System.IO;
using Renromex.EldeRix.Transfer;
using BestHTTP.WebSocket;
using System.Collections.Generic;

namespace Renromex.EldeRix.IO
{
	public class WebSocketMessageReader : IDisposable {
		//---------------------------------------------------------------------
		//------------------------Member Fields--------------------------------
		//---------------------------------------------------------------------
		public delegate void MessageReadDelegate(Message msg);
		public event MessageReadDelegate OnMessageRead; 
		
		/// <summary>
		/// The socket that the reader is reading from.
		/// </summary>
		private WebSocket socket;

		/// <summary>
		/// Assembly area for the current part; the length of its array limits the largest body this
		/// reader accepts.
		/// </summary>
		private MessageBuffer buffer; 
		private Renromex.EldeRix.Transfer.RelayMessage currentRelayMessage;
		private Part currentPart;
		private int currentPartBytesNeeded;
		private int currentPartBytesRead;

		/// <summary>
		/// Bytes that follow the last completed message in a frame. Read uses them before dequeuing
		/// another frame, so a frame holding several messages yields them over several calls, in
		/// order.
		/// </summary>
		private byte[] unprocessedBytes;

		//---------------------------------------------------------------------
		//------------------------Static Methods-------------------------------
		//---------------------------------------------------------------------
		
		//---------------------------------------------------------------------
		//-------------------------------Constructors--------------------------
		//---------------------------------------------------------------------
		public WebSocketMessageReader(WebSocket socket)
		{
			this.socket = socket;
			// Passes 2 * 10000 = 20000 to MessageBuffer, while the basic reader uses the default
			// constructor.
			buffer = new MessageBuffer(2 * 10000);
			currentRelayMessage = new Renromex.EldeRix.Transfer.RelayMessage();
			// Frames start queuing as soon as the reader exists, before the first Read.
			socket.OnBinary += OnBinaryMessageReceived;
			currentPart = Part.Head;
			currentPartBytesNeeded = bytesNeeded();
			currentPartBytesRead = 0;
		}

		//---------------------------------------------------------------------
		//------------------------Private Methods------------------------------
		//---------------------------------------------------------------------
		
		private Queue<byte[]> m_Messages = new Queue<byte[]>();

		private void OnBinaryMessageReceived (WebSocket webSocket, byte[] message)
		{
			// Frames are only stored here; parsing happens later, when the caller calls Read.
			m_Messages.Enqueue(message);
		}
		
		//---------------------------------------------------------------------
		//------------------------Public Methods-------------------------------
		//---------------------------------------------------------------------
		public Message Read()
		{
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
						// Reading at offset currentPartBytesRead rebuilds a split part in place. A
						// 2-byte tail arriving as 1 + 1 bytes fills index 0 and then index 1.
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
								// Dropping the rest of the frame and returning to the head stops a
								// bad length from being used as a read size.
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
			// Disposes the buffer and drops the OnBinary subscription; the socket stays with the
			// caller.
			socket.OnBinary -= OnBinaryMessageReceived;
			m_Messages.Clear();
			using(buffer) {}
		}

		
		//---------------------------------------------------------------------
		//------------------------Private Methods------------------------------
		//---------------------------------------------------------------------
		
		//check that the bytes needed for the current part fit into the buffer
		private bool currentPartFitsBuffer() {
			// A negative body length, or one longer than the buffer's array, fails this check, and
			// Read then abandons the frame.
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
			case Part.Head: return 8;
			// The body size comes from the most recently parsed head, so this is valid only after
			// createPart has stored that head.
			case Part.Message: return currentRelayMessage.Head.MessageLength;
			default: return 2;
			}
		}
		
		//read data into new part
		private void createPart() {
			switch(currentPart) {
			case Part.Head:
				// Each case decodes what was just assembled in the buffer; the head decoded here
				// supplies the next part's length.
				currentRelayMessage.Head = buffer.ReadHead();
				break;
			case Part.Message:
				currentRelayMessage.Message = buffer.ReadMessage(bytesNeeded());
				break;
			case Part.Tail:
				currentRelayMessage.Tail = buffer.ReadTail();
				break;
			}
		}
		
		//move to the next part
		private void moveToNextPart() {
			switch(currentPart) {
			// This order matches the layout the writers emit; returning to Head marks a finished
			// message.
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
