/*
 * Scans for Bluetooth LE advertisements and raises BeaconScanned only for records whose UUID,
 * major and minor match the values given to StartScanning. Each scan record becomes a lowercase
 * hex string, and fields are cut out at caller-supplied offsets counted in hex characters, two per
 * byte. The manager and adapter are fetched from the system service on each call rather than kept.
 * StartScanning stops any earlier scan before starting a new one.
 */
using System;
using System.Globalization;
using Android.Bluetooth;
using Android.Content;
using Android.Runtime;
using System.Text;
using Mirivan.Mobile.eCommunity;

namespace Mirivan.Mobile.Toolkit
{
	public class BLEScanner : IBLEScanner
	{
		private Context _context;
		private BluetoothManager _bluetoothManager;
		private BluetoothAdapter _bluetoothAdapter;
		private BluetoothAdapter.ILeScanCallback _leScanCallback;
		private string _uuid;
		private int _major;
		private int _minor;
		private int _uuidIndex;
		private int _majorIndex;
		private int _minorIndex;
		private int _txPower;
		private bool _isScanning;

		public event BeaconScannedHandler BeaconScanned;
		public BLEScanner(Context context)
		{
			_context = context;
			// If the callback cannot be created, _leScanCallback stays null. BluetoothIsEnabled
			// then reports false, so scanning never starts.
			try
			{
				_leScanCallback = new LeScanCallback(OnLeScan);
			}
			catch (Exception ex)
			{
				return;
			}
		}

		public void StartScanning(string uuid, int major, int minor, int txPower, int uuidIndex, int majorIndex, int minorIndex)
		{
			if (BluetoothIsEnabled())
			{
				_uuid = uuid;
				_major = major;
				_minor = minor;
				_txPower = txPower;
				_uuidIndex = uuidIndex;
				_majorIndex = majorIndex;
				_minorIndex = minorIndex;
				StopScanning();
				_isScanning = true;
				_bluetoothManager = (BluetoothManager)_context.GetSystemService(Context.BluetoothService);
				_bluetoothAdapter = _bluetoothManager.Adapter;
				if (_bluetoothAdapter != null && _leScanCallback != null)
				{
					_bluetoothAdapter.StartLeScan(_leScanCallback);
				}
			}
		}

		public void StopScanning()
		{
			if (BluetoothIsEnabled())
			{
				_isScanning = false;
				_bluetoothManager = (BluetoothManager)_context.GetSystemService(Context.BluetoothService);
				_bluetoothAdapter = _bluetoothManager.Adapter;
				if (_bluetoothAdapter != null && _leScanCallback != null)
				{
					_bluetoothAdapter.StopLeScan(_leScanCallback);
					_bluetoothAdapter = null;
					_bluetoothManager = null;
				}
			}
		}

		public bool BluetoothIsEnabled()
		{
			bool isEnabled = false;
			try
			{
				_bluetoothManager = (BluetoothManager)_context.GetSystemService(Context.BluetoothService);
				_bluetoothAdapter = _bluetoothManager.Adapter;
				// Bluetooth counts as enabled only if an adapter exists, the callback exists and
				// the adapter is on. Any exception reports false.
				isEnabled = (_bluetoothAdapter != null && _leScanCallback != null && _bluetoothAdapter.IsEnabled);
				_bluetoothAdapter = null;
				_bluetoothManager = null;
			}
			catch (Exception ex) { }
			return isEnabled;
		}

		public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
		{
			BeaconScannedArgs args = ArgsFromLeScan(device, rssi, scanRecord);
			// The string comparison is case-sensitive, so _uuid must be given as lowercase hex
			// without dashes to match.
			if (args.Uuid == _uuid && args.Major == _major && args.Minor == _minor)
			{
				var handler = BeaconScanned;
				if (handler != null)
					handler(args);
			}
		}

		private BeaconScannedArgs ArgsFromLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
		{
			BeaconScannedArgs args = new BeaconScannedArgs();
			string record = ByteArrayToString(scanRecord);
			try
			{
				// The UUID spans 32 hex characters (16 bytes), and major and minor span 4 each (2
				// bytes). For example, the substring 00c8 parses to 200.
				string uuid = record.Substring(_uuidIndex, 32);                      //extracting UUID
				string majorString = record.Substring(_majorIndex, 4);               //extracting MAJOR
				string minorString = record.Substring(_minorIndex, 4);               //extracting MINOR

				int major = Int32.Parse(majorString, NumberStyles.HexNumber);  //converting MAJOR from HEX String to Int32
				int minor = Int32.Parse(minorString, NumberStyles.HexNumber);  //converting MINOR from HEX String to Int32

				args.Uuid = uuid;
				args.Major = major;
				args.Minor = minor;
				args.TxPower = _txPower;
				args.Rssi = rssi;
			}
			catch (Exception ex)
			{
				// A record too short for the offsets, or with bad hex, leaves args unfilled.
				CVLog.Debug("Failed to scan");
			}
			return args;
		}

		private string ByteArrayToString(byte[] ba)
		{
			StringBuilder hex = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba)
				hex.AppendFormat("{0:x2}", b);
			return hex.ToString();
		}

		public void EnableBluetooth()
		{
			_bluetoothManager = (BluetoothManager)_context.GetSystemService(Context.BluetoothService);
			_bluetoothAdapter = _bluetoothManager.Adapter;
			// Bluetooth is not switched on directly. The system Bluetooth settings screen opens in
			// a new task for the user.
			if (_bluetoothAdapter != null && !_bluetoothAdapter.IsEnabled)
			{
				Intent intent = new Intent();
				intent.SetAction(global::Android.Provider.Settings.ActionBluetoothSettings);
				intent.SetFlags(ActivityFlags.NewTask);
				_context.StartActivity(intent);
			}
		}

		/// <summary>
		/// Java-side wrapper that lets Android call a .NET delegate as the LE scan callback.
		/// </summary>
		public class LeScanCallback : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
		{
			private Action<BluetoothDevice, int, byte[]> _onLeScan;
			public LeScanCallback(Action<BluetoothDevice, int, byte[]> onLeScan)
			{
				_onLeScan = onLeScan;
			}

			public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
			{
				_onLeScan(device, rssi, scanRecord);
			}
		}
	}
}
