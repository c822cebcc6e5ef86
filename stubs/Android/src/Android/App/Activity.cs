// Stand-in for Android.App.Activity (Android host): a screen of the app; runs work on the main thread.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public class Activity : Context
	{
		public void RunOnUiThread (Action action)
		{
			var main = Looper.MainLooper;
			if (main == null || main.IsCurrentThread)
				action ();
			else
				new Handler (main).Post (action);
		}
	}
}
