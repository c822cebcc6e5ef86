// Stand-in for Android.Content.Context (Android host): the app's environment: package name, assets, resources,
// files folders, shared preferences, system services, and starting activities and services, all taken from the
// ContextHost that was current when the context was made.
using System;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Content
{
	/// <summary>
	/// Concrete here, where Android's Context is abstract.
	/// </summary>
	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string DownloadService = "download";
		public const string BluetoothService = "bluetooth";
		public const string WindowService = "window";
		public const string LayoutInflaterService = "layout_inflater";

		readonly ContextHost _host = ContextHost.Current;
		AssetManager _assets;

		public Context ()
		{
		}

		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// The device that runs this context.
		public ContextHost Host {
			get { return _host; }
		}

		public virtual AssetManager Assets {
			get { return _assets ?? _host.Assets; }
			// Android's Assets has no setter; here a value set overrides the host's assets for
			// this context only.
			set { _assets = value; }
		}

		public virtual string PackageName {
			get { return _host.PackageName; }
		}

		public virtual Resources Resources {
			get { return _host.Resources; }
		}

		public virtual Context ApplicationContext {
			// With no Application set, a context is its own application context; on Android there
			// is always an Application.
			get { return (Context)_host.Application ?? this; }
		}

		public virtual PackageManager PackageManager {
			get { return _host.PackageManager; }
		}

		public virtual ContentResolver ContentResolver {
			get { return _host.ContentResolver; }
		}

		public virtual Java.IO.File ExternalCacheDir {
			get { return Folder (_host.ExternalCacheDir); }
		}

		static Java.IO.File Folder (string path)
		{
			Directory.CreateDirectory (path);
			return new Java.IO.File (path);
		}

		public virtual Java.IO.File GetExternalFilesDir (string type)
		{
			return Folder (type == null ? _host.ExternalFilesDir : Path.Combine (_host.ExternalFilesDir, type));
		}

		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			return _host.GetSharedPreferences (name);
		}

		public string GetString (int resId)
		{
			return Resources.GetString (resId);
		}

		public Drawable GetDrawable (int id)
		{
			return Resources.GetDrawable (id);
		}

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			return _host.GetSystemService (this, name);
		}

		public virtual void StartActivity (Intent intent)
		{
			_host.StartActivity (this, intent);
		}

		public virtual void StartService (Intent service)
		{
			_host.StartService (this, service);
		}
	}
}
