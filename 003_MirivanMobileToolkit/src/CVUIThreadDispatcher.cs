using System;
using Android.App;

namespace Mirivan.Mobile.Toolkit
{
	/// <summary>
	/// Runs actions on the app's main thread, through the current activity: inline when already there,
	/// posted otherwise.
	/// </summary>
	public class CVUIThreadDispatcher
	{
		static readonly CVUIThreadDispatcher _sharedDispatcher = new CVUIThreadDispatcher ();

		public static CVUIThreadDispatcher SharedDispatcher {
			get { return _sharedDispatcher; }
		}

		public Activity Activity { get; set; }

		public void Invoke (Action action)
		{
			// Before the first activity (the application's OnCreate, unit tests) callers are on the main
			// thread or there is none, so the action runs inline.
			if (Activity != null) {
				Activity.RunOnUiThread (action);
			} else {
				action ();
			}
		}
	}
}
