// Stand-in for the Android host's shared preferences file: typed values kept in memory and written, on
// each commit, to <data>/shared_prefs/<name>.xml in Android's format, from where a restarted app reads them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
	internal class SharedPreferencesImpl : ISharedPreferences
	{
		readonly string _path;
		readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		public SharedPreferencesImpl (string path)
		{
			_path = path;
			if (!File.Exists (path))
				return;
			foreach (var e in XDocument.Load (path).Root.Elements ()) {
				var name = (string)e.Attribute ("name");
				var value = (string)e.Attribute ("value");
				switch (e.Name.LocalName) {
				case "string": _values [name] = e.Value; break;
				case "int": _values [name] = int.Parse (value); break;
				case "long": _values [name] = long.Parse (value); break;
				case "boolean": _values [name] = bool.Parse (value); break;
				}
			}
		}

		// Like Android, reading a key with another type than it was stored with throws (InvalidCastException).
		T Get<T> (string key, T defValue)
		{
			lock (_values) {
				object value;
				return _values.TryGetValue (key, out value) ? (T)value : defValue;
			}
		}

		public string GetString (string key, string defValue) { return Get (key, defValue); }
		public int GetInt (string key, int defValue) { return Get (key, defValue); }
		public long GetLong (string key, long defValue) { return Get (key, defValue); }
		public bool GetBoolean (string key, bool defValue) { return Get (key, defValue); }

		public ISharedPreferencesEditor Edit ()
		{
			return new Editor (this);
		}

		void Commit (Dictionary<string, object> changes)
		{
			lock (_values) {
				foreach (var change in changes) {
					if (change.Value == null)
						_values.Remove (change.Key);
					else
						_values [change.Key] = change.Value;
				}
				Directory.CreateDirectory (Path.GetDirectoryName (_path));
				new XDocument (new XElement ("map", _values.Select (v => v.Value is string
					? new XElement ("string", new XAttribute ("name", v.Key), v.Value)
					: new XElement (v.Value is int ? "int" : v.Value is long ? "long" : "boolean",
						new XAttribute ("name", v.Key), new XAttribute ("value", v.Value))))).Save (_path);
			}
		}

		class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferencesImpl _preferences;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object> ();

			public Editor (SharedPreferencesImpl preferences)
			{
				_preferences = preferences;
			}

			ISharedPreferencesEditor Put (string key, object value)
			{
				_changes [key] = value;
				return this;
			}

			public ISharedPreferencesEditor PutString (string key, string value) { return Put (key, value); }
			public ISharedPreferencesEditor PutInt (string key, int value) { return Put (key, value); }
			public ISharedPreferencesEditor PutLong (string key, long value) { return Put (key, value); }
			public ISharedPreferencesEditor PutBoolean (string key, bool value) { return Put (key, value); }

			/// <summary>
			/// Always true: a failed save throws here, where Android's commit returns false. The
			/// changes also stay in the editor, so a later Commit applies them again, while Android
			/// empties them at each commit.
			/// </summary>
			public bool Commit ()
			{
				_preferences.Commit (_changes);
				return true;
			}
		}
	}
}
