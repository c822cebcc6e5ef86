// Stand-in for Android.Nfc.Tag (Android host): an NFC tag the device read, with its NDEF message (if any).
using Android.OS;

namespace Android.Nfc
{
	public sealed class Tag : Java.Lang.Object, IParcelable
	{
		public Tag (NdefMessage ndefMessage)
		{
			NdefMessage = ndefMessage;
		}

		internal NdefMessage NdefMessage { get; private set; }
	}
}
