// Stand-in for Android.Bluetooth.BluetoothDevice (Android host): a remote Bluetooth device, by address.
namespace Android.Bluetooth
{
	public sealed class BluetoothDevice : Java.Lang.Object
	{
		public BluetoothDevice (string address)
		{
			Address = address;
		}

		public string Address { get; private set; }
	}
}
