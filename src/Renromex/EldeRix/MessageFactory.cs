/*
 * Turns a received code and payload into the matching Message subclass, which parses the payload
 * in its constructor; any unrecognised code yields a plain Message holding the raw bytes.
 */
using UnityEngine;

namespace Renromex.EldeRix
{
    class MessageFactory
    {
        public MessageFactory()
        {
        }

        public static Message Create(string code, byte[] data)
        {
            switch (code)
            {
                case LatencyTestMessage.CODE:
                    return new LatencyTestMessage(data);
                case "JSM":
                    return new JoinMessage(data);
                case PeerTargetedMessage.CODE:
                    return new PeerTargetedMessage(data);
                default:
                    return new Message(code, data);
            }
        }
    }
}
