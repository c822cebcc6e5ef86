// Stand-in for Android.Preferences.PreferenceFragment (Android host): a settings screen built from an XML
// resource (Resources/xml/<name>.xml: PreferenceScreen, PreferenceCategory, Preference, ListPreference with
// android:key / android:title / android:summary / android:enabled). Its view is a ListView (android:id/list) with a row per
// preference (categories included: a title and a summary TextView), refreshed when one changes; tapping a row
// (the device's tap on the list) taps the preference.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
	/// <summary>
	/// Builds the preference tree itself from the XML file and lists it as plain rows of a title
	/// and a summary, created anew for each call, rather than each preference's own view as on
	/// Android.
	/// </summary>
	public class PreferenceFragment : Fragment
	{
		Rows _rows;

		public PreferenceScreen PreferenceScreen { get; private set; }

		public void AddPreferencesFromResource (int preferencesResId)
		{
			Assembly assembly = null;
			var name = ResourceTable.GetName ("xml", preferencesResId);
			using (var stream = name == null ? null : ResourceTable.Open ("xml", name + ".xml", out assembly)) {
				if (stream == null)
					throw new Android.Content.Res.Resources.NotFoundException ("Resource ID #0x" + preferencesResId.ToString ("x"));
				var root = (PreferenceGroup)Inflate (XDocument.Load (stream).Root, assembly);
				if (PreferenceScreen == null) {
					PreferenceScreen = root as PreferenceScreen ?? new PreferenceScreen (Activity);
					PreferenceScreen.ChangedInternal += Refresh;
					if (root == PreferenceScreen)
						return;
				}
				for (var i = 0; i < root.PreferenceCount; i++)
					PreferenceScreen.AddPreference (root.GetPreference (i));
			}
		}

		Preference Inflate (XElement element, Assembly assembly)
		{
			Preference preference;
			switch (element.Name.LocalName) {
			case "PreferenceScreen": preference = new PreferenceScreen (Activity); break;
			case "PreferenceCategory": preference = new PreferenceCategory (Activity); break;
			case "ListPreference": preference = new ListPreference (Activity); break;
			// Any other element name, such as CheckBoxPreference or a custom class, becomes a
			// plain Preference here, whereas Android creates the named class.
			default: preference = new Preference (Activity); break;
			}
			var attributes = new XmlAttributeSet (element, assembly);
			preference.Key = attributes.Get ("key");
			preference.Title = attributes.GetText ("title");
			preference.Summary = attributes.GetText ("summary");
			preference.Enabled = attributes.Get ("enabled") != "false";
			var list = preference as ListPreference;
			if (list != null && list.Key != null)
				list.Value = PreferenceManager.GetDefaultSharedPreferences (Activity).GetString (list.Key, null);
			var group = preference as PreferenceGroup;
			if (group != null)
				foreach (var child in element.Elements ())
					group.AddPreference (Inflate (child, assembly));
			return preference;
		}

		public Preference FindPreference (string key)
		{
			return PreferenceScreen == null ? null : PreferenceScreen.FindPreference (key);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView (Activity) { Id = Android.Resource.Id.List };
			_rows = new Rows (this);
			list.Adapter = _rows;
			list.ItemClick += (sender, e) => _rows.Preferences [e.Position].PerformClick ();
			return list;
		}

		void Refresh ()
		{
			if (_rows != null)
				_rows.NotifyDataSetChanged ();
		}

		class Rows : BaseAdapter
		{
			readonly PreferenceFragment _fragment;

			public Rows (PreferenceFragment fragment)
			{
				_fragment = fragment;
			}

			public List<Preference> Preferences {
				get {
					var all = new List<Preference> ();
					if (_fragment.PreferenceScreen != null)
						Flatten (_fragment.PreferenceScreen, all);
					return all;
				}
			}

			static void Flatten (PreferenceGroup group, List<Preference> all)
			{
				for (var i = 0; i < group.PreferenceCount; i++) {
					var preference = group.GetPreference (i);
					all.Add (preference);
					// Every nested group is flattened into the same list, nested PreferenceScreens
					// included, whereas Android shows a nested screen as a single row that opens
					// its own screen.
					if (preference is PreferenceGroup)
						Flatten ((PreferenceGroup)preference, all);
				}
			}

			public override int Count {
				get { return Preferences.Count; }
			}

			public override Java.Lang.Object GetItem (int position)
			{
				return Preferences [position];
			}

			public override long GetItemId (int position)
			{
				return position;
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				var preference = Preferences [position];
				var row = new LinearLayout (parent.Context) { Orientation = Orientation.Vertical, Enabled = preference.Enabled };
				row.AddView (new TextView (parent.Context) { Text = preference.Title });
				row.AddView (new TextView (parent.Context) { Text = preference.Summary, Visibility = preference.Summary == null ? ViewStates.Gone : ViewStates.Visible });
				return row;
			}
		}
	}
}
