// Stand-in for Android.Content.PM.ConfigChanges (Android host): configuration changes an activity handles itself.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 16,
		KeyboardHidden = 32,
		Orientation = 128,
		ScreenSize = 1024
	}
}
