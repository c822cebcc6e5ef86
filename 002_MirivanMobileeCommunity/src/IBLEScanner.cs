namespace Mirivan.Mobile.eCommunity
{
	/// <summary>
	/// Abstracts platform Bluetooth LE scanning so core code never touches Android Bluetooth types
	/// directly.
	/// </summary>
	public interface IBLEScanner
	{
		/// <summary>
		/// Triggered when a beacon is scanned.
		/// </summary>
		event BeaconScannedHandler BeaconScanned;

		/// <summary>
		/// Starts scanning the beacons UUID/Major/Minor
		/// </summary>
		/// <param name="uuid">The beacons UUID.</param>
		/// <param name="major">The beacons Major.</param>
		/// <param name="minor">The beacons Minor.</param>
		/// <param name="txPower">The beacons Power.</param>
		/// <param name="uuidIndex">The index of UUID data in the beacons raw information block.</param>
		/// <param name="majorIndex">The index of Major data in the beacons raw information block.</param>
		/// <param name="minorIndex">The index of Minor data in the beacons raw information block.</param>
		void StartScanning (string uuid, int major, int minor, int txPower, int uuidIndex, int majorIndex, int minorIndex);

		/// <summary>
		/// Stops the scanning.
		/// </summary>
		void StopScanning ();

		/// <summary>
		/// Determines whether bluetooth is enabled.
		/// </summary>
		/// <returns><c>true</c> if bluetooth is enabled; otherwise, <c>false</c>.</returns>
		bool BluetoothIsEnabled ();

		/// <summary>
		/// Enables bluetooth.
		/// </summary>
		void EnableBluetooth ();
	}
}
