// Stand-in for Android.Bluetooth.BluetoothManager (Android host): the Bluetooth service, giving the adapter.
namespace Android.Bluetooth
{
	public sealed class BluetoothManager : Java.Lang.Object
	{
		public BluetoothAdapter Adapter {
			get { return BluetoothAdapter.DefaultAdapter; }
		}
	}
}
