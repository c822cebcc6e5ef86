// Stand-in for Android.Content.PM.PackageInfo (Android host): the installed app's version.
namespace Android.Content.PM
{
	public class PackageInfo : Java.Lang.Object
	{
		public int VersionCode { get; set; }
	}
}
