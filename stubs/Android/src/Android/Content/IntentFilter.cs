// Stand-in for Android.Content.IntentFilter (Android host): the actions, categories, data schemes/hosts and MIME
// types an activity or receiver answers; Matches tells whether an intent fits (as Android resolves intents).
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> _actions = new List<string> ();
		readonly List<string> _categories = new List<string> ();
		readonly List<string> _schemes = new List<string> ();
		readonly List<string> _hosts = new List<string> ();
		readonly List<string> _types = new List<string> ();

		public IntentFilter (string action)
		{
			_actions.Add (action);
		}

		internal IntentFilter (App.IntentFilterAttribute attribute)
		{
			_actions.AddRange (attribute.Actions);
			// The build writes the app's package for @PACKAGE_NAME@ in the manifest.
			if (attribute.Categories != null)
				_categories.AddRange (attribute.Categories.Select (c => c.Replace ("@PACKAGE_NAME@", ContextHost.Current.PackageName)));
			if (attribute.DataScheme != null)
				_schemes.Add (attribute.DataScheme);
			if (attribute.DataHost != null)
				_hosts.Add (attribute.DataHost.StartsWith ("@string/") ? Runtime.ResourceTable.GetString (attribute.DataHost.Substring (8)) : attribute.DataHost);
		}

		// Like Android, a type without a slash is malformed.
		public void AddDataType (string type)
		{
			if (type == null || !type.Contains ("/"))
				throw new MalformedMimeTypeException (type);
			_types.Add (type);
		}

		public bool Matches (Intent intent)
		{
			if (!_actions.Contains (intent.Action))
				return false;
			if (intent.Categories != null && intent.Categories.Any (c => !_categories.Contains (c)))
				return false;
			var uri = intent.Data == null ? null : new System.Uri (intent.Data.ToString (), System.UriKind.RelativeOrAbsolute);
			if (_schemes.Count > 0 && (uri == null || !uri.IsAbsoluteUri || !_schemes.Contains (uri.Scheme)))
				return false;
			if (_hosts.Count > 0 && (uri == null || !_hosts.Contains (uri.Host)))
				return false;
			if (_types.Count == 0)
				return intent.Type == null;
			return intent.Type != null && _types.Any (t => t == "*/*" || t == intent.Type || (t.EndsWith ("/*") && intent.Type.StartsWith (t.Substring (0, t.Length - 1))));
		}

		public class MalformedMimeTypeException : System.Exception
		{
			public MalformedMimeTypeException (string type) : base (type)
			{
			}
		}
	}
}
