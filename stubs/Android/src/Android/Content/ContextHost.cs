// Stand-in hook of the Android host (no Android type of this name): what the device gives every Context of
// the running app: package name, data folder (shared_prefs/), external files folder, assets, resources,
// and where StartActivity lands. The device sets Current before it creates the app (and may override
// StartActivity); without a device (plain unit tests) Current is a phone-sized host in a temporary folder.
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
	public class ContextHost
	{
		readonly Dictionary<string, ISharedPreferences> _preferences = new Dictionary<string, ISharedPreferences> ();

		public ContextHost (string root, string packageName = "com.example.app")
		{
			PackageName = packageName;
			DataDir = Path.Combine (root, "data");
			ExternalFilesDir = Path.Combine (root, "external");
			Assets = new AssetManager (Path.Combine (root, "assets"));
			Resources = new Resources (new DisplayMetrics {
				WidthPixels = 1080, HeightPixels = 1920, Xdpi = 420, Ydpi = 420, Density = 2.625f
			});
			StartedActivities = new List<Intent> ();
		}

		public string PackageName { get; set; }
		public string DataDir { get; set; }
		public string ExternalFilesDir { get; set; }
		public AssetManager Assets { get; set; }
		public Resources Resources { get; set; }
		public List<Intent> StartedActivities { get; private set; }

		public virtual void StartActivity (Context from, Intent intent)
		{
			lock (StartedActivities)
				StartedActivities.Add (intent);
		}

		public ISharedPreferences GetSharedPreferences (string name)
		{
			lock (_preferences) {
				ISharedPreferences preferences;
				if (!_preferences.TryGetValue (name, out preferences))
					_preferences [name] = preferences = new SharedPreferencesImpl (Path.Combine (DataDir, "shared_prefs", name + ".xml"));
				return preferences;
			}
		}

		static ContextHost _current;
		public static ContextHost Current {
			get { return _current ?? (_current = new ContextHost (Directory.CreateTempSubdirectory ("android-").FullName)); }
			set { _current = value; }
		}
	}
}
