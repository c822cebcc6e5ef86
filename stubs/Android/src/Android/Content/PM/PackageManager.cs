// Stand-in for Android.Content.PM.PackageManager (Android host): the installed app (its version, which the
// device may set) and the activities installed on the device: the app's own [IntentFilter] activities and the
// other apps' ones the device lists in ExternalActivities (e.g. a viewer for "application/pdf").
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
			VersionName = "1.0";
			ExternalActivities = new List<IntentFilter> ();
		}

		public int VersionCode { get; set; }
		public string VersionName { get; set; }
		public List<IntentFilter> ExternalActivities { get; private set; }

		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != _host.PackageName)
				throw new NameNotFoundException (packageName);
			return new PackageInfo { PackageName = packageName, VersionCode = VersionCode, VersionName = VersionName };
		}

		public IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags)
		{
			var own = Runtime.ResourceTable.Assemblies.SelectMany (Runtime.ResourceTable.Types).Where (t => typeof (Activity).IsAssignableFrom (t))
				.SelectMany (t => t.GetCustomAttributes (typeof (IntentFilterAttribute), false).Cast<IntentFilterAttribute> ()
					.Select (f => new ResolveInfo (new IntentFilter (f), t)));
			return own.Concat (ExternalActivities.Select (f => new ResolveInfo (f, null))).Where (r => r.Filter.Matches (intent)).ToList ();
		}

		public class NameNotFoundException : System.Exception
		{
			public NameNotFoundException (string name) : base (name)
			{
			}
		}
	}
}
