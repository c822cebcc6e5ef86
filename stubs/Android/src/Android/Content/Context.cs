// Stand-in for Android.Content.Context (Android host): the app's environment: package name, assets,
// resources, external files folder, shared preferences and starting activities, all taken from the
// ContextHost that was current when the context was made.
using System.IO;
using Android.Content.Res;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		readonly ContextHost _host = ContextHost.Current;
		AssetManager _assets;

		public virtual AssetManager Assets {
			get { return _assets ?? _host.Assets; }
			set { _assets = value; }
		}

		public virtual string PackageName {
			get { return _host.PackageName; }
		}

		public virtual Resources Resources {
			get { return _host.Resources; }
		}

		public virtual Java.IO.File GetExternalFilesDir (string type)
		{
			var dir = type == null ? _host.ExternalFilesDir : Path.Combine (_host.ExternalFilesDir, type);
			Directory.CreateDirectory (dir);
			return new Java.IO.File (dir);
		}

		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			return _host.GetSharedPreferences (name);
		}

		public virtual void StartActivity (Intent intent)
		{
			_host.StartActivity (this, intent);
		}
	}
}
