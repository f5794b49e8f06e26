using UnityEngine;

namespace Renromex.EldeRix.Transfer
{
    /// <summary>
    /// A factory class responsible for creating instances of RelayMessage
    /// objects.
    /// </summary>
    public class RelayMessageFactory
    {

        /// <summary>
        /// Constructs new RelayMessage instances.
        /// </summary>
        public RelayMessageFactory() { }


        /// <summary>
        /// Wraps the given multiplayer Message instance in a new RelayMessage
        /// object.
        /// </summary>
        /// <param name="message">Message instance to wrap.</param>
        public RelayMessage Create(Message message)
        {
            
            // Construct the message head with version number and precomputed
            // message length.
            short messageLength =  (short)(4 + message.Code.Length + message.GetBytes().Length);
            Head head = new Head(1, messageLength);


            // For compatibility with existing interface for this library,
            // we use the Tail "box" rather than adding a CRC property
            // to the head. Ha!
            Tail tail = new Tail();

            return new RelayMessage(head, message, tail);
        }
    }
}
