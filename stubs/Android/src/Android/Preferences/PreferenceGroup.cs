// Stand-in for Android.Preferences.PreferenceGroup, PreferenceCategory and PreferenceScreen (Android host):
// preferences holding others in order.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Preferences
{
	/// <summary>
	/// Adds a preference again even when it is already a child, where Android keeps just one;
	/// RemovePreference also searches nested groups, where Android's looks only at direct children.
	/// </summary>
	public class PreferenceGroup : Preference
	{
		readonly List<Preference> _preferences = new List<Preference> ();

		public PreferenceGroup (Context context) : base (context)
		{
		}

		public int PreferenceCount {
			get { return _preferences.Count; }
		}

		public Preference GetPreference (int index)
		{
			return _preferences [index];
		}

		public bool AddPreference (Preference preference)
		{
			_preferences.Add (preference);
			preference.ChangedInternal += Changed;
			Changed ();
			return true;
		}

		public bool RemovePreference (Preference preference)
		{
			var found = _preferences.Remove (preference) || _preferences.OfType<PreferenceGroup> ().Any (g => g.RemovePreference (preference));
			if (found) {
				preference.ChangedInternal -= Changed;
				Changed ();
			}
			return found;
		}

		public Preference FindPreference (string key)
		{
			foreach (var preference in _preferences) {
				if (preference.Key == key)
					return preference;
				var group = preference as PreferenceGroup;
				var found = group == null ? null : group.FindPreference (key);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class PreferenceCategory : PreferenceGroup
	{
		public PreferenceCategory (Context context) : base (context)
		{
		}

		public override bool PerformClick ()
		{
			return false;
		}
	}

	public class PreferenceScreen : PreferenceGroup
	{
		public PreferenceScreen (Context context) : base (context)
		{
		}
	}
}
