/*
 * An empty object carried as the last part of a relay message.
 */
using UnityEngine;

namespace Renromex.EldeRix.Transfer
{
    public class Tail
    {
        public Tail()
        {
        }
    }
}
