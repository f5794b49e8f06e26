/*
 * Immutable latency-probe record. The constructor sets the timestamp, peer id and reply flag once,
 * and the readonly fields keep them fixed.
 */
namespace Renromex.EldeRix.Commands
{
	/// <summary>
	/// Echo command used to determine network latency.
	/// </summary>
	public struct EchoCommand
	{

		/// <summary>
		/// The time sent in UTC.
		/// </summary>
		public readonly long timeSent;

		/// <summary>
		/// The source peer ID.
		/// </summary>
		public readonly int peerID;
		
		/// <summary>
		/// if it is a reply, use 1.
		/// otherwise use 0.
		/// </summary>
		public readonly int isReply;

		public EchoCommand(long timeSent, int peerID, int isReply)
		{
			this.timeSent = timeSent;
			this.peerID = peerID;
			this.isReply = isReply;
		}

		public byte[] GetBytes ()
		{
			return new byte[]{1,2,3,4,5,6,7,8,
				1,2,3,4,
				1,2,3,4
			};
		}
	}
}
