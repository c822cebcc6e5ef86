// Stand-in for Android.Content.ISharedPreferencesEditor (Android host): changes to shared preferences,
// applied together by Commit.
namespace Android.Content
{
	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		bool Commit ();
	}
}
