/*
 * Reports a measured round-trip time under the code ECHR as a single 8-byte unsigned value.
 */
using System.IO;
using System.Text;

namespace Renromex.EldeRix
{
	public class LatencyReportMessage : Message {
		public readonly ulong roundTripTime;
		
		public const string CODE = "ECHR";

		/// <summary>
		/// Recreates a LatencyReportMessage from the specified byte array.
		/// </summary>
		/// <param name="data">Data.</param>
		public LatencyReportMessage(byte[] data) : base(CODE, data) {
			using(MemoryStream ms = new MemoryStream(data)) {
				using(BinaryReader reader = new BinaryReader(ms, System.Text.Encoding.ASCII)) {
					// Data shorter than 8 bytes leaves roundTripTime at 0 instead of throwing.
					if (ms.Length >= sizeof(ulong))
						roundTripTime = reader.ReadUInt64();
				}
			}
		}

		public LatencyReportMessage(ulong roundTripTime) : base (CODE) {
			this.roundTripTime = roundTripTime;
		}

		protected override byte[] createBytes() {
			using(MemoryStream ms = new MemoryStream()) {
				using(BinaryWriter writer = new BinaryWriter(ms, System.Text.Encoding.ASCII)) {
					writer.Write(roundTripTime);
					
					return ms.ToArray();
				}
			}
		}
	}
}
