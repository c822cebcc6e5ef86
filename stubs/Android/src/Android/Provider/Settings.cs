// Stand-in for Android.Provider.Settings (Android host): the system settings screens and the secure settings
// (kept by the device's ContentResolver; android_id is made from the device's folder and package).
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";

		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString (ContentResolver resolver, string name)
			{
				string value;
				lock (resolver.SecureSettings)
					return resolver.SecureSettings.TryGetValue (name, out value) ? value : null;
			}
		}
	}
}
