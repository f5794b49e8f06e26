using UnityEngine;

namespace Renromex.EldeRix.Transfer
{
    /// <summary>
    /// A RelayMessage object is used to encapsulate a multiplayer gameplay
    /// Message object. This class serves as a 'Relay Box' which simply attaches
    /// information for routing multiplayer messages through a server. An EldeRixMaster
    /// server, for example, does not actually process any of the information
    /// contained within this message object. All it needs is the first 6 bytes
    /// of information (from the Head instance) to successfully route messages.
    /// </summary>
    public class RelayMessage
    {

        public Head Head;

        public Message Message;

        public Tail Tail;

        public RelayMessage() { }

        public RelayMessage(Head head, Message message, Tail tail)
        {
            this.Head = head;
            this.Message = message;
            this.Tail = tail;
        }

    }
}
