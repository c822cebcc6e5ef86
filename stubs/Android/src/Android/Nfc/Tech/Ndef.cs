// Stand-in for Android.Nfc.Tech.Ndef (Android host): the NDEF side of a tag; none for a tag without a message.
namespace Android.Nfc.Tech
{
	public sealed class Ndef : Java.Lang.Object
	{
		Ndef (NdefMessage message)
		{
			CachedNdefMessage = message;
		}

		public NdefMessage CachedNdefMessage { get; private set; }

		public static Ndef Get (Tag tag)
		{
			return tag == null || tag.NdefMessage == null ? null : new Ndef (tag.NdefMessage);
		}
	}
}
