/*
 * Holds a relay message's version byte and its length as a 16-bit value.
 */
using UnityEngine;

namespace Renromex.EldeRix.Transfer
{
    public class Head
    {
        public byte Version;

        public short MessageLength;

        public Head(byte version, short messageLength)
        {
            this.Version = version;
            this.MessageLength = messageLength;
        }

    }
}
