/*
 * Holds one scanned beacon's identifiers and signal readings. Private helpers estimate distance
 * from the ratio of RSSI to TxPower and sort that distance into a proximity bucket.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public class BeaconScannedArgs
	{
		public enum BLEProximity {
			Immediate,
			Near,
			Far,
			Unknown
		}

		public String Uuid { get; set; }
		public int Major { get; set; }
		public int Minor { get; set; }
		public int TxPower { get; set; }
		public int Rssi { get; set; }


		public void ProcessDistanceAndProximity()
		{
		}

		private double GetDistance(int rssi, int txPower) {
			double ret = 0.0;
			// Example: rssi -60 and txPower -59 give a ratio of about 1.017, so the curve branch
			// yields about 0.89976 × 1.138 + 0.111 ≈ 1.14.
			double ratio = rssi * 1.0 / txPower;
			if (ratio < 1.0) {
				ret = Math.Pow(ratio, 10);
			}
			else {
				ret = (0.89976) * Math.Pow(ratio, 7.7095) + 0.111;
			}
			return ret;
		}

		private BLEProximity GetProximity(double distance) {
			var ret = BLEProximity.Unknown;
			// Limits of 1.5 and 5.0 split Immediate, Near and Far. Unknown is only the starting
			// value and is never returned.
			if (distance < 1.5) {
				ret = BLEProximity.Immediate;
			}
			else if (distance < 5.0) {
				ret = BLEProximity.Near;
			}
			else {
				ret = BLEProximity.Far;
			}
			return ret;
		}

		public override string ToString() {
			return string.Format("\nBeacon :\n\tUuid : {0}\n\tMajor : {1}\n\tMinor : {2}", Uuid, Major, Minor);
		}
	}
}
