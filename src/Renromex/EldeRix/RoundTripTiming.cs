namespace Renromex.EldeRix
{
    /// <summary>
    /// Records when a latency test was sent and when its reply arrived.
    /// </summary>
    internal class RoundTripTiming
    {
        public long Sent;

        public long? ReplyReceived;

        public RoundTripTiming()
        {
        }

        /// <summary>
        /// The round trip time, or null while no reply has been received.
        /// </summary>
        public long? Latency
        {
            get
            {
                if (!this.ReplyReceived.HasValue)
                {
                    return null;
                }
                return this.ReplyReceived.Value - this.Sent;
            }
        }
    }
}
