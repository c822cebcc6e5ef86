// Stand-in for Android.Content.PM.PackageInfo (Android host): the installed app's version.
namespace Android.Content.PM
{
	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public int VersionCode { get; set; }
		public string VersionName { get; set; }
	}
}
