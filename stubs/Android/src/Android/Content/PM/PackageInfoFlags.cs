// Stand-in for Android.Content.PM.PackageInfoFlags (Android host): what a package query returns.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		MatchDefaultOnly = 65536
	}
}
