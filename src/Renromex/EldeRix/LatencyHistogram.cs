/*
 * Keeps latency measurements in arrival order. When a new one is newer than the first by more than
 * the retention value, the first is removed; at most one entry goes per add.
 */
using System.Collections.Generic;

namespace Renromex.EldeRix
{
	public class LatencyHistogram : List<LatencyMeasurements>{
		public const long DEFAULT_RETENTION_PERIOD_MS = 60 * 1000;
		private long _retentionPeriodMs;
		/// <summary>
		/// The setter multiplies by 10000, so the default 60000 is stored as 600000000 and compared
		/// against Timestamp differences.
		/// </summary>
		public long retentionPeriodMs { get { return _retentionPeriodMs; } set { _retentionPeriodMs = value * 10000; } }


		public LatencyHistogram () {
			retentionPeriodMs = DEFAULT_RETENTION_PERIOD_MS;
		}

		public void AddLatencyMeasurement (LatencyMeasurements latencyMeasurements) {
			Add (latencyMeasurements);
			LatencyMeasurements firstLM = this[0];

			if (latencyMeasurements.Timestamp - firstLM.Timestamp > retentionPeriodMs) {
				RemoveAt (0);
			}
		}
	}

}
