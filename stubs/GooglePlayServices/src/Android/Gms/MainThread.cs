// Helper of the Google Play Services stand-in (no Play Services type of this name): runs the callbacks
// that Play Services delivers later on the app's main thread, or at once when there is none.
using System;
using Android.OS;

namespace Android.Gms
{
	static class MainThread
	{
		public static void Post (Action action)
		{
			if (Looper.MainLooper != null)
				new Handler (Looper.MainLooper).Post (action);
			else
				action ();
		}
	}
}
