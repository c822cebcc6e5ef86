// Stand-in for Android.Preferences.Preference (Android host): one entry of a settings screen: key, title,
// summary, enabled; a tap (PerformClick, the device's tap on its row) raises PreferenceClick.
using System;
using Android.Content;

namespace Android.Preferences
{
	public class Preference : Java.Lang.Object
	{
		public class PreferenceClickEventArgs : EventArgs
		{
			public PreferenceClickEventArgs (bool handled, Preference preference)
			{
				Handled = handled;
				Preference = preference;
			}

			public bool Handled { get; set; }
			public Preference Preference { get; private set; }
		}

		public class PreferenceChangeEventArgs : EventArgs
		{
			public PreferenceChangeEventArgs (bool handled, Preference preference, Java.Lang.Object newValue)
			{
				Handled = handled;
				Preference = preference;
				NewValue = newValue;
			}

			// Whether the new value is taken.
			public bool Handled { get; set; }
			public Preference Preference { get; private set; }
			public Java.Lang.Object NewValue { get; private set; }
		}

		string _title, _summary;
		bool _enabled = true;

		public Preference (Context context)
		{
			Context = context;
		}

		public Context Context { get; private set; }
		public string Key { get; set; }

		public string Title {
			get { return _title; }
			set { _title = value; Changed (); }
		}

		public string Summary {
			get { return _summary; }
			set { _summary = value; Changed (); }
		}

		public bool Enabled {
			get { return _enabled; }
			set { _enabled = value; Changed (); }
		}

		public event EventHandler<PreferenceClickEventArgs> PreferenceClick;
		public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

		// Told when the title, summary, value or children change (the screen showing it refreshes).
		internal event Action ChangedInternal;

		internal void Changed ()
		{
			var handler = ChangedInternal;
			if (handler != null)
				handler ();
		}

		// A tap on its row: ignored when disabled.
		public virtual bool PerformClick ()
		{
			if (!Enabled)
				return false;
			var handler = PreferenceClick;
			if (handler == null)
				return OnClick ();
			var args = new PreferenceClickEventArgs (true, this);
			handler (this, args);
			return args.Handled || OnClick ();
		}

		protected virtual bool OnClick ()
		{
			return false;
		}

		// Asks the PreferenceChange handlers whether to take a new value (yes when there are none).
		protected bool CallChangeListener (Java.Lang.Object newValue)
		{
			var handler = PreferenceChange;
			if (handler == null)
				return true;
			var args = new PreferenceChangeEventArgs (true, this, newValue);
			handler (this, args);
			return args.Handled;
		}
	}
}
