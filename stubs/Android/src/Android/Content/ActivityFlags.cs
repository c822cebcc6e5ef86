// Stand-in for Android.Content.ActivityFlags (Android host): how an intent's activity joins the task stack.
using System;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ClearTask = 0x00008000
	}
}
