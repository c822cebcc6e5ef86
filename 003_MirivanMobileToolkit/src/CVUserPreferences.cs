/*
 * Stores and reads typed values by key in the app's default shared preferences, through one shared
 * instance whose Context must be set before any call. Each setter opens an editor, writes one
 * value and commits it. Each getter returns the given default when the key is absent.
 */
using Android.Content;
using Android.Preferences;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Typed values stored by key in the default shared preferences of Context, so they outlive the app.
	/// </summary>
	public class CVUserPreferences
	{
		static readonly CVUserPreferences _instance = new CVUserPreferences ();

		public static CVUserPreferences Instance {
			get { return _instance; }
		}

		public Context Context { get; set; }

		ISharedPreferences Preferences {
			// The preferences are looked up again on each access, so a later change of Context
			// takes effect at once.
			get { return PreferenceManager.GetDefaultSharedPreferences (Context); }
		}

		public void SetValueForKey (string key, string value)
		{
			// Commit writes to storage before it returns, unlike Apply.
			Preferences.Edit ().PutString (key, value).Commit ();
		}

		public void SetValueForKey (string key, int value)
		{
			Preferences.Edit ().PutInt (key, value).Commit ();
		}

		public void SetValueForKey (string key, long value)
		{
			Preferences.Edit ().PutLong (key, value).Commit ();
		}

		public void SetValueForKey (string key, bool value)
		{
			Preferences.Edit ().PutBoolean (key, value).Commit ();
		}

		public string GetStringForKey (string key, string defaultValue = null)
		{
			return Preferences.GetString (key, defaultValue);
		}

		public int GetIntForKey (string key, int defaultValue = 0)
		{
			// A key stored under another type makes the getter throw rather than return the
			// default.
			return Preferences.GetInt (key, defaultValue);
		}

		public long GetLongForKey (string key, long defaultValue = 0)
		{
			return Preferences.GetLong (key, defaultValue);
		}

		public bool GetBoolForKey (string key, bool defaultValue = false)
		{
			return Preferences.GetBoolean (key, defaultValue);
		}
	}
}
