// Stand-in for Android.Views.ShowAsAction (Android host): whether a menu item shows in the action bar.
using System;

namespace Android.Views
{
	[Flags]
	public enum ShowAsAction
	{
		Never = 0,
		IfRoom = 1,
		Always = 2,
		CollapseActionView = 8
	}
}
