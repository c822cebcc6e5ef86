// Stand-in for Android.OS.Bundle (Android host): keyed values (saved state, intent extras, fragment arguments).
// Like Android, reading a key stored with another type gives the default.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
	/// <summary>
	/// Keeps each value in a dictionary of .NET objects; the untyped Get gives bools, longs and
	/// floats back as Java strings (true becomes "true", 2.5f becomes "2.5"), unlike Android, which
	/// gives a Java Boolean, Long or Float.
	/// </summary>
	public class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		public Bundle ()
		{
		}

		public Bundle (Bundle b)
		{
			foreach (var value in b._values)
				_values [value.Key] = value.Value;
		}

		public bool ContainsKey (string key)
		{
			return _values.ContainsKey (key);
		}

		public ICollection<string> KeySet ()
		{
			return _values.Keys.ToList ();
		}

		public Java.Lang.Object Get (string key)
		{
			object value;
			if (!_values.TryGetValue (key, out value) || value == null)
				return null;
			if (value is Java.Lang.Object)
				return (Java.Lang.Object)value;
			if (value is string)
				return (string)value;
			if (value is int)
				return (int)value;
			return new Java.Lang.String (value is bool ? value.ToString ().ToLowerInvariant () : System.Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture));
		}

		T Get<T> (string key, T defaultValue)
		{
			object value;
			return _values.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
		}

		internal void Put (string key, object value)
		{
			_values [key] = value;
		}

		public void PutString (string key, string value) { Put (key, value); }
		public string GetString (string key) { return Get<string> (key, null); }
		public string GetString (string key, string defaultValue) { return Get (key, defaultValue); }
		public void PutBoolean (string key, bool value) { Put (key, value); }
		public bool GetBoolean (string key) { return Get (key, false); }
		public bool GetBoolean (string key, bool defaultValue) { return Get (key, defaultValue); }
		public void PutInt (string key, int value) { Put (key, value); }
		public int GetInt (string key) { return Get (key, 0); }
		public int GetInt (string key, int defaultValue) { return Get (key, defaultValue); }
		public void PutLong (string key, long value) { Put (key, value); }
		public long GetLong (string key) { return Get (key, 0L); }
		public long GetLong (string key, long defaultValue) { return Get (key, defaultValue); }
		public void PutFloat (string key, float value) { Put (key, value); }
		public float GetFloat (string key) { return Get (key, 0f); }
		public float GetFloat (string key, float defaultValue) { return Get (key, defaultValue); }
		public void PutStringArray (string key, string[] value) { Put (key, value); }
		public string[] GetStringArray (string key) { return Get<string[]> (key, null); }
		public void PutParcelable (string key, IParcelable value) { Put (key, value); }
		public IParcelable GetParcelable (string key) { return Get<IParcelable> (key, null); }
	}
}
