// Stand-in hook of the Android host (no Android type of this name): the device as every Context of the running
// app sees it: package name, data folder (shared_prefs/), external files and cache folders, assets, resources, package
// manager, content resolver, the Application, the system services, the shown dialogs and toasts, and where
// started activities, results, finishes, services and broadcasts go. The device sets Current before it creates
// the app and overrides StartActivity / StartActivityForResult / Finish / FinishActivity with its back stack;
// without a device (plain unit tests) Current is a phone-sized host in a temporary folder. SendBroadcast delivers
// an intent to the app's [BroadcastReceiver] classes with an [IntentFilter] that matches it (action and
// categories, as Android), on the main thread when there is one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
	public class ContextHost
	{
		readonly Dictionary<string, ISharedPreferences> _preferences = new Dictionary<string, ISharedPreferences> ();
		readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object> ();

		public ContextHost (string root, string packageName = "com.example.app")
		{
			PackageName = packageName;
			DataDir = Path.Combine (root, "data");
			ExternalFilesDir = Path.Combine (root, "external", "files");
			ExternalCacheDir = Path.Combine (root, "external", "cache");
			Assets = new AssetManager (Path.Combine (root, "assets"));
			Resources = new Resources (new DisplayMetrics {
				WidthPixels = 1080, HeightPixels = 1920, Xdpi = 420, Ydpi = 420, Density = 2.625f
			});
			PackageManager = new PackageManager (this);
			ContentResolver = new ContentResolver ();
			ContentResolver.SecureSettings [Android.Provider.Settings.Secure.AndroidId] = ((uint)root.GetHashCode ()).ToString ("x8") + ((uint)packageName.GetHashCode ()).ToString ("x8");
			Dialogs = new List<Dialog> ();
			Toasts = new List<Toast> ();
		}

		public string PackageName { get; set; }
		public string DataDir { get; set; }
		public string ExternalFilesDir { get; set; }
		public string ExternalCacheDir { get; set; }
		public AssetManager Assets { get; set; }
		public Resources Resources { get; set; }
		public PackageManager PackageManager { get; private set; }
		public ContentResolver ContentResolver { get; private set; }
		public Application Application { get; set; }

		// The dialogs showing, newest last, and the toasts shown.
		public List<Dialog> Dialogs { get; private set; }
		public List<Toast> Toasts { get; private set; }

		public virtual void StartActivity (Context from, Intent intent)
		{
		}

		public virtual void StartActivityForResult (Activity from, Intent intent, int requestCode)
		{
			StartActivity (from, intent);
		}

		// An activity called Finish (its result is in ResultCode / ResultData).
		public virtual void Finish (Activity activity)
		{
		}

		// An activity called FinishActivity(requestCode) for the activity it started with that code.
		public virtual void FinishActivity (Activity from, int requestCode)
		{
		}

		public virtual void StartService (Context from, Intent service)
		{
		}

		public void SendBroadcast (Intent intent)
		{
			var context = (Context)Application ?? new Context ();
			foreach (var type in ResourceTable.Assemblies.SelectMany (ResourceTable.Types).Where (t => typeof (BroadcastReceiver).IsAssignableFrom (t) && !t.IsAbstract
				&& t.IsDefined (typeof (BroadcastReceiverAttribute), false)
				&& t.GetCustomAttributes (typeof (IntentFilterAttribute), false).Cast<IntentFilterAttribute> ().Any (f => new IntentFilter (f).Matches (intent)))) {
				var receiver = (BroadcastReceiver)Activator.CreateInstance (type);
				Looper.PostToMain (() => receiver.OnReceive (context, intent));
			}
		}

		public Java.Lang.Object GetSystemService (Context context, string name)
		{
			if (name == Context.LayoutInflaterService)
				return LayoutInflater.From (context);
			lock (_services) {
				Java.Lang.Object service;
				if (!_services.TryGetValue (name, out service))
					_services [name] = service = CreateService (name);
				return service;
			}
		}

		Java.Lang.Object CreateService (string name)
		{
			switch (name) {
			case Context.NotificationService: return new NotificationManager ();
			case Context.DownloadService: return new DownloadManager (this);
			case Context.BluetoothService: return new BluetoothManager ();
			case Context.WindowService: return new WindowManager (Resources);
			}
			return null;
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
