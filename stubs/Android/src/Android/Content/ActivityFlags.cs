// Stand-in for Android.Content.ActivityFlags (Android host): how an intent's activity joins the task stack.
using System;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}
}
