// Stand-in for the maker's small utilities (Renromex.Util: Date, Yeast) used by the chat client: the time in
// milliseconds since 1970, and Yeast, short unique ids made from that time (the socket.io "yeast" scheme).
using System;

namespace Renromex.Util
{
    public static class Date
    {
        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public static ulong Now()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    public class Yeast
    {
        const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-_";

        public static readonly Yeast Instance = new Yeast();

        string prev;
        int seed;

        /// <summary>The time encoded in base 64; a second id in the same millisecond gets "." and a counter.</summary>
        public string next()
        {
            lock (this)
            {
                string now = Encode(Date.Now());
                if (now != prev)
                {
                    seed = 0;
                    prev = now;
                    return now;
                }
                return now + "." + Encode((ulong)seed++);
            }
        }

        static string Encode(ulong num)
        {
            string encoded = "";
            do
            {
                encoded = Alphabet[(int)(num % 64)] + encoded;
                num /= 64;
            } while (num > 0);
            return encoded;
        }
    }
}
