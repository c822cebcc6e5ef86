// Stand-in for Android.Gms.Gcm.GoogleCloudMessaging (Google Play Services GCM): registers the app for push
// messages. The registration id is computed from the sender ids, the app's package and the device's
// Android id, so one device gets the same id again and another device another id.
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Provider;

namespace Android.Gms.Gcm
{
	public class GoogleCloudMessaging : Java.Lang.Object
	{
		readonly Context _context;

		GoogleCloudMessaging (Context context)
		{
			_context = context;
		}

		public static GoogleCloudMessaging GetInstance (Context context)
		{
			return new GoogleCloudMessaging (context);
		}

		public string Register (params string[] senderIds)
		{
			if (senderIds == null || senderIds.Length == 0)
				throw new ArgumentException ("No sender id");
			var device = Settings.Secure.GetString (_context.ContentResolver, Settings.Secure.AndroidId);
			var key = string.Join (",", senderIds) + "/" + _context.PackageName + "/" + device;
			var hash = SHA256.HashData (Encoding.UTF8.GetBytes (key));
			return "APA91b" + Convert.ToBase64String (hash).TrimEnd ('=').Replace ('+', '-').Replace ('/', '_');
		}

		public void Unregister ()
		{
		}
	}
}
