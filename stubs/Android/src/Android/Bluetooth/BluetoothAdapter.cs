// Stand-in for Android.Bluetooth.BluetoothAdapter (Android host): the device's Bluetooth radio, on. It keeps
// the running LE scans; the device feeds a beacon it "hears" with DeliverLeScan (an advertising device, its
// signal strength and its raw scan record), which reaches every running scan's callback on the calling thread,
// as Android calls them on a binder thread.
using System.Collections.Generic;

namespace Android.Bluetooth
{
	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public interface ILeScanCallback
		{
			void OnLeScan (BluetoothDevice device, int rssi, byte[] scanRecord);
		}

		readonly List<ILeScanCallback> _scans = new List<ILeScanCallback> ();

		BluetoothAdapter ()
		{
		}

		public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter ();

		public bool IsEnabled {
			get { return true; }
		}

		public bool StartLeScan (ILeScanCallback callback)
		{
			lock (_scans)
				if (!_scans.Contains (callback))
					_scans.Add (callback);
			return true;
		}

		public void StopLeScan (ILeScanCallback callback)
		{
			lock (_scans)
				_scans.Remove (callback);
		}

		public void DeliverLeScan (BluetoothDevice device, int rssi, byte[] scanRecord)
		{
			ILeScanCallback[] scans;
			lock (_scans)
				scans = _scans.ToArray ();
			foreach (var scan in scans)
				scan.OnLeScan (device, rssi, scanRecord);
		}
	}
}
