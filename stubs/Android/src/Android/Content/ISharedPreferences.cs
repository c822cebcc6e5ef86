// Stand-in for Android.Content.ISharedPreferences (Android host): the app's typed key/value store.
namespace Android.Content
{
	public interface ISharedPreferences
	{
		string GetString (string key, string defValue);
		int GetInt (string key, int defValue);
		long GetLong (string key, long defValue);
		bool GetBoolean (string key, bool defValue);
		ISharedPreferencesEditor Edit ();
	}
}
