// Stand-in for Android.Nfc.NfcAdapter (Android host): the device's NFC reader. The device feeds a tag it reads
// with DeliverTag: it goes, as an ActionNdefDiscovered intent carrying the tag (ExtraTag) and the URI of its
// first record, to the activity that enabled foreground dispatch (through its pending intent), or else to the
// activity the intent resolves to (ContextHost.StartActivity).
using Android.App;
using Android.Content;

namespace Android.Nfc
{
	public sealed class NfcAdapter : Java.Lang.Object
	{
		public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
		public const string ExtraTag = "android.nfc.extra.TAG";

		public interface ICreateNdefMessageCallback
		{
			NdefMessage CreateNdefMessage (NfcEvent e);
		}

		static readonly NfcAdapter _adapter = new NfcAdapter ();
		Activity _dispatchActivity;
		PendingIntent _dispatchIntent;

		NfcAdapter ()
		{
		}

		public static NfcAdapter GetDefaultAdapter (Context context)
		{
			return _adapter;
		}

		public static NfcAdapter DefaultAdapter {
			get { return _adapter; }
		}

		public ICreateNdefMessageCallback PushMessageCallback { get; private set; }

		public void SetNdefPushMessageCallback (ICreateNdefMessageCallback callback, Activity activity)
		{
			PushMessageCallback = callback;
		}

		public void EnableForegroundDispatch (Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
		{
			_dispatchActivity = activity;
			_dispatchIntent = intent;
		}

		public void DisableForegroundDispatch (Activity activity)
		{
			if (_dispatchActivity == activity) {
				_dispatchActivity = null;
				_dispatchIntent = null;
			}
		}

		public void DeliverTag (Tag tag)
		{
			var records = tag.NdefMessage == null ? new NdefRecord[0] : tag.NdefMessage.GetRecords ();
			var text = records.Length == 0 ? null : System.Text.Encoding.UTF8.GetString (records [0].GetPayload ());
			var intent = new Intent (ActionNdefDiscovered, text == null ? null : Android.Net.Uri.Parse (text));
			intent.PutExtra (ExtraTag, tag);
			var activity = _dispatchActivity;
			if (activity != null) {
				intent.ComponentType = _dispatchIntent.Intent.ComponentType;
				intent.Flags = _dispatchIntent.Intent.Flags;
				activity.Host.StartActivity (activity, intent);
			} else {
				ContextHost.Current.StartActivity (null, intent);
			}
		}
	}

	public sealed class NfcEvent : Java.Lang.Object
	{
	}
}
