// Stand-in for Android.OS.Looper (Android host): the app's main thread. The device runs it: on that thread
// it installs a SynchronizationContext over its work queue, then calls PrepareMainLooper; Quit undoes it.
// Without a device (plain unit tests) there is no main looper.
using System;
using System.Threading;

namespace Android.OS
{
	public class Looper : Java.Lang.Object
	{
		readonly Thread _thread = Thread.CurrentThread;
		readonly SynchronizationContext _queue = SynchronizationContext.Current;

		Looper ()
		{
			if (_queue == null)
				throw new InvalidOperationException ("The main thread needs a SynchronizationContext before PrepareMainLooper.");
		}

		public static Looper MainLooper { get; private set; }

		public static void PrepareMainLooper ()
		{
			MainLooper = new Looper ();
		}

		public bool IsCurrentThread {
			get { return Thread.CurrentThread == _thread; }
		}

		public void Quit ()
		{
			if (MainLooper == this)
				MainLooper = null;
		}

		internal void Post (Action action)
		{
			_queue.Post (_ => action (), null);
		}
	}
}
