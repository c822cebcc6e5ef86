// Stand-in for Android.Preferences.ListPreference (Android host): a preference choosing one of its entries. A tap
// shows a dialog listing the entries (the device picks one with the dialog's ClickItem); the chosen entry's value
// goes to PreferenceChange and, when taken, becomes Value, kept in the default shared preferences under the key.
using Android.App;
using Android.Content;

namespace Android.Preferences
{
	public class ListPreference : Preference
	{
		string _value;

		public ListPreference (Context context) : base (context)
		{
		}

		public string[] Entries { get; private set; }
		public string[] EntryValues { get; private set; }

		public void SetEntries (string[] entries)
		{
			Entries = entries;
		}

		public void SetEntryValues (string[] entryValues)
		{
			EntryValues = entryValues;
		}

		public string Value {
			get { return _value; }
			set {
				_value = value;
				if (Key != null)
					PreferenceManager.GetDefaultSharedPreferences (Context).Edit ().PutString (Key, value).Commit ();
				Changed ();
			}
		}

		protected override bool OnClick ()
		{
			var entries = Entries ?? new string[0];
			var dialog = new AlertDialog (Context);
			dialog.SetTitle (Title);
			dialog.SetItems (entries, EntryValues == null ? -1 : System.Array.IndexOf (EntryValues, _value), (sender, e) => {
				var value = EntryValues [e.Which];
				if (CallChangeListener (value))
					Value = value;
			});
			dialog.Show ();
			return true;
		}
	}
}
