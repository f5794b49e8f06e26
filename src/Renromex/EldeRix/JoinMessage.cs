/*
 * Carries a peer's request to join a match under the code JSM. It is serialised as a 4-byte peer
 * id, a 4-byte character count and the match id as one ASCII byte per character.
 */
using System.IO;
using System.Text;

namespace Renromex.EldeRix
{
	public class JoinMessage : Message {
		public readonly string MatchID;
		public readonly int PeerID;
		
		public const string CODE = "JSM";
		
		/// <summary>
		/// Recreates a JoinMessage from the specified byte array.
		/// </summary>
		/// <param name="data">Data.</param>
		public JoinMessage(byte[] data) : base(CODE, data) {
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader reader = new BinaryReader(ms, System.Text.Encoding.ASCII)) {
					PeerID = reader.ReadInt32();
					int matchIDLength = reader.ReadInt32();
					// The count read just before limits how many characters are taken, so the
					// match id ends exactly where the written one did.
					MatchID = new string(reader.ReadChars(matchIDLength));
				}
			}
		}

		/// <summary>
		/// Creates a JoinMessage to be written to the specified match with
		/// the given peerID.
		/// </summary>
		/// <param name="matchID">Match ID.</param>
		/// <param name="peerID">Peer ID.</param>
		public JoinMessage(string matchID, int peerID) : base (CODE) {
			this.PeerID = peerID;
			this.MatchID = matchID;
		}

		/// <summary>
		/// Writes fields in the order the byte-array constructor reads them; peer 7 joining "abc"
		/// gives 4 + 4 + 3 = 11 bytes.
		/// </summary>
		protected override byte[] createBytes() {
			using(MemoryStream ms = new MemoryStream()) {
				using(BinaryWriter writer = new BinaryWriter(ms, System.Text.Encoding.ASCII)) {
					writer.Write(PeerID);
					writer.Write(MatchID.Length);
					writer.Write(MatchID.ToCharArray());

					return ms.ToArray();
				}
			}
		}
	}
}
