/*
 * Holds a timed chrono game with five research targets, each carrying a name, a QR code and a
 * packed BLE string that ComputeBLEValues unpacks into the numeric beacon properties.
 */
using System;

namespace Mirivan.Mobile.eCommunity
{
	public class ActionChronoGameData
	{
		public int Time { get; set; }
		public ChronoGameResearch ChronoGame1 { get; set; }
		public ChronoGameResearch ChronoGame2 { get; set; }
		public ChronoGameResearch ChronoGame3 { get; set; }
		public ChronoGameResearch ChronoGame4 { get; set; }
		public ChronoGameResearch ChronoGame5 { get; set; }

		public ActionChronoGameData ()
		{
		}
	}


	public class ChronoGameResearch
	{
		public string Name { get; set; }
		public string QRCode { get; set; }
		public string BLE { get; set; }

		public void ComputeBLEValues()
		{
			// Any parse or index failure is swallowed, so fields assigned before the failing one
			// keep their new values and later ones keep their previous values.
			try
			{
				// Seven ';'-separated fields in fixed order: UUID start index, UUID, major start
				// index, major, minor start index, minor, TX power. Example: "2;abc;18;5;20;7;-59"
				// gives BleMajor 5 and BleTxPower -59.
				string[] elements = BLE.Split(';');
				this.BleUuidStartIndex = int.Parse(elements[0]);
				this.BleUuid = elements[1];
				this.BleMajorStartIndex = int.Parse(elements[2]);
				this.BleMajor = int.Parse(elements[3]);
				this.BleMinorStartIndex = int.Parse(elements[4]);
				this.BleMinor = int.Parse(elements[5]);
				this.BleTxPower = int.Parse(elements[6]);
			}
			catch(Exception)
			{
			}
		}

		public int BleUuidStartIndex { get; set; }
		public int BleMajorStartIndex { get; set; }
		public int BleMinorStartIndex { get; set; }

		public int BleTxPower { get; set; }

		public string BleUuid { get; set; }
		public int BleMajor { get; set; }
		public int BleMinor { get; set; }
	}
}
