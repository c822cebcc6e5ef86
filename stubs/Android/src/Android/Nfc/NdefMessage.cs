// Stand-in for Android.Nfc.NdefMessage and NdefRecord (Android host): the records an NFC tag holds.
using System.Text;

namespace Android.Nfc
{
	public sealed class NdefMessage : Java.Lang.Object
	{
		readonly NdefRecord[] _records;

		/// <summary>
		/// Accepts an empty array here; Android throws, since a message needs at least one record.
		/// </summary>
		public NdefMessage (NdefRecord[] records)
		{
			_records = records;
		}

		public NdefRecord[] GetRecords ()
		{
			return (NdefRecord[])_records.Clone ();
		}
	}

	public sealed class NdefRecord : Java.Lang.Object
	{
		readonly byte[] _payload;

		NdefRecord (string type, byte[] payload)
		{
			MimeType = type;
			_payload = payload;
		}

		public string MimeType { get; private set; }

		public static NdefRecord CreateMime (string mimeType, byte[] mimeData)
		{
			return new NdefRecord (mimeType, mimeData);
		}

		public byte[] GetPayload ()
		{
			return (byte[])_payload.Clone ();
		}
	}
}
