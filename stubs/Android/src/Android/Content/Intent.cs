// Stand-in for Android.Content.Intent (Android host): a request to start an activity or reach a receiver:
// action, data URI and MIME type, categories, flags, package, the target activity class, and extras in a Bundle.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionInsert = "android.intent.action.INSERT";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

		Bundle _extras;
		readonly List<string> _categories = new List<string> ();

		public Intent ()
		{
		}

		public Intent (string action)
		{
			Action = action;
		}

		public Intent (string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent (Context packageContext, Type type)
		{
			// This constructor sets Package to the context's package as well as keeping the class,
			// while Android's sets only the component and leaves the package null; a null context
			// gives a null package here, where Android throws.
			Package = packageContext == null ? null : packageContext.PackageName;
			ComponentType = type;
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public string Package { get; set; }

		// The activity (or receiver) class the intent names, for the device to start.
		public Type ComponentType { get; set; }

		public ICollection<string> Categories {
			get { return _categories.Count == 0 ? null : _categories; }
		}

		public string DataString {
			get { return Data == null ? null : Data.ToString (); }
		}

		public string Scheme {
			get { return Data == null ? null : Data.Scheme; }
		}

		public Bundle Extras {
			get { return _extras == null ? null : new Bundle (_extras); }
		}

		public Intent SetAction (string action)
		{
			Action = action;
			return this;
		}

		public Intent SetData (Android.Net.Uri data)
		{
			Data = data;
			Type = null;
			return this;
		}

		public Intent SetType (string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		public Intent SetDataAndType (Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent SetPackage (string packageName)
		{
			Package = packageName;
			return this;
		}

		public Intent SetFlags (ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddFlags (ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent AddCategory (string category)
		{
			if (!_categories.Contains (category))
				_categories.Add (category);
			return this;
		}

		public static Intent CreateChooser (Intent target, string title)
		{
			var chooser = new Intent (ActionChooser);
			chooser.PutExtra (ExtraIntent, target);
			chooser.PutExtra (ExtraTitle, title);
			return chooser;
		}

		Intent Put (string name, object value)
		{
			(_extras ?? (_extras = new Bundle ())).Put (name, value);
			return this;
		}

		public Intent PutExtra (string name, string value) { return Put (name, value); }
		public Intent PutExtra (string name, bool value) { return Put (name, value); }
		public Intent PutExtra (string name, int value) { return Put (name, value); }
		public Intent PutExtra (string name, long value) { return Put (name, value); }
		public Intent PutExtra (string name, IParcelable value) { return Put (name, value); }

		public bool HasExtra (string name)
		{
			return _extras != null && _extras.ContainsKey (name);
		}

		public string GetStringExtra (string name)
		{
			return _extras == null ? null : _extras.GetString (name);
		}

		public bool GetBooleanExtra (string name, bool defaultValue)
		{
			return _extras == null ? defaultValue : _extras.GetBoolean (name, defaultValue);
		}

		public long GetLongExtra (string name, long defaultValue)
		{
			return _extras == null ? defaultValue : _extras.GetLong (name, defaultValue);
		}

		public Java.Lang.Object GetParcelableExtra (string name)
		{
			return _extras == null ? null : _extras.GetParcelable (name) as Java.Lang.Object;
		}

		public override string ToString ()
		{
			// Android's text also lists categories, flags and a mark for extras, and gives the
			// component as package and class; this one shows only the action, data, type and the
			// class's full name.
			return "Intent { " + (Action == null ? "" : "act=" + Action + " ") + (Data == null ? "" : "dat=" + Data + " ")
				+ (Type == null ? "" : "typ=" + Type + " ") + (ComponentType == null ? "" : "cmp=" + ComponentType.FullName + " ") + "}";
		}
	}
}
