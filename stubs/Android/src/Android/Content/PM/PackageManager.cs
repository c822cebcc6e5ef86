// Stand-in for Android.Content.PM.PackageManager (Android host): the installed app (its version code) and the
// activities installed on the device: the app's own [IntentFilter] activities.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Content.PM
{
	public class PackageManager : Java.Lang.Object
	{
		readonly ContextHost _host;

		internal PackageManager (ContextHost host)
		{
			_host = host;
			VersionCode = 1;
		}

		public int VersionCode { get; set; }

		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != _host.PackageName)
				throw new NameNotFoundException (packageName);
			return new PackageInfo { VersionCode = VersionCode };
		}

		public IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags)
		{
			// Flags are ignored and only this app's activities are searched, unlike Android, which
			// searches every installed app.
			return Runtime.ResourceTable.Assemblies.SelectMany (Runtime.ResourceTable.Types).Where (t => typeof (Activity).IsAssignableFrom (t))
				.SelectMany (t => t.GetCustomAttributes (typeof (IntentFilterAttribute), false).Cast<IntentFilterAttribute> ()
					.Select (f => new ResolveInfo (new IntentFilter (f), t)))
				.Where (r => r.Filter.Matches (intent)).ToList ();
		}

		public class NameNotFoundException : System.Exception
		{
			public NameNotFoundException (string name) : base (name)
			{
			}
		}
	}
}
